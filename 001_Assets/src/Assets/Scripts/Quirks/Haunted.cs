/*
 * Marker quirk that can only be added when at least one available role is classified as a traitor.
 * It overrides no hooks, so its described effect on dead or arrested traitors is not applied in
 * this class.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using System.Linq;

namespace Quirks
{
    public class Haunted : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.HAUNTED; } }
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            // Any stops at the first traitor-classified role; the base class checks must pass as
            // well.
            return _available_roles.Any((Roles _r) => (CaseHelper.getClassificationFromRoleType(_r) == RoleClassifications.TRAITOR)) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }
        protected override string english_name { get { return "Haunted"; } }
        protected override string english_description { get { return $"{TextHelper.traitors} function while {TextHelper.deadOrArrested}."; } }
        public override bool is_marker_quirk { get { return true; } }
    }
}
