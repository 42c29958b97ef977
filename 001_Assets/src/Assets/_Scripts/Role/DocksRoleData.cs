/*
 * Provides an abstract base for docks-case roles that answers four case events: the boat moving,
 * fuel being used, a role being dredged and the player ending the case. Each public event method
 * first runs its overridable hook, then, if the role carries a disguise that also takes docks
 * events, passes the returned board through that disguise's handler. When the role is its true
 * self, the resulting board goes through CaseHelper.registerRoleChange at this role's position;
 * otherwise it is returned as the hooks left it.
 */
using GaldeRex;
using GaldeRex.Maybe;
using System.Collections.Generic;
using UnityEngine;

public abstract class DocksRoleData : RoleData, IAmDocksRole
{
    public DocksRoleData(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : 
        base(_address, _board_position, _random, _true_self) { }
    public DocksRoleData(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save) { }

    /// <summary>
    /// Yields null when case_ref is not a DocksCase, since the as cast does not throw.
    /// </summary>
    public DocksCase docks_case => case_ref as DocksCase;


    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMove(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        // This role's own hook runs before the disguise's handler, so the disguise sees the board
        // as this role already changed it.
        _board = onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
        if (disguise.is_some && disguise.value is IAmDocksRole _ia)
        {
            _board = _ia.onBoatMove(_board, _payload, _old_pos, _new_pos);
        }

        // Only a role whose is_true_self is set records the change at board_position; otherwise
        // the board is returned without registration.
        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    /// <summary>
    /// Does nothing by default; subclasses override it to react to the move from _old_pos to
    /// _new_pos.
    /// </summary>
    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        return _board;
    }

    /// <summary>
    /// DocksCase.loseFuel passes only the fuel actually taken, which is capped at the boat's
    /// remaining fuel, so this value can be less than the cost requested.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onFuelUsed(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, int _fuel_used)
    {
        _board = onFuelUsedAction(_board, _payload, _fuel_used);
        if (disguise.is_some && disguise.value is IAmDocksRole _ia)
        {
            _board = _ia.onFuelUsed(_board, _payload, _fuel_used);
        }

        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onFuelUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, int _fuel_used)
    {
        return _board;
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoleDredged(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, RoleData _dredged, Maybe<RoleData> _dredger)
    {
        // _dredger is empty when the boat's arrival on the tile did the dredging rather than
        // another role.
        _board = onRoleDredgedAction(_board, _payload, _dredged, _dredger);
        if (disguise.is_some && disguise.value is IAmDocksRole _ia)
        {
            _board = _ia.onRoleDredged(_board, _payload, _dredged, _dredger);
        }

        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoleDredgedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, RoleData _dredged, Maybe<RoleData> _dredger)
    {
        return _board;
    }

    /// <summary>
    /// DocksCase.finishCase triggers this before it counts escaped evils and decides whether the
    /// case is solved.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onPlayerEnd(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload)
    {
        _board = onPlayerEndAction(_board, _payload);
        if (disguise.is_some && disguise.value is IAmDocksRole _ia)
        {
            _board = _ia.onPlayerEnd(_board, _payload);
        }

        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }
    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onPlayerEndAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload)
    {
        return _board;
    }

    /// <summary>
    /// A snapshot of any other type logs an error and yields an empty string instead of throwing.
    /// </summary>
    public override string generateInfoString(CaseSnapshot _snap)
    {
        if (_snap is DocksCaseSnapshot _dcs)
        {
            return generateDocksInfoString(_dcs);
        }
        Debug.LogError("Snapshot is not a DocksCaseSnapshot! Cannot regenerate info string!");
        return "";
    }
    /// <summary>
    /// Subclasses that show info text must override this, because the default throws.
    /// </summary>
    protected virtual string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        throw new System.NotImplementedException("Trying to use generateClockInfoString but the function is not set up!");
    }
}
