/*
 * Taints one random innocent role at casino case start when the two starting cards share a suit.
 * Any matching suit draws from all in-play innocent roles, and the pick uses the supplied random
 * generator. Other case types log an error and leave the board as it was.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

namespace Quirks
{
    public class RiggedDeck : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.RIGGED_DECK;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Rigged Deck";
        protected override string english_description => "If your starting 2 " + TextHelper.cards + " are of the same " + TextHelper.suit + ", a random " + TextHelper.innocentRole + " is " + TextHelper.tainted + ".";
    
        public override bool is_case_start_quirk => true;
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! Cannot be applied in case {_case.case_type}!");
                return _board;
            }

            // Differing suits mean no taint for this case, since the quirk acts only at case
            // start.
            if(casino_case.left_card.suit != casino_case.right_card.suit)
            {
                return _board;
            }

            // The shared suit only decides whether the quirk fires. The pool is always the
            // innocent classification.
            List<RoleData> valid_roles = _board.getRolesInPlayOfClass(RoleClassifications.INNOCENT);
            
            // No innocents in play means no taint.
            if(valid_roles.Count == 0)
            {
                return _board;
            }

            // Only the chosen role is changed, and the board is returned as given.
            valid_roles.getRandomElementFromList(_rng).setTainted(true);
            return _board;
        }
    }
}
