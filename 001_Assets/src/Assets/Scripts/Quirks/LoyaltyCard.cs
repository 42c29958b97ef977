/*
 * Adds a fixed chip bonus to a casino solve reward when no role on the case snapshot still has an
 * unused ability. onCaseSolved checks the snapshot's address occupants first. It then requires the
 * casino reward and payload types before raising chips_gained.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Quirks
{
    public class LoyaltyCard : CaseQuirkData
    {
        /// <summary>
        /// Flat bonus added to chips_gained and shown in the description text.
        /// </summary>
        private const int chips_reward = 20;
        public override CaseQuirks quirk_type => CaseQuirks.LOYALTY_CARD;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Loyalty Card";
        protected override string english_description => $"Gain {chips_reward} {TextHelper.chips_with_link} if all {TextHelper.abilities} are used when solving a {TextHelper.toString(Keywords.CASE)}.";

        //Need an override here, coz otherwise we would get a nested colour link which causes an error
        public override string description_white => TextHelper.colourSpriteLink(description, "chip", Color.white);
        public override string credit => "SampleContributor";
        
        public override bool is_case_solve_quirk => true;
        public override CaseReward onCaseSolved(CaseReward _reward, GameState _state, CaseSnapshot _snapshot, CaseActionPayload _payload, System.Random _rng)
        {
            // Any occupant with an ability that is not exhausted cancels the bonus. Roles with no
            // ability never block it, and an empty occupant set passes.
            if(_snapshot.address_occupents.Values.Any((_r) => _r.getHasAnyAbility() && !_r.getIsAbilityExhausted()))
            {
                return _reward;
            }

            // The payload cast is only a type check here; its contents are not read.
            if(!(_reward is CasinoCaseReward casino_reward) || !(_payload is CasinoCaseActionPayload casino_payload))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! Cannot be applied with {_reward.GetType()} & {_payload.GetType()}!");
                return _reward;
            }

            // Adds the flat 20 on top of whatever other quirks already put in chips_gained.
            casino_reward.chips_gained += chips_reward;
            return casino_reward;
        }
    }
}
