/*
 * Requires that enough roles of the target kind sit in board cells defined relative to the
 * constrained role, and supports three stages of case creation. While the board is being built,
 * tryPositionOther counts targets already on the wanted cells and asks the BoardPositioningFactory
 * to place the missing ones from the roles in play. Once a board exists, validateDisguise and
 * checkPositioningError re-check the finished placement through is_valid_position. Every
 * constructor derives get_wanted and is_valid_position from the same source, so placing and
 * checking use one notion of the wanted cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;

namespace CaseCreation
{
    public class PositionRoleGC : InPlayRequireRoleGC, IPositioningGenerationConstraint
    {

        /// <summary>
        /// Called as get_wanted(reference position, board size) and returns the cells a target must
        /// occupy; tryPositionOther uses it with the constrained role's own cell as the reference.
        /// </summary>
        protected Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted;

        /// <summary>
        /// Parameters to be passed to Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted in order: <br/>
        /// 1 - Position of the concerned role on the board <br/>
        /// 2 - The size of the board
        /// </summary>
        protected Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position;

        /// <summary>
        /// EditorErrorBuilder to use the disguise help buble required to ensure truthfulness of the position
        /// </summary>
        protected EditorErrorBuilder position_error_builder;

        /// <summary>
        /// Each GCPosition constructor picks a different form of the inherited requirement: a
        /// single role, a class, a class plus marker, a marker, or any role. It builds both
        /// delegates from the same _position so generation and validation cannot disagree, and the
        /// error builder is named after the same requirement.
        /// </summary>
        public PositionRoleGC(Roles _role, GCPosition _position, DisguiseConstraintType _disguise, bool _lock_self = true) : base(_role, _disguise, _lock_self)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = getPositionFunc(_position);
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = isValidPosition(_position);
            EditorErrorBuilder error_builder = new RequirementPositionedEEB(_role, _position);

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.position_error_builder = error_builder;
        }

        public PositionRoleGC(RoleClassifications _class, GCPosition _position, DisguiseConstraintType _disguise, int _wanted = 1, bool _true_class = false, bool _lock_self = true) : base(_class, _wanted, _true_class, _disguise, _lock_self)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = getPositionFunc(_position);
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = isValidPosition(_position);
            EditorErrorBuilder error_builder = new RequirementPositionedEEB(_class, _position);

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.position_error_builder = error_builder;
        }

        public PositionRoleGC(RoleClassifications _class, RoleGenerationMarkers _marker, GCPosition _position, DisguiseConstraintType _disguise, int _wanted = 1, bool _true_class = false, bool _lock_self = true) : base(_class, _marker, _wanted, _true_class, _disguise, _lock_self)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = getPositionFunc(_position);
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = isValidPosition(_position);
            EditorErrorBuilder error_builder = new RequirementPositionedEEB(_marker, _position);

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.position_error_builder = error_builder;
        }

        public PositionRoleGC(RoleGenerationMarkers _marker, GCPosition _position, DisguiseConstraintType _disguise, int _wanted = 1, bool _lock_self = true) : base(_marker, _wanted, _disguise, _lock_self)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = getPositionFunc(_position);
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = isValidPosition(_position);
            EditorErrorBuilder error_builder = new RequirementPositionedEEB(_marker, _position);

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.position_error_builder = error_builder;
        }

        /// <summary>
        /// The condition accepts every role, so any role in play counts as a target, and only the
        /// position and the _wanted count restrict the result.
        /// </summary>
        public PositionRoleGC(GCPosition _position, DisguiseConstraintType _disguise, int _wanted = 1, bool _lock_self = true) : base((Roles _r) => { return true; }, new RequirementEEB(), _wanted, _disguise, _lock_self)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = getPositionFunc(_position);
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = isValidPosition(_position);
            EditorErrorBuilder error_builder = new RequirementPositionedEEB(_position);

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.position_error_builder = error_builder;
        }

        public PositionRoleGC(Func<Roles, bool> _condition, Func<Vector2Int, Vector2Int, List<Vector2Int>> _pos_fetcher, EditorErrorBuilder _error_builder, DisguiseConstraintType _disguise, int _wanted = 1, bool _lock_self = true) : base(_condition, _error_builder, _wanted, _disguise, _lock_self)
        {
            Func<Vector2Int, Vector2Int, List<Vector2Int>> get_wanted = _pos_fetcher;
            // With a custom fetcher, a position is valid only when the tested cell is in the
            // fetched list for the reference cell. For example, if the fetcher returns the four
            // orthogonal neighbours of (2,2), then (2,3) passes and (3,3) fails.
            Func<Vector2Int, Vector2Int, Vector2Int, bool> is_valid_position = (Vector2Int _p, Vector2Int _p2, Vector2Int _bs) => { return _pos_fetcher.Invoke(_p, _bs).Contains(_p2); };
            EditorErrorBuilder error_builder = _error_builder;

            this.get_wanted = get_wanted;
            this.is_valid_position = is_valid_position;
            this.position_error_builder = error_builder;
        }

        #region IPositioningGenerationConstraint
        public virtual GenerationConstraintPriority position_priority => GenerationConstraintPriority.HIGH;

        public virtual bool tryPositionOther(Roles _role, Vector2Int _position, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, List<Roles> _in_play, BoardPositioningFactory _factory)
        {
            // The wanted cells are computed around the cell just chosen for _role, so this check
            // has to run after that cell is fixed.
            List<Vector2Int> wanted = get_wanted(_position, _factory.board_size);

            // Targets already standing on wanted cells are counted across the three marker lists:
            // _from, the already positioned roles, and the factory's pending roles. For example,
            // with roles_required 2 and one matching target already counted, only one more role
            // has to be placed.
            int count = countTargets(_from, wanted) + countTargets(_positioned_roles, wanted) + countTargets(_factory.roles_to_position, wanted);
            if (count >= roles_required)
                return true;


            //Find roles of wanted_class to fill in
            List<Roles> potential_roles = _in_play.Where(_r => _r != _role && is_target(_r) && !_from.Any(_m => _m.data == _r) && !_positioned_roles.Any(_m => _m.data == _r)).ToList();
            // Only in-play targets that are not _role and not yet in _from or the positioned list
            // can fill the gap. If there are fewer of them than the shortfall, placement fails
            // early without calling the factory.
            if (potential_roles.Count < roles_required - count)
                return false;

            // If there are enough roles left in play to be able to meet the condition complete it
            return _factory.externalPositionAnyRole(potential_roles, wanted, _from, roles_required - count);

        }

        /// <summary>
        /// Counts markers whose role passes is_target and whose cell is one of _positions.
        /// </summary>
        int countTargets(List<BoardMarker<Roles>> _markers, List<Vector2Int> _positions)
        {
            return _markers.Count(_bm => is_target(_bm.data) && _positions.Contains(_bm.position));
        }

        public List<Vector2Int> filterAvailablePositions(Roles _role, List<Vector2Int> _positions, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, BoardPositioningFactory _factory)
        {
            // The constraint places other roles around this one rather than limiting where this
            // role may go, so candidate cells pass through unchanged.
            return _positions;
        }
        #endregion

        #region IDisguiseGenerationConstraint
        public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
        {
            if (!requireFurtherCheck(disguise_constraint, _bad_info)) return true;

            // Counts every in-play role that passes is_target and sits at a valid position
            // relative to _role. The check passes when that count reaches roles_required, and it
            // is skipped entirely when requireFurtherCheck says no check is needed.
            return CaseHelper.getRolesInPlay(_board).Count(_kvp => is_target(_kvp.Value.role) && is_valid_position(_role.getBoardPosition(), _kvp.Value.getBoardPosition(), _board_size)) >= roles_required;
        }

        /// <summary>
        /// Unlike validateDisguise, this check leaves out roles equal to _self.role, so the
        /// constrained role cannot count toward its own requirement.
        /// </summary>
        public Maybe<ValidationError> checkPositioningError(CaseType _type, RoleData _self, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseSnapshot _snap, Vector2Int _board_size)
        {
            // If a role in text is in play and the position is valid, no error
            if (CaseHelper.getRolesInPlay(_board).Values.ToList().Where(_r => _r.role != _self.role && is_target(_r.role) && is_valid_position(_self.getBoardPosition(), _r.getBoardPosition(), _board_size)).ToList().Count >= roles_required)
            {
                return new Maybe<ValidationError>();
            }

            // If too few qualifying targets are found, the error names the requirement built in
            // the constructor and is attributed to _self's role.
            return position_error_builder.createValidationError(_self.role).maybe();
        }
        #endregion
    }
}
