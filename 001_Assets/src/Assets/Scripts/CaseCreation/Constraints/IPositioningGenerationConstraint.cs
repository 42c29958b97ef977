/*
 * Constrains where roles go on the case board: a priority, a filter that narrows free positions
 * for a role, a hook that may position other roles given a role and position, and a final board
 * check.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

namespace CaseCreation{
    public interface IPositioningGenerationConstraint{
        GenerationConstraintPriority position_priority{get;}

        /// <summary>
        /// Returns the positions still allowed for _role, given the roles and locations already
        /// placed.
        /// </summary>
        List<Vector2Int> filterAvailablePositions(Roles _role,List<Vector2Int> _positions, 
                                                  List<BoardMarker<Roles>> _from,
                                                  List<BoardMarker<Roles>> _positioned_roles, 
                                                  List<BoardMarker<LocationTypes>> _positioned_locations, 
                                                  BoardPositioningFactory _factory);

        /// <summary>
        /// Receives the in-play roles as well, so it can choose which other roles to place.
        /// </summary>
        bool tryPositionOther(Roles _role, Vector2Int _position,
                              List<BoardMarker<Roles>> _from,
                              List<BoardMarker<Roles>> _positioned_roles, 
                              List<BoardMarker<LocationTypes>> _positioned_locations,
                              List<Roles> _in_play, 
                              BoardPositioningFactory _factory);

        /// <summary>
        /// The board maps each cell to an optional role or location, so empty cells hold no value;
        /// _board_size gives the grid dimensions.
        /// </summary>
        Maybe<ValidationError> checkPositioningError( CaseType _type, 
                                                      RoleData _self, 
                                                      Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, 
                                                      CaseSnapshot _snap, 
                                                      Vector2Int _board_size);
    }
}
