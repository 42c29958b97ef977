/*
 * Makes the displayed ratio read 0 for INNOCENT, MEDDLER, UNDERLING and TRAITOR.
 * onVisualRatioCreation ignores the incoming visual ratio, the real ratio and the random source,
 * and builds a new dictionary on every call.
 */
using GaldeRex.Maybe;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;

namespace Quirks
{
    public class BrokenRadio : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.BROKEN_RADIO;
        protected override string english_name => "Broken Radio";
        protected override string english_description => "All categories in the ratio incorrectly read as 0.";
        public override bool is_visual_ratio_quirk => true;
        public override
            Dictionary<RoleClassifications, int>
            onVisualRatioCreation(Dictionary<RoleClassifications, int> _visual,
                                  Dictionary<RoleClassifications, int> _real,
                                  System.Random _rng)
        {
            // Because the result is a new dictionary, any key in _visual outside these four is
            // absent from it.
            Dictionary<RoleClassifications, int> visual = new ();
            visual.Add(RoleClassifications.INNOCENT, 0);
            visual.Add(RoleClassifications.MEDDLER, 0);
            visual.Add(RoleClassifications.UNDERLING, 0);
            visual.Add(RoleClassifications.TRAITOR, 0);

            return visual;
        }
    }
}
