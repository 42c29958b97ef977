using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extended class of LocationData with default values filled for the Docks case.
/// </summary>
public abstract class DocksLocationData : LocationData, IAmDocksLocation
{
    /// <summary>
    /// Gives every docks location a no-op onBoatMoved, so subclasses override it only when they
    /// react to the boat.
    /// </summary>
    public DocksLocationData(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public DocksLocationData(Save.LocationDataSave _save, System.Random _random) : base(_save, _random) { }

    //included so all locations dont need to inherit from IAm role
    public virtual void onBoatMoved(DocksCase _case, Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, Vector2Int _new_pos) { }
}
