/*
 * Trims the visible suspect list down to underling and traitor roles when it is created. canAdd
 * rejects this quirk whenever the perfect-crime quirk is already in play.
 * onVisualSuspectListCreation filters the visual set in place and does not touch the real set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using UnityEngine;

namespace Quirks
{
    public class EvilSuspects : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.EVIL_SUSPECTS; } }

        // evil sus doesn't work with a perfect crime as it will ruin the already revealed evil characters
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type) {
            // Both the perfect-crime exclusion and the base class checks must pass before the
            // quirk can be added.
            return !_in_play_quirks.Contains(CaseQuirks.PERFECT_CRIME) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }
        protected override string english_name { get { return "Evil Suspects"; } }
        protected override string english_description { get { return $"Your {TextHelper.toString(Keywords.SUSPECT_LIST)} starts with only {TextHelper.toString(RoleClassifications.UNDERLING)} and {TextHelper.traitorRoles}."; } }
        protected override string english_extra_description { get { return $"The {TextHelper.toString(Keywords.SUSPECT_LIST)} will grow as you {TextHelper.toString(Keywords.INVESTIGATE)} new {TextHelper.roles}."; } }

        public override bool is_visual_suspect_list_quirk { get { return true; } }

        /// <summary>
        /// Returns the same set instance it was given, so the caller's visual set is changed
        /// directly.
        /// </summary>
        public override HashSet<RoleData> onVisualSuspectListCreation(HashSet<RoleData> _visual, HashSet<RoleData> _real, System.Random _rng)
        {
            // Removes each entry whose role classification is neither UNDERLING nor TRAITOR.
            _visual.RemoveWhere((RoleData _r) => !CaseHelper.getClassificationFromRoleType(_r.role)
                    .equalToAny(RoleClassifications.UNDERLING, RoleClassifications.TRAITOR));
            return _visual;
        }
    }
}
