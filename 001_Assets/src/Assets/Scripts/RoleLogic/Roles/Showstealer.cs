/*
 * Defines a good meddler role that, at round start, removes every other meddler role type from the
 * visual suspect list. Generation is constrained by a meddler classification ratio.
 * can_be_disguise keeps other roles from pretending to be it. The role keeps no extra save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class Showstealer : RoleData
{
    public Showstealer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public Showstealer(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random,
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role { get { return Roles.SHOWSTEALER; } }
    public override string english_name { get { return "Showstealer"; } }

    public override string english_description
    {
        get
        {
            return
                $"I hide every other {TextHelper.meddlerRole} from the {Keywords.SUSPECT_LIST}." +
                 $" Other {TextHelper.roles} cannot {TextHelper.toString(Keywords.PRETEND)} to be me.";
        }
    }

    public override string credits { get { return "Tinker77"; } }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // The ratio constraint is marked NEVER_IGNORE for the meddler classification, the same
        // classification the round-start action hides.
        return new RoleGenerationConstraints(new ClassificationRatioGC(RoleClassifications.MEDDLER, 2, DisguiseConstraintType.NEVER_IGNORE));
    }

    public override bool can_be_disguise { get { return false; } }
    public override bool hasInfo { get { return false; } }
    /// <summary>
    /// Starting alignment and classification are fixed here instead of being left to the base
    /// class.
    /// </summary>
    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        List<RoleData> _suspects)
    {
        // The predicate runs over role types, not role instances. It matches every type whose
        // classification is meddler except this role's own, so the Showstealer entry itself stays
        // on the list.
        case_ref.removeFromVisualSuspectList(_r=>_r!=role && CaseHelper.getClassificationFromRoleType(_r) == RoleClassifications.MEDDLER);
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
