/*
 * Reacts to casino card changes by killing one living non-traitor role for each discarded face
 * card. onCardChange counts the face cards in the discard and gathers the in-play roles classed
 * INNOCENT, MEDDLER or UNDERLING that are not dead. It picks random ones from these and kills each
 * through the case's killAddress. The new cards play no part.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

namespace Quirks
{
    public class DeadlyRoyals : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.DEADLY_ROYALS;
        public override bool isCompatible(CaseType _case_type) => _case_type == CaseType.CASINO;
        protected override string english_name => "Deadly Royals";
        protected override string english_description
            => "Everytime a " + Keywords.FACE_CARD.toString() + " is discarded, a random non-" + TextHelper.traitorRole + " is " + TextHelper.killed + " if possible.";
        public override bool is_card_reaction_quirk => true;
        public override
            void onCardChange(Dictionary<Vector2Int,
                              Maybe<Either<RoleData, LocationData>>> _board,
                              CasinoCase _case,
                              List<CasinoCard> _discarded,
                              List<CasinoCard> _new_cards,
                              System.Random _rng)
        {
            if ( _discarded.Count == 0 )
                return;

            // An empty discard, or a discard with no face cards, causes no kills.
            int face_count = _discarded.Count(_c => _c.is_face_card);
            if ( face_count == 0 )
                return;

            // TRAITOR is not among the classes, so traitors are never picked. Roles that are
            // already dead are filtered out before the draw.
            List<RoleData> potential_killed
                = _board.getRolesInPlayOfClass(RoleClassifications.INNOCENT,
                                               RoleClassifications.MEDDLER,
                                               RoleClassifications.UNDERLING)
                        .Where(_r => !_r.getIsDead())
                        .ToList();

            if ( potential_killed.Count == 0 )
                return;

            // The count is capped at the number of candidates. Three face cards with two living
            // candidates kill both; one face card with four candidates kills one.
            foreach ( var r in potential_killed.getRandomElementsFromList(_rng,
                                                                          Mathf.Min(potential_killed.Count,
                                                                                    face_count)) )
            {
                // Passes an empty Maybe<RoleData> as the second argument, so no RoleData is
                // supplied with the kill.
                _case.killAddress(r.getAddress(), new Maybe<RoleData>());
            }
        }
    }
}
