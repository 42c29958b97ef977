/*
 * Bundles a set of marker flags with a list of advanced constraint objects that decide how a role
 * may be generated. The disguise, in-play replacement and role-clue checks each pass only when
 * every relevant constraint accepts, so an empty list accepts everything. getConstraintOfInterface
 * picks out the constraints that implement a given interface, and the interface-based checks run
 * only on those. Role-clue filtering first drops the role itself from the candidates, then passes
 * the list through each filtering constraint in turn.
 */
using CaseCreation;
using GaldeRex.Extensions.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;

public class RoleGenerationConstraints
{
    /// <summary>
    /// Both collections start empty, so an instance built without arguments can be queried and
    /// given markers straight away.
    /// </summary>
    public HashSet<RoleGenerationMarkers> role_gen_markers = new HashSet<RoleGenerationMarkers>();
    public List<AdvancedGenerationConstraint> advanced_constraints = new List<AdvancedGenerationConstraint>();

    public RoleGenerationConstraints() { }

    public RoleGenerationConstraints(AdvancedGenerationConstraint _constraint)
    {
        advanced_constraints = _constraint.makeListFromItem();
    }

    /// <summary>
    /// The chained constructor sets the constraint list first, and this body then replaces the
    /// marker set.
    /// </summary>
    public RoleGenerationConstraints(RoleGenerationMarkers _marker, AdvancedGenerationConstraint _constraint) : this(_constraint)
    {
        role_gen_markers = new HashSet<RoleGenerationMarkers>()
        {
            _marker
        };
    }

    public RoleGenerationConstraints(List<AdvancedGenerationConstraint> _constraints)
    {
        // Keeps the caller's list itself rather than a copy, so changes made through either
        // reference are shared.
        advanced_constraints = _constraints;
    }

    public RoleGenerationConstraints(RoleGenerationMarkers _marker, List<AdvancedGenerationConstraint> _constraints) : this(_constraints)
    {
        role_gen_markers = new HashSet<RoleGenerationMarkers>()
        {
            _marker
        };
    }

    public RoleGenerationConstraints(params RoleGenerationMarkers[] _markers)
    {
        role_gen_markers = _markers.toHashSet();
    }

    public RoleGenerationConstraints(HashSet<RoleGenerationMarkers> _markers)
    {
        // Keeps the caller's set by reference, so addMarker also changes the caller's set.
        role_gen_markers = _markers;
    }

    public RoleGenerationConstraints addMarker(RoleGenerationMarkers _marker)
    {
        role_gen_markers.Add(_marker);
        // Returns the same instance so that several addMarker calls can be chained.
        return this;
    }

    public bool isOfMarker(RoleGenerationMarkers _marker)
    {
        return role_gen_markers.Contains(_marker);
    }

    public bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return advanced_constraints.All(_c => _c.validateDisguise(_role, _board_size, _bad_info, _board, _suspects));
    }

    public bool canReplaceInPlayRole(RoleData _role, ChainMarker<Roles> _to_replace, Maybe<ChainMarker<Roles>> _self, InPlayListFactory _factory)
    {
        return getConstraintOfInterface<IInPlayListGenerationConstraint>().All(_ac => _ac.canReplaceRoleInPlay(_role, _to_replace, _self, _factory));
    }

    public List<T> getConstraintOfInterface<T>()
    {
        // The cast goes through object because the unconstrained T cannot be cast to directly.
        return advanced_constraints.whereSelect(_c => _c is T, _c => (T)(object)_c);
    }

    public List<Roles> filterRoleCluePossibilities(List<Roles> _roles, Leads.ClueTypes _type, Leads.RoleClue _self, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        return filterRoleCluePossibilities(_roles, _type, _self.role_in_focus, _self.clue_type, _unforced, _forced);
    }

    public List<Roles> filterRoleCluePossibilities(List<Roles> _roles, Leads.ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        // This changes the caller's list and removes only the first match: [A, B, A] with self A
        // becomes [B, A].
        _roles.Remove(_self);

        // Each filter receives the previous filter's output; with no filters, the list minus self
        // is returned.
        return getConstraintOfInterface<IFilterRoleCluesGenerationConstraint>().Aggregate(_roles, (_a, _c) => _c.filterRoleForClues(_a, _type, _self, _self_type, _unforced, _forced));
    }

    public bool canBeAddedAsRoleClue(Roles _role, Leads.ClueTypes _type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        // The marker is tested on this instance and not on _role. A self-confirming role is
        // refused for any clue type except ROLE_NOT_IN_PLAY once a self-confirming role is already
        // forced as in play or suspected.
        if (_type != Leads.ClueTypes.ROLE_NOT_IN_PLAY && isOfMarker(RoleGenerationMarkers.SELF_CONFIRM) &&
            (_forced.getOrCreate(Leads.ClueTypes.ROLE_IN_PLAY, () => new List<Roles>()).Any(_r => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(RoleGenerationMarkers.SELF_CONFIRM)) ||
            _forced.getOrCreate(Leads.ClueTypes.ROLE_SUSPECTED, () => new List<Roles>()).Any(_r => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(RoleGenerationMarkers.SELF_CONFIRM))))
        {
            return false;
        }

        // Otherwise every clue-filtering constraint must accept the role.
        return getConstraintOfInterface<CaseCreation.IFilterRoleCluesGenerationConstraint>().All(_gc => _gc.canBeAddedAsRoleClue(_role, _type, _unforced, _forced));
    }
}
