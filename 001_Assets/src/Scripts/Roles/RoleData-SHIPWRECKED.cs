/*
 * Defines a docks role that hides itself while pretending to be a suspected innocent. Generation
 * only marks it as a hiding role, with no placement rule. hidden is set again at each round start
 * before the base handler runs. It has no info and writes an empty unique save string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public class Shipwrecked : DocksRoleData
{
    public Shipwrecked(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Shipwrecked(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.SHIPWRECKED; } }

    public override string english_name { get { return "Shipwrecked"; } }
    public override string english_description {
        get {
            return @"I " + TextHelper.toString(Keywords.HIDE) + @". " + TextHelper.ipretendSuspectedInnocent + ".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extra = new List<(DescriptionType, string)>();
            extra.Add((DescriptionType.LYING_OR_TAINTED, @"I " + TextHelper.toString(Keywords.HIDE) + " even when I am " + TextHelper.tainted + "."));
            return extra;
        }
    }


    public override RoleGenerationConstraints getGenerationConstraints() {
        // Only the HIDES marker is set; unlike the docks-bound roles, there is no position
        // constraint.
        return new RoleGenerationConstraints(RoleGenerationMarkers.HIDES);
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo { get { return false; } }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        // This is set on every round start, including while tainted, because nothing here checks
        // has_bad_info.
        hidden = true;
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
