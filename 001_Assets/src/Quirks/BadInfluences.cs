/*
 * Combines two generation hooks that work toward turning one meddler into an underling.
 * onSuspectRatio asks for one extra UNDERLING, whatever the ratio holds. onRatioModification moves
 * one count from MEDDLER to UNDERLING, but only when at least two meddlers are counted and the
 * suspect list holds more underlings than the modified ratio already uses. Both hooks change the
 * dictionary they receive and return it.
 */
using GaldeRex.Maybe;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;

namespace Quirks
{
    public class BadInfluences : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.BAD_INFLUENCES;
        protected override string english_name => "Bad Influences";
        protected override string english_description
            => "If there are at least 2 " + TextHelper.meddlerRoles + " " + Keywords.IN_PLAY.toString() + ", 1 " + TextHelper.meddlerRole + " is " + TextHelper.transformed + " into a " + Keywords.NOT_IN_PLAY.toString() + " " + RoleClassifications.UNDERLING.toString() + ".";
        protected override string english_extra_description
            => "The " + TextHelper.meddlerRole + " will always be " + TextHelper.transformed + " into a " + Keywords.NOT_IN_PLAY.toString() + " " + RoleClassifications.UNDERLING.toString() + ". If none are found, then no " + RoleClassifications.MEDDLER.toString() + " will be " + TextHelper.transformed + ".";
        public override bool is_ratio_modification_quirk => true;
        public override
            Dictionary<RoleClassifications, int>
            onRatioModification(Dictionary<RoleClassifications, int> _modified,
                                Dictionary<RoleClassifications, int> _ratio,
                                List<Roles> _suspect_list,
                                System.Random _rng)
        {
            // Example: MEDDLER 3 and UNDERLING 1, with two underlings among the suspects, becomes
            // MEDDLER 2 and UNDERLING 2. With only one underling suspect the ratio is left as it
            // is. The total count never changes.
            if ( _modified.getOrCreate(RoleClassifications.MEDDLER, 0) >= 2
                 && RoleHelper.getUnderlings(_suspect_list).Count > _modified.getOrCreate(RoleClassifications.UNDERLING, 0) )
            {
                _modified[RoleClassifications.MEDDLER] -= 1;
                _modified[RoleClassifications.UNDERLING] += 1;
            }
            return _modified;
        }
        public override bool is_suspects_ratio_quirk => true;
        public override
            Dictionary<RoleClassifications, int>
            onSuspectRatio(Dictionary<RoleClassifications, int> _needed_extras,
                           Dictionary<RoleClassifications, int> _ratio,
                           System.Random _rng)
        {
            // Always adds exactly one needed UNDERLING extra. _ratio and _rng are not read.
            _needed_extras.increaseOrCreate(RoleClassifications.UNDERLING, 1);
            return _needed_extras;
        }
    }
}
