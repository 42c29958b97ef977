/*
 * Kills a random living innocent role whenever the two casino cards hold equal values. onCaseStart
 * checks the starting pair, and onCardChange checks again after each change that brought new
 * cards. Both go through tryKillRandomnInnocent, which narrows the innocent in-play roles to
 * living ones and kills one chosen with the supplied random generator.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

namespace Quirks
{
    public class PoketPair : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.POCKET_PAIR;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Pocket Pair";
        protected override string english_description => "Whenever both your " + TextHelper.cards + " have the same " + TextHelper.value + ", a random " + TextHelper.innocentRole + " dies if possible.";
    
        public override bool is_card_reaction_quirk => true;
        public override void onCardChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCase _case, 
            List<CasinoCard> _discarded, List<CasinoCard> _new_cards, System.Random _rng)
        {
            // Changes that only discard, with no new cards, are ignored. This means a pair already
            // in hand is not punished again.
            if(_new_cards.Count == 0)
            {
                return;
            }

            // A missing card in either slot leaves no pair to compare.
            if(_case.left_card == null || _case.right_card == null)
            {
                return;
            }
            // Only values are compared, not suits, so a 7 of one suit and a 7 of another count as
            // a pair.
            if(_case.left_card.value != _case.right_card.value)
            {
                return;
            }

            tryKillRandomnInnocent(_case, _board, _rng);
        }

        public override bool is_case_start_quirk => true;
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a Casino exclusive quirk. Why is it in a {_case.case_type} case!");
                return _board;
            }

            // Checks the starting pair the same way onCardChange checks later hands.
            if(casino_case.left_card.value == casino_case.right_card.value)
            {
                tryKillRandomnInnocent(casino_case, _board, _rng);
            }

            return _board;
        }

        private void tryKillRandomnInnocent(CasinoCase _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // Dead innocents are filtered out, so the kill lands on a living role. For example,
            // with three innocents of which one is dead, the pick is between the other two.
            List<RoleData> valid_targets = _board.getRolesInPlayOfClass(RoleClassifications.INNOCENT).Where(_r => !_r.getIsDead()).ToList();
            
            // When every innocent is dead or none is in play, the pair costs nothing.
            if(valid_targets.Count == 0)
            {
                return;
            }

            // Kills by the chosen role's address, with an empty Maybe<RoleData> as the second
            // argument.
            _case.killAddress(valid_targets.getRandomElementFromList(_rng).getAddress(), new Maybe<RoleData>());
        }
    }
}
