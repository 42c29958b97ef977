/*
 * Redraws a casino card each time a role dies. onKill checks that the role was alive before and is
 * dead now. It then picks the left or right card at random and draws a replacement of the suit
 * tied to the dead role's visual classification.
 */
using UnityEngine;
using System;

namespace Quirks
{
    public class SoulRead : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.SOUL_READ;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Soul Read";
        protected override string english_description => "Everytime a " + TextHelper.toString(Keywords.ROLE) + " " + TextHelper.dies + ", discard a random " + TextHelper.toString(Keywords.CARD) + " and draw a new one of the " + 
                                                         TextHelper.suitAssociated + " with the " + TextHelper.toString(Keywords.DEAD) + " " + TextHelper.toString(Keywords.ROLE) + "'s " + 
                                                         TextHelper.toString(Keywords.CLASSIFICATION) + ".";
    
        public override bool is_kill_quirk => true;
        public override void onKill(Case _case, RoleData _killed_role, bool _was_alive, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! Cannot be in {_case.case_type} case!");
                return;
            }

            // Does nothing if the role was already dead, or if the kill did not leave it dead.
            if(!_was_alive || !_killed_role.getIsDead())
            {
                return;
            }

            // Next(0, 2) returns 0 or 1, so the two outcomes are even.
            bool random_card = _rng.Next(0, 2) == 1;
            // The two flags are always opposite, so exactly one card is redrawn. The suit follows
            // the role's visual classification, not its true one.
            casino_case.drawNewCards(_killed_role.getVisualClassification().toSuit(), random_card, !random_card);
        }
    }
}
