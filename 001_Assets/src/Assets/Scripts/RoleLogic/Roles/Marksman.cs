/*
 * Defines a role that is disguised as the Vigilante and forces that disguise to always kill.
 * Generation requires a Vigilante on the suspect list, and generateDisguiseCharacteristics names
 * the Vigilante as the disguise. At round start, the disguise object's always_kill flag is
 * switched on before the base round-start action runs. The role keeps no extra save data.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class Marksman : RoleData
{
    public Marksman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) 
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public Marksman(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, 
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role { get { return Roles.MARKSMAN; } }
    public override string english_name { get { return "Marksman"; } }

    public override string english_description
    {
        get
        {
            return
                "I " + TextHelper.toString(Keywords.PRETEND) + " to be the " + TextHelper.toString(Roles.VIGILANTE) + ". When using my " + TextHelper.toString(Keywords.ABILITY) + ", I always " + TextHelper.toString(Keywords.KILL) + ".";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _out = new List<(DescriptionType, string)>();
            _out.Add((DescriptionType.LYING_OR_TAINTED,
                (TextHelper.whenIAmTainted + ", I never " + TextHelper.toString(Keywords.KILL) + ".")));
            return _out;
        }
    }


    public override string credits { get { return "QuietArcher"; } }


    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Ties generation to the Vigilante, the same role the disguise is built from.
        return new RoleGenerationConstraints(new SuspectRequireRoleGC(Roles.VIGILANTE, true));
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return new DisguiseCharacteristics(Roles.VIGILANTE);
    }

    public override bool hasInfo { get { return false; } }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // The flag is set only when a disguise exists and really is a Vigilante. The as cast
        // yields null for any other disguise type, and such a disguise is left untouched.
        if (disguise.is_some)
        {
            Vigilante _disguise = disguise.value as Vigilante;
            if (_disguise != null)
            {
                // The change is made on the disguise instance, not on this role.
                _disguise.always_kill = true;
            }
        }
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
