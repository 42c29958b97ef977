/*
 * Requires another role, ROMANTIC by default, to be in play, with a visually innocent role that
 * surrounds this role's square and is adjacent to that other role. The same layout is enforced
 * three times. filterAvailablePositions narrows candidate squares, tryPositionOther asks the
 * factory to place whichever piece is missing, and checkPositioningError rejects finished boards
 * that break the layout. The clue filters keep leads from contradicting the rule that the other
 * role is in play.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;

using static CaseCreation.GenerationConstraintPriority;

public class CasanovaGC : InPlayRequireRoleGC, CaseCreation.IPositioningGenerationConstraint
{

    /// <summary>
    /// Role that must be in play and touch the shared innocent; every positioning and clue method
    /// below tests against it.
    /// </summary>
    private Roles other_role;

    public CasanovaGC(Roles _other = Roles.ROMANTIC) : base(_other, DisguiseConstraintType.ALWAYS_IGNORE, true)
    {
        this.other_role = _other;
        this.allow_suspect_ratio_increase = true;
    }

    public CaseCreation.GenerationConstraintPriority position_priority => HIGHEST;
    
    public List<Vector2Int> filterAvailablePositions(Roles _role, List<Vector2Int> _positions, List<CaseCreation.BoardMarker<Roles>> _from, List<CaseCreation.BoardMarker<Roles>> _positioned_roles, List<CaseCreation.BoardMarker<LocationTypes>> _positioned_locations, CaseCreation.BoardPositioningFactory _factory)
    {
        // If the other role has no marker in _from yet, nothing can be narrowed, so every
        // candidate square is returned.
        var other_pos = _factory.firstMatch(_from, _m => _m.data == this.other_role);
        if (!other_pos.is_some)
        {
            return _positions;
        }

        // Only innocents already placed next to the other role count. A square p survives when one
        // of them surrounds or is on p; with an innocent at (2,3) beside the other role at (2,2),
        // the squares around (2,3) survive.
        var other_innocent_neighbours = _positioned_roles
            .whereSelect(_r => _factory.getVisualClass(_r.data) == RoleClassifications.INNOCENT && _r.position.isAdjacent(other_pos.value.position), _m => _m.position);

        return _positions.Where(_p => other_innocent_neighbours.Any(_ip => _ip.isSurroundingOrOn(_p))).ToList();
    }

    public bool tryPositionOther(Roles _role, Vector2Int _position, List<CaseCreation.BoardMarker<Roles>> _from, List<CaseCreation.BoardMarker<Roles>> _positioned_roles, List<CaseCreation.BoardMarker<LocationTypes>> _positioned_locations, List<Roles> _in_play, CaseCreation.BoardPositioningFactory _factory)
    {
        var other_pos = _factory.firstMatch(_from, _m => _m.data == this.other_role);
        if (other_pos.is_some)
        {
            // Partner squares touch the other role and surround or equal this role's square; if
            // there are none, the two roles cannot share an innocent from here, so placement
            // fails.
            var potential_partners = other_pos.value.position.getAdjacentPositions()
                .Where(_p => _p.isSurroundingOrOn(_position)).ToList();
            if (potential_partners.Count == 0)
            {
                return false;
            }

            // An innocent already sitting on a partner square satisfies the link without placing
            // anything.
            if (_factory.firstMatch(_from, _m => potential_partners.Contains(_m.position) && _factory.getVisualClass(_m.data) == RoleClassifications.INNOCENT).is_some)
            {
                return true;
            }

            // Otherwise the factory tries to put any visually innocent in-play role on one of the
            // partner squares.
            return _factory.externalPositionAnyRole(_in_play.Where(_i => _factory.getVisualClass(_i) == RoleClassifications.INNOCENT).ToList(), potential_partners, _from);
        }
        
        // The other role is not placed yet. This collects squares adjacent to each free square
        // around _position, so an innocent could later stand between the two roles; occupied
        // surrounding squares contribute nothing.
        var positions = _position.getSurroundingPositions().Aggregate(new HashSet<Vector2Int>(), (_a, _p) =>
            _factory.hasSomethingAtPosition(_from, _p) ? _a : _a.addRange(_p.getAdjacentPositions()));
        // _position is itself adjacent to its own neighbours, so it is removed to keep the other
        // role off this role's square.
        positions.Remove(_position);
        
        return _factory.externalPositionRole(this.other_role, positions.ToList(), _from, true);
    }

    /// <summary>
    /// Disguised placements of this role are not checked; the method always passes.
    /// </summary>
    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info,
        Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return true;
    }

    public override List<Roles> filterRoleForClues(List<Roles> _roles, Leads.ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced,
        Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        if (_self_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return _roles;
        }
        
        // Once this role is named as in play, the other role is taken out of the candidates.
        if (_self_type == Leads.ClueTypes.ROLE_IN_PLAY)
        {
            return _roles.remove(other_role);
        }
        
        // A not-in-play clue may not name the other role, since the requirement keeps it in play.
        if (_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return _roles.remove(other_role);
        }
        
        return _roles;
    }

    /// <summary>
    /// A not-in-play clue about this role never conflicts. Other clue types need the other role to
    /// be unforced or forced with the same clue type.
    /// </summary>
    public override bool canBeAddedAsRoleClue(Roles _role, Leads.ClueTypes _type, List<Roles> _unforced,
        Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        if (_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return true;
        }

        // Another role can't have already said they're not in play
        if (_forced.getOrCreate(Leads.ClueTypes.ROLE_NOT_IN_PLAY, () => new List<Roles>()).Contains(other_role))
        {
            return false;
        }
        
        if (_unforced.Contains(other_role))
        {
            return true;
        }

        return _forced.getOrCreate(_type, () => new List<Roles>()).Contains(other_role);
    }

    public Maybe<CaseCreation.ValidationError> checkPositioningError(CaseType _type, RoleData _self, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseSnapshot _snap, Vector2Int _board_size)
    {
        // Three outcomes: a requirement error if the other role is absent, no error if a
        // surrounding innocent is adjacent to it, otherwise the CASANOVA_SPECIAL error.
        var in_play_roles = _board.getRolesInPlay().Values.ToList();

        var other_in_play = in_play_roles.firstIfSome(_r => _r.role == this.other_role);
        
        if (!other_in_play.is_some)
        {
            return new RequirementEEB(other_role).createValidationError(_self.role).maybe();
        }

        if (_board.getSurroundingRolesFromGridPos(_self.getBoardPosition(), _board_size).Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT)
            .Any(_r => _r.getBoardPosition().isAdjacent(other_in_play.value.getBoardPosition())))
        {
            return new Maybe<CaseCreation.ValidationError>();
        }
        
        return new SpecialEEB(SpecialEEB.SpecialErrors.CASANOVA_SPECIAL).createValidationError(_self.role).maybe();
    }
}
