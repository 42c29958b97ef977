/*
 * Adds chips to a casino case's solve reward equal to the higher of the two held cards, capped at
 * 10. onCaseSolved needs both the reward and the action payload to be the casino variants.
 * Otherwise it logs an error and returns the reward unchanged.
 */
using UnityEngine;
using System;

namespace Quirks
{
    public class HighValueTarget : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.HIGH_VALUE_TARGET;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "High Value Target";
        protected override string english_description => "When you solve a " + TextHelper.toString(Keywords.CASE) + ", gain your highest " + TextHelper.cardsValue + " in " + TextHelper.chips_with_link + ".";
        protected override string english_extra_description => "A " + TextHelper.toString(Keywords.FACE_CARD) + "'s " + TextHelper.value + " is considered to be 10 for this quirk.";

        //Need an override here, coz otherwise we would get a nested colour link which causes an error
        public override string description_white => TextHelper.colourSpriteLink(description, "chip", Color.white);
        
        public override bool is_case_solve_quirk => true;
        public override CaseReward onCaseSolved(CaseReward _reward, GameState _state, CaseSnapshot _snapshot, CaseActionPayload _payload, System.Random _rng)
        {
            // Both casts must succeed, because the chips go on the reward while the card values
            // come from the payload.
            if(!(_reward is CasinoCaseReward casino_reward) || !(_payload is CasinoCaseActionPayload casino_payload))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! Cannot be applied with {_reward.GetType()} & {_payload.GetType()}!");
                return _reward;
            }

            // Takes the higher card value, then caps it. Cards of 12 and 7 give a maximum of 12,
            // which the cap turns into 10 chips. Cards of 6 and 3 give 6 chips.
            casino_reward.chips_gained += Mathf.Min(Mathf.Max(casino_payload.left_card.value, casino_payload.right_card.value), 10);
            return casino_reward;
        }
    }
}
