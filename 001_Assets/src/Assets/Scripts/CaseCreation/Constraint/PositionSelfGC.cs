/*
 * Limits which cells the constrained role itself may occupy, using a caller-supplied filter over
 * candidate cells and the board size. It narrows the candidates during generation and never places
 * other pieces. After generation, the same filter is applied again to the role's actual cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;

namespace CaseCreation
{
    public class PositionSelfGC : AdvancedGenerationConstraint, IPositioningGenerationConstraint
    {
        /// <summary>
        /// We should be able to do this with the normal filter system but I removed that in order to make the RoleCreationPanel work better
        /// </summary>
        public Func<List<Vector2Int>, Vector2Int, List<Vector2Int>> position_filter;

        protected DisguiseConstraintType disguise_constraint;

        /// <summary>
        /// Used only by checkPositioningError to report a role whose cell the filter rejects.
        /// </summary>
        protected EditorErrorBuilder error_builder;

        public PositionSelfGC(Func<List<Vector2Int>, Vector2Int, List<Vector2Int>> _filter, EditorErrorBuilder _error_builder, DisguiseConstraintType _disguise)
        {
            Func<List<Vector2Int>, Vector2Int, List<Vector2Int>> position_filter = _filter;
            this.position_filter = position_filter;

            DisguiseConstraintType disguise = _disguise;
            this.disguise_constraint = disguise;

            this.error_builder = _error_builder;
        }

        #region IPositioningGenerationConstraint

        public GenerationConstraintPriority position_priority => GenerationConstraintPriority.LOW;

        public List<Vector2Int> filterAvailablePositions(Roles _role, List<Vector2Int> _positions, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, BoardPositioningFactory _factory)
        {
            // The filter receives the current candidate list and the board size and returns the
            // cells this role may still take. An empty result leaves the role no cell under this
            // constraint.
            return position_filter(_positions, _factory.board_size);
        }


        public bool tryPositionOther(Roles _role, Vector2Int _position, List<BoardMarker<Roles>> _from, List<BoardMarker<Roles>> _positioned_roles, List<BoardMarker<LocationTypes>> _positioned_locations, List<Roles> _in_play, BoardPositioningFactory _factory)
        {
            // No other piece depends on this constraint, so any chosen cell is accepted here.
            return true;
        }
        #endregion

        #region IDisguiseGenerationConstraint
        public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
        {
            if (!requireFurtherCheck(disguise_constraint, _bad_info))
                return true;

            // The role's cell is wrapped in a one-item list, and the check passes when the filter
            // keeps that cell.
            return position_filter(_role.getBoardPosition().makeListFromItem(), _board_size).Count > 0;
        }
        #endregion

        public Maybe<ValidationError> checkPositioningError(CaseType _type, RoleData _self, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseSnapshot _snap, Vector2Int _board_size)
        {
            // Builds every cell from (0,0) to (x-1, y-1). For example, a 5 by 5 board gives 25
            // cells, so the filter judges the role's cell against the full grid.
            List<Vector2Int> board = new List<Vector2Int>();
            for(int i = 0; i < _board_size.x; i++)
            {
                for(int j = 0; j < _board_size.y; j++)
                {
                    board.Add(new Vector2Int(i, j));
                }
            }

            // No error is reported when the filtered grid still contains the role's actual cell.
            if (position_filter(board, _board_size).Contains(_self.getBoardPosition()))
            {
                return new Maybe<ValidationError>();
            }

            return error_builder.createValidationError(_self.role).maybe();
        }
    }
}
