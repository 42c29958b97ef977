/*
 * Requires a number of target roles among a role's lead roles and keeps clue selection from
 * leaving that requirement unmet. addToLeadRoles tops up the lead set with random picks from the
 * potential roles. The clue filters rely on hasEnough, which counts targets among the unforced
 * roles and the forced in-play and suspected clues. Disguise validation always passes.
 */
using System.Collections.Generic;
using System.Linq;
using CaseCreation;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using XNode;
using Leads;

public class LeadRequireGC : AdvancedGenerationConstraint, 
                             IFilterRoleCluesGenerationConstraint
{
    protected System.Func<Roles, bool> is_target;
    protected int roles_required = 1;

    public LeadRequireGC(Roles _role) 
    {
        this.is_target = _r => _r == _role;
        this.roles_required = 1;
    }

    public LeadRequireGC(RoleGenerationMarkers _marker, int _wanted = 1)
    {
        this.is_target = _r => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(_marker);
        this.roles_required = _wanted;
    }

    /// <summary>
    /// With _true_class the classification comes from the role type; otherwise it comes from the
    /// role's visual classification. Both forms also require the marker.
    /// </summary>
    public LeadRequireGC(RoleClassifications _class, RoleGenerationMarkers _marker, int _wanted = 1, bool _true_class = true)
    {
        if (_true_class)
        {
            this.is_target = _r => { RoleData data = CaseHelper.createEmptyRole(_r);
                                     return CaseHelper.getClassificationFromRoleType(data.role) == _class && data.generation_constraint.isOfMarker(_marker); };
        }
        else 
        {
            this.is_target = _r => { RoleData data = CaseHelper.createEmptyRole(_r);
                                     return data.getVisualClassification() == _class && data.generation_constraint.isOfMarker(_marker); };
        }
        this.roles_required = _wanted;
    }

    public LeadRequireGC(List<RoleClassifications> _class, RoleGenerationMarkers _marker, int _wanted = 1, bool _true_class = true)
    {
        if (_true_class)
        {
            this.is_target = _r => { RoleData data = CaseHelper.createEmptyRole(_r);
                                     return _class.Contains(CaseHelper.getClassificationFromRoleType(data.role)) && data.generation_constraint.isOfMarker(_marker); };
        }
        else
        {
            this.is_target = _r => { RoleData data = CaseHelper.createEmptyRole(_r);
                                     return _class.Contains(data.getVisualClassification()) && data.generation_constraint.isOfMarker(_marker); };
        }
        this.roles_required = _wanted;
    }

    public LeadRequireGC(System.Func<Roles, bool> _contidion, int _wanted = 1)
    {
        this.is_target = _contidion;
        this.roles_required = _wanted;
    }

    // IADDTOLEADGENERATIONCONSTRAINT
    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        // Adds at most the shortfall, drawn at random from targets not already in the set. With 3
        // required, 1 present and 5 candidates, 2 are added; with only 1 candidate, 1 is added and
        // the set stays short with no failure signal. The passed set is changed in place and
        // returned.
        int num_guaranteed = _lead_roles.Count(_r => is_target(_r));

        if (num_guaranteed >= roles_required)
        {
            return _lead_roles;
        }

        List<Roles> possibilities = _potential.Where(_r => !_lead_roles.Contains(_r) && is_target(_r)).ToList();
        _lead_roles.addRange(possibilities.getRandomElementsFromList(_rng, Mathf.Min(possibilities.Count, roles_required - num_guaranteed)));
        return _lead_roles;
    }

    // IFILTERROLECLUESGENERATIONCONSTRAINT
    public bool canBeAddedAsRoleClue(Roles _role, ClueTypes _type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
    {
        // Not-in-play clues are always allowed; any other type needs enough targets besides this
        // role.
        if (_type == ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return true;
        }
        return hasEnough(_role, _unforced, _forced);
    }
    public List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, Roles _self, ClueTypes _self_type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
    {
        // Removal mutates and returns the caller's list. It runs only for clue types other than
        // in-play and suspected, and only while targets are still short.
        if (_type.equalToAny(ClueTypes.ROLE_IN_PLAY, ClueTypes.ROLE_SUSPECTED) || hasEnough(_self, _unforced, _forced))
        {
            return _roles;
        }

        _roles.RemoveAll(_r => is_target(_r));

        return _roles;
    }

    private bool hasEnough(Roles _self, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
    {
        // Counts in stages and stops as soon as the requirement is met: unforced roles first, then
        // forced in-play clues, then forced suspected clues, skipping _self each time. With 2
        // required, 1 unforced target, none forced in play and 1 forced suspected, the total
        // reaches 2 and the method returns true.
        int num_guaranteed = _unforced.Count(_r => _r != _self && is_target(_r));

        if (num_guaranteed >= roles_required)
        {
            return true;
        }

        num_guaranteed += _forced.getOrCreate(ClueTypes.ROLE_IN_PLAY, () => new List<Roles>()).Count(_r => _r != _self && is_target(_r));

        if (num_guaranteed >= roles_required)
        {
            return true;
        }

        num_guaranteed += _forced.getOrCreate(ClueTypes.ROLE_SUSPECTED, () => new List<Roles>()).Count(_r => _r != _self && is_target(_r));

        return num_guaranteed >= roles_required;
    }

    // DISGUISEVALIDATIONGENERATIONCONSTRAINT
    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return true;
    }
}
