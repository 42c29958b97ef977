/*
 * Base class for generation constraints that decide whether a role's disguise fits a generated
 * board. It also holds helpers the subclasses share. validateDisguise is the only abstract member.
 * The protected helpers turn a DisguiseConstraintType into a skip-or-check decision, turn a
 * GCPosition into a position-listing function or a position test, and compare two clue types. The
 * two GCPosition helpers are paired case by case, so a new GCPosition value needs a case in both
 * switches, or the one without it throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;

public abstract class AdvancedGenerationConstraint
{
    public abstract bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects);

    /// <summary>
    /// Returns false when the check can be skipped. That is always the case for ALWAYS_IGNORE, and
    /// for IGNORE_WHEN_LYING only when _bad_info is true. Any other combination, such as
    /// IGNORE_WHEN_LYING with truthful info, returns true.
    /// </summary>
    protected bool requireFurtherCheck(DisguiseConstraintType _disguise_constraint, bool _bad_info)
    {
        if (_disguise_constraint == DisguiseConstraintType.ALWAYS_IGNORE) return false;
        if (_disguise_constraint == DisguiseConstraintType.IGNORE_WHEN_LYING && _bad_info) return false;

        return true;
    }

    /// <summary>
    /// The returned function takes (position, board size) and lists candidate positions. ADJACENT
    /// and SURROUNDING ignore the board size, while BOARD_EDGE and BOARD_INNER ignore the position
    /// and depend only on the board size.
    /// </summary>
    protected Func<Vector2Int, Vector2Int, List<Vector2Int>> getPositionFunc(GCPosition _pos_ref)
    {
        switch (_pos_ref)
        {
            case GCPosition.ADJACENT:
                return (_p, _bs) => _p.getAdjacentPositions();

            case GCPosition.SURROUNDING:
                return (_p, _bs) => _p.getSurroundingPositions();

            case GCPosition.NOT_ADJACENT:
                return (_p, _bs) => _p.getNotAdjacentPositions(_bs);

            case GCPosition.NOT_SURROUNDING:
                return (_p, _bs) => _p.getNotSurroundingPositions(_bs);

            case GCPosition.BOARD_EDGE:
                return (_p, _bs) => _bs.getBoardEdgePositions();

            case GCPosition.BOARD_INNER:
                return (_p, _bs) => _bs.getBoardInnerPositions();

            case GCPosition.COLUMN:
                return (_p, _bs) => _p.getPositionsInSameColumn(_bs);

            case GCPosition.ROW:
                return (_p, _bs) => _p.getPositionsInSameRow(_bs);

            case GCPosition.COLUMN_OR_ROW:
                return (_p, _bs) => _p.getPositionsInSameColumnOrRow(_bs);
        }

        throw new ArgumentException($"No function set up for GCPosition {_pos_ref} (getPositionFunc)!");
    }

    /// <summary>
    /// The returned predicate takes (reference position, tested position, board size). The edge and
    /// inner cases test only the second position against the board size. COLUMN and ROW compare x
    /// or y directly, so (2,5) and (2,1) match COLUMN but not ROW.
    /// </summary>
    protected Func<Vector2Int, Vector2Int, Vector2Int, bool> isValidPosition(GCPosition _pos_ref)
    {
        switch (_pos_ref)
        {
            case GCPosition.ADJACENT:
                return (_p, _p2, _bs) => _p.isAdjacent(_p2);

            case GCPosition.SURROUNDING:
                return (_p, _p2, _bs) => _p.isSurroundingOrOn(_p2);

            case GCPosition.NOT_ADJACENT:
                return (_p, _p2, _bs) => !_p.isAdjacent(_p2);

            case GCPosition.NOT_SURROUNDING:
                return (_p, _p2, _bs) => !_p.isSurroundingOrOn(_p2);

            case GCPosition.BOARD_EDGE:
                return (_p, _p2, _bs) => _p2.isEdgePositionOnGrid(_bs);

            case GCPosition.BOARD_INNER:
                return (_p, _p2, _bs) => _p2.isInnerPositionOnGrid(_bs);

            case GCPosition.COLUMN:
                return (_p, _p2, _bs) => _p.x == _p2.x;

            case GCPosition.ROW:
                return (_p, _p2, _bs) => _p.y == _p2.y;

            case GCPosition.COLUMN_OR_ROW:
                return (_p, _p2, _bs) => _p.x == _p2.x || _p.y == _p2.y;
        }

        throw new ArgumentException($"No function set up for GCPosition {_pos_ref} (isValidPosition)!");
    }

    /// <summary>
    /// ROLE_IN_PLAY and ROLE_SUSPECTED count as matching each other, ROLE_NOT_IN_PLAY matches any
    /// other type, and any other self value throws.
    /// </summary>
    protected bool compareClueTypes(Leads.ClueTypes _self, Leads.ClueTypes _other)
    {
        switch (_self)
        {
            case Leads.ClueTypes.ROLE_IN_PLAY:
                return _other.equalToAny(Leads.ClueTypes.ROLE_IN_PLAY, Leads.ClueTypes.ROLE_SUSPECTED);

            case Leads.ClueTypes.ROLE_SUSPECTED:
                return _other.equalToAny(Leads.ClueTypes.ROLE_IN_PLAY, Leads.ClueTypes.ROLE_SUSPECTED);

            case Leads.ClueTypes.ROLE_NOT_IN_PLAY:
                //Can never tell when you're allowed to say role not in play
                return true;
        }

        throw new ArgumentException($"Cannot compare clue types when self is {_self}! (not set up)");
    }
}
