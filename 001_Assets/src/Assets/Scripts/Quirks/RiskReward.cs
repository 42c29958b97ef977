/*
 * Doubles chip changes in a casino case by applying each one a second time. onChipsSpent receives
 * the signed difference and repeats it through the silent gain or spend methods.
 */
using UnityEngine;
using System;

namespace Quirks
{
    public class RiskReward : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.RISK_REWARD;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Risk Reward";
        protected override string english_description => $"Base {TextHelper.chips_with_link} costs and rewards are doubled.";
        //Need an override here, coz otherwise we would get a nested colour link which causes an error
        public override string description_white => TextHelper.colourSpriteLink(description, "chip", Color.white);
        
        public override bool is_chips_spent_quirk => true;
        public override void onChipsSpent(CasinoCase _case, int _chips_diff, System.Random _rng)
        {
            // A positive difference is a gain, so +5 becomes a further silent gain of 5, for 10 in
            // total. A zero difference takes the else branch and spends 0.
            if(_chips_diff > 0)
            {
                _case.gainChipsSilent(_chips_diff);
            }
            else
            {
                // Negative differences are costs. The sign is flipped, so -4 spends a further 4,
                // for -8 in total.
                _case.spendChipsSilent(-_chips_diff);
            }
        }
    }
}
