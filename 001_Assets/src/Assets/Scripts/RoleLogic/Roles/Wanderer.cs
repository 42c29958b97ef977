/*
 * Defines a role that cannot be investigated in the normal case. canBeInvestigated returns
 * has_bad_info alone, so investigation is allowed only in the state the extra description calls
 * lying or tainted. Generation is tagged with the investigation-blocker marker. The role keeps no
 * extra save data.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class Wanderer : RoleData
{
    public Wanderer(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, 
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public Wanderer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) 
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public override Roles role { get { return Roles.WANDERER; } }
    public override string english_name { get { return "Wanderer"; } }

    public override string english_description
    {
        get
        {
            return "I am not home. I cannot be " + TextHelper.investigated + ".";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _out = new List<(DescriptionType, string)>();
            _out.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + " I can be " + TextHelper.investigated + "."));
            return _out;
        }
    }


    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(RoleGenerationMarkers.INVESTIGATION_BLOCKER);
    }

    public override bool hasInfo { get { return false; } }

    public override string getUniqueSaveData()
    {
        return "";
    }
    
    public override bool canBeInvestigated(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        // The base canBeInvestigated result is not consulted, so any condition it would add has no
        // effect for this role.
        return has_bad_info;
    }
}
