/*
 * Keeps a fixed list of roles off the suspect list when the owning role is added, and blocks clues
 * that would point at them. The static avoidSuspect does the list work and takes its avoided roles
 * as a parameter, so it is not tied to this instance. Disguises are never constrained by this
 * class: validateDisguise accepts every board.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using CaseCreation;

public class AvoidSuspectRoleGC : AdvancedGenerationConstraint, ISuspectListGenerationConstraint, IFilterRoleCluesGenerationConstraint
{
    Roles[] roles_to_avoid;

    public AvoidSuspectRoleGC(params Roles[] _to_avoid) : base()
    {
        roles_to_avoid = _to_avoid;
    }

    public bool lock_self_suspect => true;

    public bool tryAddSuspect(Roles _role, bool _forced, List<Roles> _from, List<Marker<Roles>> _current_list, List<Roles> _available_roles, SuspectListFactory _factory)
    {
        // Passes the factory's forced_suspected list along, so roles that are already forced as
        // suspects also block the add.
        return avoidSuspect(_forced, _from, _factory.forced_suspected, _current_list, _available_roles, roles_to_avoid);
    }

    /// <summary>
    /// Rejects when an avoided role is in _from or is already force-suspected. A forced add evicts
    /// avoided suspects unless one of them is locked: with current list [A unlocked, B] and A
    /// avoided, it removes A and succeeds, but a locked A makes it fail. An unforced add fails if
    /// any avoided role is already listed. Every rejection happens before any list is touched, so a
    /// refused call changes neither list.
    /// </summary>
    public static bool avoidSuspect(bool _forced, List<Roles> _from, List<Roles> _force_suspected, List<Marker<Roles>> _current_list, List<Roles> _available_roles, params Roles[] _to_avoid)
    {
        if (_to_avoid.Any(_r => _from.Contains(_r) || _force_suspected.Contains(_r))) return false;

        if(_forced)
        {
            if (_current_list.Any(_m => _m.locked && _to_avoid.Contains(_m.data))) return false;
            _current_list.removeAll(_m => _to_avoid.Contains(_m.data));
        }
        else
        {
            if (_to_avoid.Any(_r => _current_list.Any(_m => _m.data == _r))) return false;
        }

        _available_roles.removeRange(_to_avoid);
        return true;
    }

    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return true;
    }

    public List<Roles> filterRoleForClues(List<Roles> _roles, Leads.ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        //Doesn't apply for role not in play
        if (_self_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY) return _roles;

        // Unlike the in-play variants, a self that is in play does not exempt not-in-play clues
        // here. Only a not-in-play self passes the roles through unfiltered.
        return _roles.removeRange(roles_to_avoid);
    }

    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        return _lead_roles;
    }

    public bool canBeAddedAsRoleClue(Roles _role, Leads.ClueTypes _type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        if (_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY) return true;

        // A missing forced-clue list is read as empty. The clue is refused if any avoided role is
        // already a forced in-play or forced suspected clue.
        return !roles_to_avoid.Any(_r => _forced.getOrCreate(Leads.ClueTypes.ROLE_IN_PLAY, () => new List<Roles>()).Contains(_r) || _forced.getOrCreate(Leads.ClueTypes.ROLE_SUSPECTED, () => new List<Roles>()).Contains(_r));
    }

    public Maybe<ValidationError> checkSuspectListForError(CaseType _type, Roles _self, List<Roles> _suspect_list, CaseSnapshot _snap)
    {
        // Flags only the first avoided role found among the suspects and uses the suspect-specific
        // error text.
        var _role = _suspect_list.firstIfSome(_r => roles_to_avoid.Contains(_r));
        if (!_role.is_some) return new Maybe<ValidationError>();

        return new ValidationError(LevelEditorHelper.suspectAvoidRoleErrorLocalised(_role.value), _self).maybe();
    }
}
