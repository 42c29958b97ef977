/*
 * Obscures one random role at casino case start when the two starting cards share a suit. The
 * shared suit is mapped to a role classification. One in-play role of that classification is then
 * picked with the supplied random generator and marked obscured. Other case types log an error and
 * keep the board as it was.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

namespace Quirks
{
    public class PokerFace : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.POKER_FACE;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Poker Face";
        protected override string english_description => "If your starting 2 " + TextHelper.cards + " are of the same " + TextHelper.suit + ", a random " + TextHelper.toString(Keywords.ROLE) + " " + TextHelper.associated + " with that " + TextHelper.suit + " is " + TextHelper.obscured + ".";
    
        public override bool is_case_start_quirk => true;
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! Cannot be applied in case {_case.case_type}!");
                return _board;
            }

            // Differing suits end the quirk for this case, since it runs only at case start.
            if(casino_case.left_card.suit != casino_case.right_card.suit)
            {
                return _board;
            }

            // toClass turns the shared suit into the classification whose in-play roles are
            // eligible.
            List<RoleData> valid_roles = _board.getRolesInPlayOfClass(casino_case.left_card.suit.toClass());

            // If no role of that classification is in play, nothing is obscured.
            if(valid_roles.Count == 0)
            {
                return _board;
            }

            // Exactly one role is obscured. The change is made on the role object, and the board
            // dictionary is returned as given.
            valid_roles.getRandomElementFromList(_rng).setObscured(true);
            return _board;
        }
    }
}
