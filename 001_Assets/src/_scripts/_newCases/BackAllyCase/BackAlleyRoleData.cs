using System;
using System.Collections.Generic;

using GaldeRex.Maybe;
using UnityEngine;

/// <summary>
/// Any role that can be used in BackAlley's.
/// </summary>
public abstract class BackAlleyRoleData : RoleData, IAmBackAlleyRole
{
    // -- CONSTRUCTORS --

    public BackAlleyRoleData(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base (_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Builds the role from save data; the base constructor does the loading.
    /// </summary>
    public BackAlleyRoleData (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

    // -- PROPERTIES & FIELDS --

    /// <summary>
    /// Reference to the BackAlley's case
    /// </summary>
    public BackAlleysCase back_alley_case => case_ref as BackAlleysCase;


    // -- FUNCTIONS --

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onItemUsed(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCaseActionPayload _payload, BackAlleySlot _item_slot)
    {
        // The role's own reaction runs first, then the disguise reacts to the board as already
        // updated.
        _board = onItemUsedAction(_board, _payload, _item_slot);

        if (disguise.is_some)
        {
            if (disguise.value is IAmBackAlleyRole disguise_backalley)
            {
                _board = disguise_backalley.onItemUsed(_board, _payload, _item_slot);
            }
        }

        // Only the true self registers a role change at its board position, so a disguise never
        // does.
        if (is_true_self) { return CaseHelper.registerRoleChange(_board, board_position, this); }
        return _board;
    }

    /// <summary>
    /// Action for when an item is used.
    /// </summary>
    /// <param name="_board">The case's board</param>
    /// <param name="_payload">The case's action payload</param>
    /// <param name="_item_slot">The item slot used to use the item.</param>
    /// <returns>The updated board</returns>
    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onItemUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCaseActionPayload _payload, BackAlleySlot _item_slot) => _board;

    /// <summary>
    /// Only BackAlleys snapshots are supported; any other snapshot logs an error and yields an
    /// empty string.
    /// </summary>
    public override string generateInfoString(CaseSnapshot _snap)
    {
        if (_snap is BackAlleysCaseSnapshot back_snap)
        {
            return generateBackAlleysInfoString(back_snap);
        }

        Debug.LogError("Snapshot is not a BackAlleysCaseSnapshot! Cannot regenerate info string!");
        return "";
    }

    /// <summary>
    /// Subclasses that are asked for an info string must override this, or it throws.
    /// </summary>
    protected virtual string generateBackAlleysInfoString (BackAlleysCaseSnapshot _snap)
    {
        throw new NotImplementedException("Trying to use generateBackAlleysInfoString but the function is not set up!");
    }
}
