/*
 * Defines a docks role disguised as a not-in-play innocent that reveals itself whenever the boat
 * is away from the docks. The round-start hook and the boat-move hook both compare the boat's
 * square with the docks location. The round-start hook does this through a callback given to the
 * boat. When the squares differ, the current disguise is moved into previous_disguise and cleared.
 * When the boat returns to the docks, the stashed disguise is put back. The stash is saved as JSON
 * of the disguised role's save record, or "f" when empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public class Stowaway : DocksRoleData
{
    /// <summary>
    /// Holds the disguise set aside while the role is revealed. It must be filled before the boat
    /// returns to the docks, or the restore has nothing to apply.
    /// </summary>
    private Maybe<RoleData> previous_disguise = new Maybe<RoleData>();

    public Stowaway(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Stowaway(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
        try {
            // "f" is the empty marker from getUniqueSaveData. Any other text is parsed as a role
            // save record and rebuilt through the supplied factory. Bad JSON or a factory failure
            // is caught below and leaves the stash empty.
            if (_save.unique_data == "f")
                previous_disguise = new Maybe<RoleData>();
            else {
                previous_disguise = _from_save(JsonUtility.FromJson<Save.RoleDataSave>(_save.unique_data)).maybe();
                if (previous_disguise.value == null)
                    Debug.LogError("WTF?");
            }
        }
        catch (Exception e) {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {e}");
            previous_disguise = new Maybe<RoleData>();
        }
    }

    public override Roles role { get { return Roles.STOWAWAY; } }

    public override string english_name { get { return "Stowaway"; } }
    public override string english_description {
        get {
            return TextHelper.ipretendNotInPlayInnocent + ". When the " + TextHelper.toString(Keywords.BOAT) + @" is not on the " + TextHelper.toString(LocationTypes.DOCKS)
                + @", I " + TextHelper.toString(Keywords.REVEAL) + " myself.";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extra = new List<(DescriptionType, string)>();
            extra.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            return extra;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override bool hasInfo { get { return false; } }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        // The round-start check runs inside a callback handed to doBoatConstructorAction, so it
        // reads the boat object that call provides rather than the board alone.
        docks_case.doBoatConstructorAction(_b => {
            if (_b.position != _board.getLocationsInPlay()[LocationTypes.DOCKS].getBoardPosition()) {
                if (disguise.is_some) {
                    previous_disguise = disguise.value.maybe();
                    setDisguise(new Maybe<RoleData>(), false);
                }
            }
            return;
        });
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
        if (_new_pos != _board.getLocationsInPlay()[LocationTypes.DOCKS].getBoardPosition()) {
            // The is_some guard stops a move between two squares away from the docks from
            // overwriting the stash with an empty disguise.
            if (disguise.is_some) {
                previous_disguise = disguise.value.maybe();
                setDisguise(new Maybe<RoleData>(), false);
            }
        }
        else if (!disguise.is_some) {
            if (!previous_disguise.is_some)
                Debug.LogError("Lazy officer bug! No previous disguise to go back to!");
            setDisguise(previous_disguise, false);
        }
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        if (!previous_disguise.is_some) {
            return "f";
        }
        else {
            // The stashed role is stored as nested JSON, so loading needs the _from_save factory
            // to turn it back into a RoleData.
            return JsonUtility.ToJson(previous_disguise.value.toDataSave());
        }
    }
}
