/*
 * Docks hooks for boat movement, fuel use, dredging and the player's end. Locations react to the
 * boat moving, get the DocksCase and return nothing; roles get the payload and return a board.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IAmDocksLocation
{
    void onBoatMoved(DocksCase _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, Vector2Int _new_pos);
}

public interface IAmDocksRole
{
    /// <summary>
    /// Gets both the old and the new boat position, so a role can compare them.
    /// </summary>
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMove(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos,
                                             Vector2Int _new_pos);
    
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onFuelUsed(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>  _board, DocksCaseActionPayload _payload, int _fuel_used);
    /// <summary>
    /// _dredger is a Maybe, so a dredge can arrive with no role behind it.
    /// </summary>
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>  onRoleDredged(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>  _board, DocksCaseActionPayload _payload, RoleData _dredged, Maybe<RoleData> _dredger);
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>  onPlayerEnd(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>  _board, DocksCaseActionPayload _payload); 
}
