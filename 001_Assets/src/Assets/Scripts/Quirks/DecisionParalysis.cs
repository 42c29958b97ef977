/*
 * Blocks investigation of the role whose address equals the sum of the two casino card values,
 * with each card capped at 10. At case start and on every card change, checkBlock recomputes the
 * sum. It lifts the block from the role named by previous_block if the sum has moved, then places
 * the block on the newly matching role. onCaseLoaded only restores previous_block from the current
 * cards, so a reloaded case can still release the right role later. The previous_block field ties
 * the three hooks together.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GaldeRex.Maybe;

namespace Quirks
{
    public class DecisionParalysis : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.DECISION_PARALYSIS;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Decision Paralysis";
        protected override string english_description => "If the summed " + TextHelper.value + " of your " + TextHelper.cards + " is equal to the " +
                                                         TextHelper.toString(Keywords.ADDRESS) + " of a " + TextHelper.toString(Keywords.ROLE) + ", that " + 
                                                         TextHelper.toString(Keywords.ROLE) + " cannot be " + TextHelper.investigated + ".";
        protected override string english_extra_description => "A " + TextHelper.toString(Keywords.FACE_CARD) + "'s " + TextHelper.value + " is considered to be 10 for this quirk.";
    
        public override bool is_case_start_quirk => true;
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! It is not valid in {_case.case_type}!");
                return _board;
            }

            checkBlock(casino_case, _board.getRolesInPlay());

            return _board;
        }

        public override bool is_case_load_quirk => true;
        public override void onCaseLoaded(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! It is not valid in {_case.case_type}!");
                return;
            }

            // Only restores the sum and changes no role's flag. For example, cards of value 12 and
            // 5 give 10 + 5 = 15.
            int block = Mathf.Min(casino_case.left_card.value, 10) + Mathf.Min(casino_case.right_card.value, 10);
            previous_block = block;
        }

        public override bool is_card_reaction_quirk => true;
        public override void onCardChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCase _case, 
            List<CasinoCard> _discarded, List<CasinoCard> _new_cards, System.Random _rng)
        {
            // Skips while either card slot is empty, since checkBlock reads both cards' values.
            if(_case.left_card == null || _case.right_card == null)
            {
                return;
            }

            checkBlock(_case, _board.getRolesInPlay());
        }

        private void checkBlock(CasinoCase _case, Dictionary<int, RoleData> _in_play_roles)
        {
            // Face cards count as 10. For example, values 13 and 4 give 10 + 4 = 14, so the role
            // at address 14 is the one to block.
            int block = Mathf.Min(_case.left_card.value, 10) + Mathf.Min(_case.right_card.value, 10);

            // The old block is lifted only when the sum has changed and a role sits at the old
            // address. previous_block then resets to -1 until a new block is placed below.
            if(block != previous_block && _in_play_roles.ContainsKey(previous_block))
            {
                _in_play_roles[previous_block].setCanBeInvestigated(block_marker, true, false);
                previous_block = -1;
            }

            // If the sum is unchanged, this reapplies the block to the same role. If no role has
            // the new address, nothing is blocked and previous_block keeps the value left by the
            // release step.
            if(_in_play_roles.ContainsKey(block))
            {
                _in_play_roles[block].setCanBeInvestigated(block_marker, false, false);
                previous_block = block;
            }
        }

        /// <summary>
        /// Address of the role this quirk currently blocks, or -1 when it blocks none. All three
        /// hooks in the class share it.
        /// </summary>
        private int previous_block = -1;
        /// <summary>
        /// Key passed to setCanBeInvestigated, so this quirk's block is set and lifted under its
        /// own marker.
        /// </summary>
        private const string block_marker = "Quirk_DC";
    }
}
