using System.Collections.Generic;
using System.Linq;

using GaldeRex;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;

/// <summary>
/// Ratio constraint counted by how roles look rather than their actual class. Forced in-play roles
/// whose look differs from their class are corrected for.
/// </summary>
public class VisualClassificationRatioGC : ClassificationRatioGC
{
    public VisualClassificationRatioGC(RoleClassifications _class, int _min_needed, DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING) : base(_class, _min_needed, _disguise)
    {

    }

    public VisualClassificationRatioGC(RoleClassifications _class, MinMaxInt _needed, DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING) : base(_class, _needed, _disguise)
    {

    }

    public override bool canSuspectWithRatio(Dictionary<RoleClassifications, int> _ratio, List<Roles> _forced_suspects, List<Roles> _forced_in_play, CaseCreation.SuspectListFactory _factory)
    {
        Dictionary<RoleClassifications, int> copy = _ratio.copy();
        // _ratio must hold a key for classification, or the indexer throws. With one forced role
        // that only looks like classification, extra is 1, and a count of 3 is checked as 2.
        copy[classification] -= countRequiredExtra(_forced_in_play);
        return base.canSuspectWithRatio(copy, _forced_suspects, _forced_in_play, _factory);
    }

    public override bool canBeInPlayWithRatio(Dictionary<RoleClassifications, int> _ratio, List<Roles> _forced_in_play, CaseCreation.InPlayListFactory _factory)
    {
        Dictionary<RoleClassifications, int> copy = _ratio.copy();
        copy[classification] -= countRequiredExtra(_forced_in_play);
        return base.canBeInPlayWithRatio(copy, _forced_in_play, _factory);
    }

    public override CaseRatioBuilderData updateBuilder(CaseRatioBuilderData _ratio_builder, bool _guaranteed_suspected, bool _guaranteed_in_play, List<Roles> _forced_suspects, List<Roles> _forced_in_play)
    {
        if (_guaranteed_in_play == false && _guaranteed_suspected == false)
            return _ratio_builder;
        //we don't need guaranties for other parts to increase, only for some parts to decrease

        int extra = countRequiredExtra(_forced_in_play);

        //we don't need guaranties if we are increasing
        if (min_needed > 0)
            _ratio_builder.setMin(classification, min_needed + extra);
        // Both bounds are shifted by extra: min 2, max 4 and extra 1 give min 3, max 3, while
        // extra -1 gives min 1, max 5. The min is only set when min_needed is above 0.
        if(max_needed.is_some)
            _ratio_builder.setMax(classification, max_needed.value - extra);

        return _ratio_builder;
    }

    /// <summary>
    /// Counts forced roles that do not match the target class.
    /// Positive values indicate they should be subtracted
    /// negative values indicate they should be added
    /// </summary>
    protected int countRequiredExtra(List<Roles> _roles)
    {
        (int added, int removed) result = _roles.Aggregate((0, 0), (_a, _r) =>
        {
            RoleClassifications actual_classification = CaseHelper.getClassificationFromRoleType(_r);
            // A fresh empty role of the same type is built only to read its visual classification.
            RoleClassifications visual_classification = CaseHelper.createEmptyRole(_r).getVisualClassification();

            // Roles that look like their actual class add nothing. A differing role counts at most
            // once, since it cannot both be and only look like classification. For example, two
            // roles that only look like it and one that is it but looks otherwise give 2 - 1 = 1.
            if(actual_classification != visual_classification)
            {
                if (actual_classification == classification)
                    return (_a.Item1 + 1, _a.Item2);
                if (visual_classification == classification)
                    return (_a.Item1, _a.Item2 + 1);
            }
            return _a;
        });

        return result.removed - result.added; // this means that 0 means we don't need to do anything (it is seen properly)
                                              //a positive value means we need to subtract some of that value to fix the other part
                                              //a negative value means we need to add some of that value to fix the other part
    }

    public override bool validateDisguise(RoleData _role, UnityEngine.Vector2Int _board_size, bool _bad_info, Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        // When no further check is required for this disguise setting, the ratio is not tested.
        if (requireFurtherCheck(disguise_constraint, _bad_info) == false)
            return true;

        return ratioFits(CaseHelper.getOnBoardRatio(_board, false));
    }
}
