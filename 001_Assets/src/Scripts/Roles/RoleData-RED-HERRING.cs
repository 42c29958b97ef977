/*
 * Defines a docks role that hides itself and is disguised as the Herring. Generation marks it as a
 * hiding role and requires the Herring to be in play alongside it, with that requirement set to be
 * ignored when lying. At every round start it sets hidden before passing control to the base
 * round-start handler. It saves no extra state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public class RedHerring : DocksRoleData
{
    public RedHerring(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public RedHerring(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.RED_HERRING; } }

    public override string english_name { get { return "Red Herring"; } }
    public override string english_description {
        get {
            return @"I " + TextHelper.toString(Keywords.HIDE) + @". I " + TextHelper.toString(Keywords.PRETEND) + @" to be a " + TextHelper.toString(Roles.HERRING)
                + ".\nWhen I am " + TextHelper.toString(Keywords.IN_PLAY) + ", the " + TextHelper.toString(Roles.HERRING) + " is also " + TextHelper.toString(Keywords.IN_PLAY) + ".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extra = new List<(DescriptionType, string)>();
            extra.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTaintedMyBehaviourRemains));
            return extra;
        }
    }


    public override RoleGenerationConstraints getGenerationConstraints() {
        // The HIDES marker and the Herring in-play requirement are passed together as one
        // constraint set.
        return new RoleGenerationConstraints(RoleGenerationMarkers.HIDES, new InPlayRequireRoleGC(Roles.HERRING, DisguiseConstraintType.IGNORE_WHEN_LYING, true));
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // The disguise is always the Herring role itself, not one drawn from CaseHelper like the
        // innocent or good disguises used elsewhere.
        return new DisguiseCharacteristics(Roles.HERRING);
    }

    public override bool hasInfo { get { return false; } }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        // Hiding is applied again at the start of every round rather than once, so each round
        // starts with the role hidden.
        hidden = true;
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
