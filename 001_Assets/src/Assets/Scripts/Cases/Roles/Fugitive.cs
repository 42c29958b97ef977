/*
 * A role that cannot be investigated unless it is tainted; it gives no info, is never a liar and
 * saves no unique data. Its generation constraints carry the INVESTIGATION_BLOCKER marker and add
 * requirements for that marker among the suspects and among MEDDLER or UNDERLING leads.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;

public class Fugitive : RoleData
{
    public Fugitive(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public Fugitive(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self) : base(
        _address, _board_position, _random, _true_self)
    {
    }

    public override Roles role => Roles.FUGITIVE;
    public override string english_name => "Fugitive";

    public override string english_description =>
        "I have run away. I cannot be " + TextHelper.investigated + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();
            _ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + " I can be " +  TextHelper.investigated + "."));
            return _ret;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Marks the role as an investigation blocker and requires one such role among the suspects
        // and among the listed lead classifications.
        return new RoleGenerationConstraints(RoleGenerationMarkers.INVESTIGATION_BLOCKER,
            new List<AdvancedGenerationConstraint>
            {
                new SuspectRequireRoleGC(RoleGenerationMarkers.INVESTIGATION_BLOCKER, 1, true),
                new LeadRequireGC(new List<RoleClassifications> {RoleClassifications.MEDDLER, RoleClassifications.UNDERLING},
                    RoleGenerationMarkers.INVESTIGATION_BLOCKER, 1, true)
            });
    }

    public override bool hasInfo => false;

    /// <summary>
    /// Fixed to false, whatever isLiar would give in the base class.
    /// </summary>
    protected override bool isLiar() => false;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    public override string getUniqueSaveData()
    {
        return "";
    }

    public override bool canBeInvestigated(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        // The board is not used: an untainted Fugitive returns false, a tainted one returns true.
        return tainted;
    }
}
