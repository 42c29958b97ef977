/*
 * Marker quirk tied to the partner role. canAdd requires the partner among the available roles,
 * and isValidForClue holds only while the partner can still appear in play. No hook methods are
 * overridden.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;

namespace Quirks
{
    public class GoodIntuition : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.GOOD_INTUITION; } }
        /// <summary>
        /// Partner availability and the base class checks must both hold.
        /// </summary>
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type) { return _available_roles.Contains(Roles.PARTNER) && base.canAdd(_available_roles, _in_play_quirks, _case_type); }
        protected override string english_name { get { return "Good Intuition"; } }
        protected override string english_description { get { return $"The {TextHelper.toString(Roles.PARTNER)} is more likely to {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of an {TextHelper.underlingRole}."; } }

        public override bool is_marker_quirk { get { return true; } }
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced) { return canRoleAppearInPlay(Roles.PARTNER, _unforced, _forced); }

    }
}
