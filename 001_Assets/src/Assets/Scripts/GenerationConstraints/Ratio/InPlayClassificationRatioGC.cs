/*
 * Narrows the classification ratio rule to the in-play list. The suspect-list check always passes
 * and the builder gets bounds only when the role is guaranteed in play, while the in-play check
 * and disguise validation are inherited unchanged.
 */
using CaseCreation;
using GaldeRex.Generic;
using System.Collections.Generic;

public class InPlayClassificationRatioGC : ClassificationRatioGC
{
    public InPlayClassificationRatioGC(RoleClassifications _class, int _min_needed, DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING) : base(_class, _min_needed, _disguise)
    {
    }
    public InPlayClassificationRatioGC(RoleClassifications _class, MinMaxInt _needed, DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING) : base(_class, _needed, _disguise)
    {
    }

    // ISUSPECTLISTGENERATIONCONSTRAINT
    public override bool canSuspectWithRatio(Dictionary<RoleClassifications, int> _ratio, List<Roles> _forced_suspects, List<Roles> _forced_in_play, SuspectListFactory _factory)
    {
        return true;
    }

    // RATIOBUILDERGENERATIONCONSTRAINT
    public override CaseRatioBuilderData updateBuilder(CaseRatioBuilderData _ratio_builder, bool _guaranteed_suspected, bool _guaranteed_in_play, List<Roles> _forced_suspects, List<Roles> _forced_in_play)
    {
        // Guaranteed-suspected alone is not enough here, unlike the base, which applies the bounds
        // for either flag.
        if (!_guaranteed_in_play)
        {
            return _ratio_builder;
        }
        return base.updateBuilder(_ratio_builder, _guaranteed_suspected, _guaranteed_in_play, _forced_suspects, _forced_in_play);
    }
}
