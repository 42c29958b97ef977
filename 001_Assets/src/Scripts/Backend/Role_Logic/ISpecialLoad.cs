/*
 * Hook run when a case loads: it takes the board and returns a board.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface ISpecialLoad
{
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseLoaded(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board);
}
