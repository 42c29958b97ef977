using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public abstract partial class Case
{
    /// <summary>
    /// Calls the function on each role (in event order) that is a T, or whose disguise is, handing the board on from one to the next.
    /// </summary>
    protected void callRoleFunction<T>(List<RoleData> _ordered_roles, Func<T, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>> _function)
    {
        for (int i = 0; i < _ordered_roles.Count; i++)
        {
            if (_ordered_roles[i] is T _role)
            {
                board = _function(_role, board);
            }
            else if (_ordered_roles[i].getIsDisguised() && _ordered_roles[i].getDisguise().value is T _disguise)
            {
                board = _function(_disguise, board);
            }
        }
    }

    /// <summary>
    /// As callRoleFunction, but skips the roles whose address had its role changed during these calls (see roleChangeDuringTimePass).
    /// </summary>
    protected void callRoleFunctionCheckOverride<T>(List<RoleData> _ordered_roles, Func<T, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>> _function)
    {
        override_role_occured.Clear();
        for (int i = 0; i < _ordered_roles.Count; i++)
        {
            if (override_role_occured.Contains(_ordered_roles[i].getAddress())) continue;
            callRoleFunction(new List<RoleData>() { _ordered_roles[i] }, _function);
        }
        override_role_occured.Clear();
    }
}
