/*
 * Two reputation filters: one returns the adjusted change amount, the other returns the status to
 * show, given the actual reputation and the status now shown.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IChangeReputation
{
    int checkReputationChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _rep_change);
}

public interface IChangeReputationStatus
{
    ReputationStatus checkVisualReputation(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _reputation, ReputationStatus _current_visual);
}
