/*
 * Base for roles that act when time passes. onTimePassed runs the role's own action first, then
 * its disguise's action if the disguise is also a clock role. Finally, when the role is its true
 * self, it registers itself as changed at its board position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Save;
using GaldeRex.Maybe;


public abstract class ClockRoleData : RoleData, IAmClockRole
{
    public ClockRoleData(
        Int32 _address, 
        Vector2Int _board_position, 
        System.Random _random,
        Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public ClockRoleData(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {}

    /// <summary>
    /// Null when case_ref is not a ClockCase.
    /// </summary>
    public ClockCase clock_case => case_ref as ClockCase;

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassed(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, 
        int _rep,
        int _new_time)
    {
        _board = onTimePassedAction(_board, _rep, _new_time);
        // The disguise receives the board already changed by this role's own action.
        if (disguise.is_some && disguise.value is IAmClockRole _disguise)
            _board = _disguise.onTimePassed(_board, _rep, _new_time);
        // A role that is not its true self returns the board without registering a change.
        if (!is_true_self)
            return _board;
        return CaseHelper.registerRoleChange(_board, board_position, this);
    }
    /// <summary>
    /// Does nothing by default; subclasses override it to change the board.
    /// </summary>
    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, 
        int _rep,
        int _new_time)
        => _board;
    /// <summary>
    /// Any snapshot other than a clock snapshot logs an error and yields an empty string.
    /// </summary>
    public override string generateInfoString(CaseSnapshot _snap)
    {
        if (_snap is ClockCaseSnapshot _clock_snap)
            return generateClockInfoString(_clock_snap);

        Debug.LogError($"Snapshot is not a ClockCaseSnapshot! Cannot regenerate info string! ({role})");
        return "";
    }

    /// <summary>
    /// Subclasses that produce info must override this, because the default throws.
    /// </summary>
    protected virtual string generateClockInfoString(ClockCaseSnapshot _snap)
    {
        throw new NotImplementedException($"Trying to use generateClockInfoString but the function is not set up!");
    }

    
}
