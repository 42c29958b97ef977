/*
 * When a CASANOVA is placed, this role's adjacent innocent must also surround or sit on the
 * CASANOVA's square, so both roles share one innocent. Without a CASANOVA, positioning and
 * disguise checks fall back to the base adjacency rules.
 */
using System.Collections.Generic;
using System.Linq;
using CaseCreation;

public class RomanticGC : PositionRoleGC
{

    public RomanticGC() : base(RoleClassifications.INNOCENT, GCPosition.ADJACENT, DisguiseConstraintType.IGNORE_WHEN_LYING, 1, false, true)
    {
        
    }

    public override CaseCreation.GenerationConstraintPriority position_priority => CaseCreation.GenerationConstraintPriority.HIGH;

    public override bool tryPositionOther(Roles _role, UnityEngine.Vector2Int _position, List<CaseCreation.BoardMarker<Roles>> _from, List<CaseCreation.BoardMarker<Roles>> _positioned_roles,
        List<CaseCreation.BoardMarker<LocationTypes>> _positioned_locations, List<Roles> _in_play, CaseCreation.BoardPositioningFactory _factory)
    {
        // Without a placed CASANOVA, the base rule of one adjacent target applies.
        var casanova = _factory.firstMatch(_from, _m => _m.data == Roles.CASANOVA);

        if (!casanova.is_some)
        {
            return base.tryPositionOther(_role, _position, _from, _positioned_roles, _positioned_locations, _in_play, _factory);
        }

        // Candidates are adjacent to this role and surround or equal the CASANOVA's square. The
        // CASANOVA's own square is removed so the innocent cannot be the CASANOVA itself.
        var potential_pos = _position.getAdjacentPositions().Where(_p => _p.isSurroundingOrOn(casanova.value.position)).ToList();
        potential_pos.Remove(casanova.value.position);
        
        if (potential_pos.Count == 0)
        {
            return false;
        }

        // A fitting target already placed is locked, so later steps keep it on the square that
        // links both roles.
        var same = _factory.firstMatch(_from, _m => this.is_target(_m.data) && potential_pos.Contains(_m.position));

        if (same.is_some)
        {
            same.value.locked = true;
            return true;
        }

        // Otherwise the factory tries to place any in-play target role on one of the candidate
        // squares.
        return _factory.externalPositionAnyRole(_in_play.Where(_r => this.is_target(_r)).ToList(), potential_pos, _from);
    }

    public override bool validateDisguise(RoleData _role, UnityEngine.Vector2Int _board_size, bool _bad_info,
        Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        var casanova = _board.getRolesInPlay().Values.ToList().firstIfSome(_r => _r.role == Roles.CASANOVA);

        if (!casanova.is_some)
        {
            return base.validateDisguise(_role, _board_size, _bad_info, _board, _suspects);
        }
        // With a CASANOVA in play, a disguise is valid only if some adjacent visually innocent
        // role also surrounds the CASANOVA.
        return _board.getAdjacentRolesFromGridPos(_role.getBoardPosition(), _board_size)
            .Any(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT && _r.getBoardPosition().isSurrounding(casanova.value.getBoardPosition()));
    }
}
