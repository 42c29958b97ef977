/*
 * Requires at least roles_required roles that match a predicate to be among the suspects, other
 * than the owning role. Each constructor builds the predicate from a single role, a visual or true
 * classification, a generation marker, a classification and marker together, or a custom function,
 * and picks a matching error builder. tryAddSuspect fills missing matches through the factory.
 * addToLeadRoles pads lead roles at random. The clue methods stop clues from ruling out roles the
 * requirement still needs, and checkSuspectListForError verifies the finished list.
 */
using System.Collections.Generic;
using CaseCreation;
using Leads;
using System;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class SuspectRequireRoleGC : AdvancedGenerationConstraint, ISuspectListGenerationConstraint, IFilterRoleCluesGenerationConstraint
{

    #region Variables

    /// <summary>
    /// Predicate set by each constructor; every count and filter below runs through it.
    /// </summary>
    protected Func<Roles, bool> is_target;

    protected bool lock_self;
    /// <summary>
    /// Forwarded to the factory when suspects are added; only the classification-based constructors
    /// set it to true.
    /// </summary>
    protected bool allow_suspect_ratio_increase = false;
    
    /// <summary>
    /// Minimum number of matching roles. Counts never include the owning role in
    /// checkSuspectListForError or tryAddSuspect.
    /// </summary>
    protected int roles_required = 1; 
    protected EditorErrorBuilder error_builder;
    
    #endregion
    
    #region Constructors
    
    public SuspectRequireRoleGC(Roles _role, bool _lock_self = true)
    {
        this.is_target = _r => _r == _role;
        this.roles_required = 1;
        this.lock_self = _lock_self;
        this.error_builder = new RequirementEEB(_role);
    }

    public SuspectRequireRoleGC(RoleClassifications _class, int _wanted = 1, bool _true_class = false, bool _lock_self = true)
    {
        if (_true_class)
        {
            // True-class mode classifies by role type; the other mode builds an empty role and
            // reads its visual classification, which can differ.
            this.is_target = _r => CaseHelper.getClassificationFromRoleType(_r) == _class;
        }
        else
        {
            this.is_target = _r => CaseHelper.createEmptyRole(_r).getVisualClassification() == _class;
        }

        this.roles_required = _wanted;
        this.lock_self = _lock_self;
        this.allow_suspect_ratio_increase = true;
        this.error_builder = new RequirementEEB(_class);
    }
    
    public SuspectRequireRoleGC(List<RoleClassifications> _class, int _wanted = 1, bool _true_class = false, bool _lock_self = true)
    {
        if (_true_class)
        {
            this.is_target = _r => _class.Contains(CaseHelper.getClassificationFromRoleType(_r));
        }
        else
        {
            this.is_target = _r => _class.Contains(CaseHelper.createEmptyRole(_r).getVisualClassification());
        }

        this.roles_required = _wanted;
        this.lock_self = _lock_self;
        this.allow_suspect_ratio_increase = true;
        this.error_builder = new RequirementEEB(_class);
    }

    public SuspectRequireRoleGC(RoleGenerationMarkers _marker, int _wanted = 1, bool _lock_self = true)
    {
        this.is_target = _r => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(_marker);
        this.roles_required = _wanted;
        this.lock_self = _lock_self;
        this.error_builder = new RequirementEEB(_marker);
    }

    public SuspectRequireRoleGC(RoleClassifications _class, RoleGenerationMarkers _marker, int _wanted = 1, bool _true_class = false, bool _lock_self = true)
    {
        if (_true_class)
        {
            this.is_target = _r =>
            {
                var role = CaseHelper.createEmptyRole(_r);
                return CaseHelper.getClassificationFromRoleType(role.role) == _class && role.generation_constraint.isOfMarker(_marker);
            };
        }
        else
        {
            this.is_target = _r =>
            {
                var role = CaseHelper.createEmptyRole(_r);
                return role.getVisualClassification() == _class && role.generation_constraint.isOfMarker(_marker);
            };
        }

        this.roles_required = _wanted;
        this.lock_self = _lock_self;
        this.allow_suspect_ratio_increase = true;
        this.error_builder = new RequirementEEB(_marker);
    }
    
    public SuspectRequireRoleGC(Func<Roles, bool> _contidion, EditorErrorBuilder _error_builder, int _wanted = 1, bool _lock_self = true)
    {
        this.is_target = _contidion;
        this.roles_required = _wanted;
        this.lock_self = _lock_self;
        this.error_builder = _error_builder;
    }
    
    #endregion
    
    #region Instance methods

    #region Suspect List
    
    public bool tryAddSuspect(Roles _role, bool _forced, List<Roles> _from,
        List<Marker<Roles>> _current_list, List<Roles> _available_roles, SuspectListFactory _factory)
    {
        // Matches already in the list plus matches among the other roles in _from; e.g. one in the
        // list and one in _from give 2.
        int current = _current_list.Count(_m => is_target(_m.data)) + _from.Count(_r => _r != _role && is_target(_r));
        
        if (current >= roles_required)
        {
            return true;
        }
        
        var possible = _available_roles.Where(_r => _r != _role && is_target(_r)
            && !_current_list.Any(_m => _m.data == _r)).ToList();
        
        // Even taking every remaining candidate cannot reach the minimum, so adding fails at once.
        if (current + possible.Count < this.roles_required)
        {
            return false;
        }

        // Exactly one candidate here means exactly one match is missing, because current + 1 >=
        // roles_required > current.
        if (possible.Count == 1)
        {
            // _from is passed with _role appended so the owning role is treated as already added.
            return _factory.externalTryAddSuspect(possible[0], _from.copy().add(_role), _current_list, _available_roles,
                this.allow_suspect_ratio_increase, _forced, true);
        }
        
        // Asks for roles_required - current of the candidates; with a minimum of 3, current 1 and
        // four candidates, the factory picks 2.
        return _factory.externalTryAddAnySuspect(possible, _from.copy().add(_role), _current_list, _available_roles,
            this.allow_suspect_ratio_increase, _forced, true, this.roles_required - current);
    }


    /// <summary>
    /// Taken from the constructor; it defaults to true.
    /// </summary>
    public bool lock_self_suspect => this.lock_self;

    #endregion

    #region DO

    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info,
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return true;
    }

    #endregion
    
    #region Lead generation

    public virtual List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
    {
        // If the role is unknown, they can be anything
        if (_self_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return _roles;
        }
        
        // Suspect lists can't give info or more info than required when combining with other constraints, so ignore those
        if (_type.equalToAny(Leads.ClueTypes.ROLE_IN_PLAY, Leads.ClueTypes.ROLE_SUSPECTED))
        {
            return _roles;
        }

        // Matches already forced as suspected or in play count toward the requirement.
        int forced_count = countTargetRoles(_forced.getOrCreate(Leads.ClueTypes.ROLE_SUSPECTED, () => new List<Roles>())) 
                            + countTargetRoles(_forced.getOrCreate(Leads.ClueTypes.ROLE_IN_PLAY, () => new List<Roles>()));
        
        return this.filterRolesIfRequired(_roles, _unforced, forced_count);
    }

    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        // Tops up _lead_roles with random matching roles from _potential until the minimum is met.
        // It never picks more than are available and returns the same set.
        int count = _lead_roles.Count(_r => is_target(_r));

        if (count >= this.roles_required)
        {
            return _lead_roles;
        }
        
        // Roles already in the lead set are skipped, so nothing is picked twice.
        var possible = _potential.Where(_r => !_lead_roles.Contains(_r) && is_target(_r)).ToList();

        _lead_roles.addRange(possible.getRandomElementsFromList(_rng, Mathf.Min(possible.Count, roles_required - count)));
        return _lead_roles;
    }
    
    #endregion
    
    #region Utils

    protected int countTargetRoles(List<Roles> _roles)
    {
        return _roles.Count(_r => is_target(_r));
    }

    protected List<Roles> filterRolesIfRequired(List<Roles> _roles, List<Roles> _lead_roles, int _additional_from_forced)
    {
        // If more matches are forced than needed, none is indispensable, so every candidate stays
        // allowed.
        if (_additional_from_forced > roles_required)
        {
            return _roles;
        }
            
        var lead_roles = _lead_roles.Where(_r => is_target(_r)).ToList();

        // The same holds when the unforced lead roles hold more matches than required.
        if (lead_roles.Count > roles_required)
        {
            return _roles;
        }

        // At or below the minimum, every matching lead role is needed and is removed from the
        // candidates. With a minimum of 1 and one matching lead role, that role cannot be named.
        return _roles.removeRange(lead_roles);
    }

    #region AddClueValidation

    public virtual bool canBeAddedAsRoleClue(Roles _role, ClueTypes _type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
    {
        // Suspect lists clues can't be in play clues or positive clues when combined with other constraints
        if (_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return true;
        }

        // A matching _role needs one extra match elsewhere. With a minimum of 1 and _role
        // matching, two known matches are required, so 1 >= 2 fails.
        int equal = is_target(_role) ? 1 : 0;
        
        return countTargetRoles(_unforced) + countTargetRoles(_forced.getOrCreate(Leads.ClueTypes.ROLE_SUSPECTED, () => new List<Roles>())) 
                + countTargetRoles(_forced.getOrCreate(Leads.ClueTypes.ROLE_IN_PLAY, () => new List<Roles>())) >= (this.roles_required + equal);
    }

    #endregion
    
    #region SuspectValidation

    public Maybe<ValidationError> checkSuspectListForError(CaseType _type, Roles _self, List<Roles> _suspect_list, CaseSnapshot _snap)
    {
        // The owning role never counts toward its own requirement; with too few matches the
        // constructor's error builder reports the failure.
        if (_suspect_list.Count(_r => _r != _self && is_target(_r)) >= this.roles_required)
        {
            return new Maybe<ValidationError>();
        }
        
        return this.error_builder.createValidationError(_self).maybe();
    }

    #endregion
    
    #endregion
    
    #endregion

}
