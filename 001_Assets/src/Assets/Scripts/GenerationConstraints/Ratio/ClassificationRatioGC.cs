/*
 * Holds one role classification with a minimum count and an optional maximum, and tests that count
 * in a classification-to-count ratio. The suspect-list and in-play-list checks both defer to
 * ratioFits on the ratio they are given. The ratio builder receives the bounds only when the role
 * is guaranteed to appear, and disguise validation reruns ratioFits on a ratio rebuilt from the
 * board.
 */
using CaseCreation;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using System.Collections.Generic;
using UnityEngine;

public class ClassificationRatioGC : AdvancedGenerationConstraint, IClassificationGenerationConstraint
{
    protected RoleClassifications classification;
    protected int min_needed;
    /// <summary>
    /// Starts empty, so the constructor taking only a minimum leaves the count with no upper bound.
    /// </summary>
    protected Maybe<int> max_needed = new Maybe<int>();
    protected DisguiseConstraintType disguise_constraint;

    public ClassificationRatioGC(RoleClassifications _class, int _min_needed, DisguiseConstraintType _disguise=DisguiseConstraintType.IGNORE_WHEN_LYING)
    {
        classification = _class;
        min_needed = _min_needed;
        disguise_constraint = _disguise;
    }

    public ClassificationRatioGC(RoleClassifications _class, MinMaxInt _needed, DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING)
    {
        classification = _class;
        min_needed = _needed.min;
        max_needed = _needed.max.maybe();
        disguise_constraint = _disguise;
    }

    // ISUSPECTLISTGENERATIONCONSTRAINT
    public virtual bool canSuspectWithRatio(Dictionary<RoleClassifications, int> _ratio, List<Roles> _forced_suspects, List<Roles> _forced_in_play, SuspectListFactory _factory)
    {
        return ratioFits(_ratio);
    }

    // IINPLAYLISTGENERATIONCONSTRAINT
    public virtual bool canBeInPlayWithRatio(Dictionary<RoleClassifications, int> _ratio, List<Roles> _forced_in_play, InPlayListFactory _factory)
    {
        return ratioFits(_ratio);
    }
    
    // RATIOBUILDERGENERATIONCONSTRAINT
    protected virtual bool ratioFits(Dictionary<RoleClassifications, int> _ratio)
    {
        // The classification must be a key in the ratio, or the dictionary indexer throws. With
        // min 2 and max 3, counts 1 and 4 fail while 2 and 3 pass; with no max, any count from 2
        // up passes.
        return (_ratio[classification] >= min_needed) && (!max_needed.is_some || !(_ratio[classification] > max_needed.value));
    }

    public virtual CaseRatioBuilderData updateBuilder(CaseRatioBuilderData _ratio_builder, bool _guaranteed_suspected, bool _guaranteed_in_play, List<Roles> _forced_suspects, List<Roles> _forced_in_play)
    {
        // Bounds go into the builder only when the role is guaranteed suspected or in play;
        // otherwise the builder comes back untouched.
        if (_guaranteed_in_play || _guaranteed_suspected)
        {
            _ratio_builder.setMin(classification, min_needed);
            if (max_needed.is_some)
            {
                _ratio_builder.setMax(classification, max_needed.value);
            }
            return _ratio_builder;
        }
        return _ratio_builder;
    }

    // DISGUISEVALIDATIONGENERATIONCONSTRAINT
    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        // The disguise passes when requireFurtherCheck reports no check is needed for this
        // disguise type and info quality. Otherwise the ratio is recounted from the board.
        return (!requireFurtherCheck(disguise_constraint, _bad_info) || ratioFits(CaseHelper.getOnBoardRatio(_board, true)));
    }
}
