/*
 * Grants a chip bonus the first time in a casino case that both held cards are face cards.
 * onCaseStart checks the starting hand, and onCardChange checks after each card change. Whichever
 * hook first sees two face cards sets quirk_completed and gains the chips. The flag then stops
 * onCardChange from paying again. The constructor seeds that flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GaldeRex.Maybe;

namespace Quirks
{
    public class RegalHand : CaseQuirkData
    {
        private const int chips_gain = 30;
        /// <summary>
        /// Passing true makes onCardChange return at once; onCaseStart does not read the flag.
        /// </summary>
        public RegalHand(bool _completed)
        {
            quirk_completed = _completed;
        }

        public override CaseQuirks quirk_type => CaseQuirks.REGAL_HAND;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Regal Hand";
        protected override string english_description => $"The first time in each {TextHelper.toString(Keywords.CASE)} you have 2 {TextHelper.faceCards}, gain {chips_gain} {TextHelper.chips_with_link}.";
        //Need an override here, coz otherwise we would get a nested colour link which causes an error
        public override string description_white => TextHelper.colourSpriteLink(description, "chip", Color.white);
        
        public override bool is_case_start_quirk => true;
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! It is not valid in {_case.case_type}!");
                return _board;
            }

            // Both cards must be face cards. One face card and one number card give nothing.
            if(casino_case.left_card.is_face_card && casino_case.right_card.is_face_card)
            {
                // Setting the flag here stops the card-change hook from paying a second time in
                // the same case.
                quirk_completed = true;
                casino_case.gainChips(chips_gain);
            }

            return _board;
        }

        public override bool is_card_reaction_quirk => true;
        public override void onCardChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCase _case, 
            List<CasinoCard> _discarded, List<CasinoCard> _new_cards, System.Random _rng)
        {
            // Once paid, later hands with two face cards are ignored.
            if(quirk_completed)
            {
                return;
            }

            // Either slot may be empty during a change. With a card missing there is no hand to
            // check.
            if(_case.left_card == null || _case.right_card == null)
            {
                return;
            }

            if(_case.left_card.is_face_card && _case.right_card.is_face_card)
            {
                quirk_completed = true;
                _case.gainChips(chips_gain);
            }
        }
    }
}
