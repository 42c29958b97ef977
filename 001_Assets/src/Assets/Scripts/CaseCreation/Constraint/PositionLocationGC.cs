using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions;
using System.Linq;
using UnityEngine;

namespace CaseCreation
{
    /// <summary>
    /// Requires a location to sit at a given position relative to the role holding this constraint.
    /// This is enforced both while the board is laid out and when a disguise or finished case is
    /// checked.
    /// </summary>
    public class PositionLocationGC : InPlayLocationGC, IPositioningGenerationConstraint
    {
        /// <summary>
        /// Takes the role's board position and the board size, and returns the cells where the
        /// location may sit.
        /// </summary>
        protected Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted;

        /// <summary>
        /// Parameters to be passed to Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted in order: <br/>
        /// 1 - Position of the concerned role on the board <br/>
        /// 2 - The size of the board
        /// </summary>
        protected Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position;

        public PositionLocationGC(LocationTypes _loc, GCPosition _position, DisguiseConstraintType _disguise) : base(_loc, _disguise)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = getPositionFunc(_position);
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = isValidPosition(_position);
            EditorErrorBuilder error_builder = new RequirementPositionedEEB(_loc, _position);

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.error_builder = error_builder;
        }

        /// <summary>
        /// Validity is derived from the fetcher. The second position passes only when it appears in
        /// the list the fetcher returns for the first position and the board size.
        /// </summary>
        public PositionLocationGC(LocationTypes _loc, Func<Vector2Int, Vector2Int, List<Vector2Int>> _pos_fetcher, EditorErrorBuilder _error_builder, DisguiseConstraintType _disguise) : this(_loc, _pos_fetcher, (Vector2Int _p, Vector2Int _p2, Vector2Int _bs) => { return _pos_fetcher.Invoke(_p, _bs).Contains(_p2); }, _error_builder, _disguise) { }

        /// <summary>
        /// Use this constructor if you want to use a custom function to validate two Vector2Ints instead of a simple ==
        /// </summary>
        /// <param name="_validify">The first parameter is the position of the reference location, the second is the position being tested. They must be in that order! </param>
        public PositionLocationGC(LocationTypes _loc, Func<Vector2Int, Vector2Int, List<Vector2Int>> _pos_fetcher, Func<Vector2Int, Vector2Int, Vector2Int, bool> _validify, EditorErrorBuilder _error_builder, DisguiseConstraintType _disguise) : base(_loc, _disguise)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = _pos_fetcher;
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = _validify;
            EditorErrorBuilder error_builder = _error_builder;

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.error_builder = error_builder;
        }

        #region IPositioningGenerationConstraint

        /// <summary>
        /// Ranked below PositionRoleGC (HIGH) and above PositionSelfGC (LOW).
        /// </summary>
        public GenerationConstraintPriority position_priority => GenerationConstraintPriority.MEDIUM;

        public List<Vector2Int> filterAvailablePositions(Roles _role, List<Vector2Int> _positions, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, BoardPositioningFactory _factory)
        {
            // Until the location is placed there is nothing to measure against, so every candidate
            // is kept and the same list instance is returned.
            Maybe<BoardMarker<LocationTypes>> positioned_loc = _positioned_locations.firstIfSome(_m => _m.data == location_to_add);
            if (!positioned_loc.is_some)
                return _positions;

            // Each candidate role cell is passed first and the location's cell second, the same
            // order validateDisguise uses.
            return _positions.Where(_p => is_valid_position.Invoke(_p, positioned_loc.value.position, _factory.board_size)).ToList();
        }

        public bool tryPositionOther(Roles _role, Vector2Int _position, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, List<Roles> _in_play, BoardPositioningFactory _factory)
        {
            List<Vector2Int> wanted = get_wanted(_position, _factory.board_size);

            Maybe<BoardMarker<LocationTypes>> positioned_loc = _positioned_locations.firstIfSome(_m => _m.data == location_to_add);
            // An already placed location is never moved. The role's cell is acceptable only if
            // that location already lies in the wanted area.
            if (positioned_loc.is_some)
            {
                return wanted.Contains(positioned_loc.value.position);
            }

            // Otherwise the factory is asked to place the location on one of the wanted cells.
            return _factory.externalPositionLocation(location_to_add, wanted, _from, true);
        }

        #endregion

        #region IDisguiseGenerationConstraint
        public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
        {
            if (!requireFurtherCheck(disguise_constraint, _bad_info))
                return true;

            Dictionary<LocationTypes, LocationData> locs = CaseHelper.getLocationsInPlay(_board);

            // When a disguise needs checking, it fails if the location is not on the board at all.
            if (!locs.ContainsKey(location_to_add))
                return false;

            return is_valid_position.Invoke(_role.getBoardPosition(), locs[location_to_add].getBoardPosition(), _board_size);
        }
        #endregion

        // This constraint ensures the ability to position the location at runtime rather than checking if its done
        public Maybe<ValidationError> checkPositioningError(CaseType _type, RoleData _self, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseSnapshot _snap, Vector2Int _board_size)
        {
            // If the location is in play and the position is valid, no error
            Dictionary<LocationTypes, LocationData> locs = CaseHelper.getLocationsInPlay(_board);
            // A location that is not in play is reported the same way as one in the wrong place.
            if (locs.ContainsKey(location_to_add) && is_valid_position.Invoke(_self.getBoardPosition(), locs[location_to_add].getBoardPosition(), _board_size))
            {
                return new Maybe<ValidationError>();
            }

            return error_builder.createValidationError(_self.role).maybe();
        }
    }
}
