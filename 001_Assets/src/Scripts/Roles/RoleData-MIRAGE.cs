/*
 * Defines a liar docks role that pretends to be a suspected good role and drops that disguise
 * while the boat sits on its square. When the boat arrives, its current disguise is stashed in
 * pretending_as and cleared. When the boat leaves, the stashed disguise is restored. Only the
 * stashed role's enum value is saved, so loading builds a new role of that kind at the Mirage's
 * own address and position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public class Mirage : DocksRoleData
{
    /// <summary>
    /// Holds the disguise set aside while the Mirage is revealed; an empty value means there is
    /// nothing to restore.
    /// </summary>
    private Maybe<RoleData> pretending_as = new Maybe<RoleData>();

    public Mirage(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Mirage(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
        try {
            var val = Int32.Parse(_save.unique_data);
            // -1 is the empty-stash marker written by getUniqueSaveData. Any other number is cast
            // back to Roles and rebuilt with this Mirage as its true self. Text that is not a
            // number throws and is caught below, which leaves the stash empty.
            if (val == -1)
                pretending_as = new Maybe<RoleData>();
            else
                pretending_as = CaseHelper.createRole((Roles)val, address, board_position, _random, this.maybe<RoleData>()).maybe();
        }
        catch (Exception e) {
            Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {e}");
            pretending_as = new Maybe<RoleData>();
        }
    }

    public override Roles role { get { return Roles.MIRAGE; } }

    public override string english_name { get { return "Mirage"; } }
    public override string english_description {
        get {
            return TextHelper.iLieAndPretendSuspected + ". I " + TextHelper.toString(Keywords.REVEAL) + @" myself when the " + TextHelper.toString(Keywords.BOAT) + @" is moved onto me.";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extra = new List<(DescriptionType, string)>();
            extra.Add((DescriptionType.SPECIAL, @"If the " + TextHelper.toString(Keywords.BOAT) + @" is moved off of me, I start " + TextHelper.pretending + " again."));
            return extra;
        }
    }

    public override string credits { get { return "Bralerix"; } }

    public override bool hasInfo { get { return false; } }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    protected override bool isLiar() {
        return true;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
        // A dead or arrested Mirage ignores boat moves entirely and also skips the base handler.
        if (dead || arrested)
            return _board;
        // This branch fires only when the boat truly leaves this square. A move from this square
        // to itself falls through to the next check instead.
        if (board_position == _old_pos && board_position != _new_pos) {
            setDisguise(pretending_as, false);
            return _board;
        }
        if (board_position == _new_pos) {
            // The is_some check means an existing stash is not overwritten with nothing, for
            // example when the boat lands here again while the Mirage is already revealed.
            if (disguise.is_some)
                pretending_as = disguise.value.maybe();
            setDisguise(new Maybe<RoleData>(), false);
            return _board;
        }
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        return $"{(pretending_as.is_some ? (int)pretending_as.value.role : -1)}";
    }
}
