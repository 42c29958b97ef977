/*
 * Makes each listed role that is actually in play sit in the cells defined relative to the
 * constrained role, and places no demand when none of them are in play. During generation,
 * tryPositionOther hands the in-play subset to the factory to be placed. After generation,
 * validateDisguise and checkPositioningError check the finished board with is_valid_position. Both
 * delegates come from the same GCPosition, so placement and validation agree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Maybe;

namespace CaseCreation
{
    public class PositionRolesIfExistsGC : AdvancedGenerationConstraint, IPositioningGenerationConstraint
    {
        protected Roles[] to_position;
        protected DisguiseConstraintType disguise_constraint;

        /// <summary>
        /// The position is kept so that checkPositioningError can build an error naming the
        /// specific role that is out of place.
        /// </summary>
        protected GCPosition position;
        protected Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted;

        /// <summary>
        /// Parameters to be passed to Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted in order: <br/>
        /// 1 - Position of the concerned role on the board <br/>
        /// 2 - The size of the board
        /// </summary>
        protected Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position;

        public PositionRolesIfExistsGC(GCPosition _position, DisguiseConstraintType _disguise, params Roles[] _roles)
        {
            Roles[] to_position = _roles;
            DisguiseConstraintType disguise = _disguise;

            GCPosition position = _position;
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = getPositionFunc(_position);
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = isValidPosition(_position);

            this.to_position = to_position;
            this.disguise_constraint = disguise;
            this.position = position;
            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
        }

        #region IPositioningGenerationConstraint

        public GenerationConstraintPriority position_priority => GenerationConstraintPriority.MEDIUM;

        public List<Vector2Int> filterAvailablePositions(Roles _role, List<Vector2Int> _positions, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, BoardPositioningFactory _factory)
        {
            return _positions;
        }

        public bool tryPositionOther(Roles _role, Vector2Int _position, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, List<Roles> _in_play, BoardPositioningFactory _factory)
        {
            // Only listed roles that are in play are demanded, which makes the constraint
            // conditional on their presence.
            List<Roles> roles_to_position = to_position.Where(_r => _in_play.Contains(_r)).ToList();
            // If none of the listed roles are in play, nothing needs placing and the constraint is
            // satisfied.
            if(roles_to_position.Count() == 0)
                return true;

            // The required count equals the subset size, so every in-play listed role must fit
            // into the wanted cells around _position, not just some of them.
            return _factory.externalPositionAnyRole(roles_to_position, get_wanted(_position, _factory.board_size), _from, roles_to_position.Count());
        }
        #endregion

        #region IDisguiseGenerationConstraint
        public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
        {
            if (!requireFurtherCheck(disguise_constraint, _bad_info)) return true;

            // Roles not in the list pass automatically, and every listed role on the board must be
            // at a valid position. A board without any listed role therefore passes.
            return CaseHelper.getRolesInPlay(_board).All(_r => !to_position.Contains(_r.Value.role) || is_valid_position(_role.getBoardPosition(), _r.Value.getBoardPosition(), _board_size));
        }

        public Maybe<ValidationError> checkPositioningError(CaseType _type, RoleData _self, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseSnapshot _snap, Vector2Int _board_size)
        {
            List<KeyValuePair<int, RoleData>> target_characters = CaseHelper.getRolesInPlay(_board).Where(_kvp => to_position.Contains(_kvp.Value.role)).ToList();

            if (target_characters.Count == 0)
            {
                return new Maybe<ValidationError>();
            }

            // Only the first misplaced role is reported, even if several listed roles are out of
            // position.
            Maybe<KeyValuePair<int, RoleData>> found_invalid = target_characters.firstIfSome(_tc => !is_valid_position(_self.getBoardPosition(), _tc.Value.getBoardPosition(), _board_size));
            if(!found_invalid.is_some)
                return new Maybe<ValidationError>();

            // The error names the misplaced role together with the stored position.
            return new RequirementPositionedEEB(found_invalid.value.Value.role, position).createValidationError(_self.role).maybe();
        }
        #endregion
    }
}
