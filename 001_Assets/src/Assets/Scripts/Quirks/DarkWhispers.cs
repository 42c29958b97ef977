/*
 * Declares a marker quirk bound to the gossip role. It can be added only when the gossip is among
 * the available roles, and it counts as valid for a clue only when the gossip can appear in play.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quirks
{
    public class DarkWhispers : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.DARK_WHISPERS;
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            // The gossip check runs first, so the base rules are consulted only when the gossip is
            // available.
            return _available_roles.Contains(Roles.GOSSIP) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name => "Dark Whispers";
        protected override string english_description => "The " + TextHelper.toString(Roles.GOSSIP) + " will choose a " + TextHelper.toString(RoleClassifications.TRAITOR) + " if possible.";
    
        public override bool is_marker_quirk => true;

        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            // Looks at both unforced and forced role lists for the gossip.
            return canRoleAppearInPlay(Roles.GOSSIP, _unforced, _forced);
        }
    }
}
