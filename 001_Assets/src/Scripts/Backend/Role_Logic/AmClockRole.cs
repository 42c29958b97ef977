/*
 * Clock hooks that run when time passes: locations get the case, roles get the reputation value,
 * and both get the new time and return a board.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IAmClockLocation
{
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassed(Case _case_ref, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _new_time);
}

public interface IAmClockRole
{
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassed(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time);
}
