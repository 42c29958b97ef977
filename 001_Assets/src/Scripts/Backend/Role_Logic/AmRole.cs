/*
 * Role hook for reputation changes: it gets the change amount and returns a board.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface ICareAboutReputation
{
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onReputationChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _rep_change);
}
