/*
 * Keeps roles matched by the avoid predicate out of the suspect list when the owning role is
 * suspected, and limits role clues that would place such roles in play or among suspects.
 * Suspect-list building, clue filtering and the editor check all use the same predicate, while
 * lead roles and disguises are left unaffected.
 */
using System.Collections.Generic;
using System.Linq;
using CaseCreation;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using XNode;
using Leads;

public class AvoidSuspectTypeGC : AdvancedGenerationConstraint, ISuspectListGenerationConstraint, IFilterRoleCluesGenerationConstraint
{
    protected System.Func<Roles, bool> avoid;

    public AvoidSuspectTypeGC(RoleGenerationMarkers _marker)
    {
        // Each query builds an empty role only to test its generation marker.
        this.avoid = (_r) => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(_marker);
    }

    public AvoidSuspectTypeGC(System.Func<Roles, bool> _avoid)
    {
        this.avoid = _avoid;
    }

    // ISUSPECTLISTGENERATIONCONSTRAINT
    public bool lock_self_suspect { get { return true; } }
    /// <summary>
    /// An avoided role among the source roles or the factory's forced suspects vetoes the add
    /// outright. A forced add evicts unlocked avoided entries from the current list but fails on a
    /// locked one, while an unforced add fails on any avoided entry. On success the avoided roles
    /// are also removed from the available pool, so later picks cannot draw them.
    /// </summary>
    public bool tryAddSuspect(Roles _role, bool _forced, List<Roles> _from, List<Marker<Roles>> _current_list, List<Roles> _available_roles, SuspectListFactory _factory)
    {
        if (_from.Any(_r => avoid(_r)) || _factory.forced_suspected.Any(_r => avoid(_r)))
        {
            return false;
        }

        if (_forced)
        {
            if (_current_list.Any(_m => _m.locked && avoid(_m.data)))
            {
                return false;
            }
            else 
            {
                _current_list.removeAll(_m => avoid(_m.data));
            }
        }
        else if (_current_list.Any(_r => avoid(_r.data)))
        {
            return false;
        }

        _available_roles.removeAll(_r => avoid(_r));
        return true;
    }

    // IFILTERROLECLUESGENERATIONCONSTRAINT
    public bool canBeAddedAsRoleClue(Roles _role, ClueTypes _type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
    {
        if (_type == ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return true;
        }
        // Fails when any forced in-play or forced suspected role is avoided; not-in-play clues are
        // never blocked.
        if (!_forced.getOrCreate(ClueTypes.ROLE_IN_PLAY, () => { return new List<Roles>(); }).Any(_r => avoid(_r)))
        {
            return !_forced.getOrCreate(ClueTypes.ROLE_SUSPECTED, () => { return new List<Roles>(); }).Any(_r => avoid(_r));
        }
        return false;
    }
    public List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, Roles _self, ClueTypes _self_type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
    {
        // Not-in-play clues on either side skip filtering; otherwise a new list is returned and
        // the caller's list is left unchanged.
        if (_self_type == ClueTypes.ROLE_NOT_IN_PLAY || _type == ClueTypes.ROLE_NOT_IN_PLAY)
        {
            return _roles;
        }
        return _roles.Where(_r => !avoid(_r)).ToList();
    }

    // IADDTOLEADGENERATIONCONSTRAINT
    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        return _lead_roles;
    }

    // DISGUISEVALIDATIONGENERATIONCONSTRAINT
    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return true;
    }

    // ISUSPECTLISTCHECKINGGENERATIONCONSTRAINT
    public Maybe<ValidationError> checkSuspectListForError(CaseType _type, Roles _self, List<Roles> _suspect_list, CaseSnapshot _snap)
    {
        // Self is skipped, so a role matching its own predicate does not flag itself; only the
        // first avoided suspect is reported.
        Maybe<Roles> avoided = StaticHelper.firstIfSome<Roles>(_suspect_list, _r => _r != _self && avoid(_r));
        if (!avoided.is_some)
        {
            return new Maybe<ValidationError>();
        }
        return new ValidationError(LevelEditorHelper.suspectAvoidRoleErrorLocalised(avoided.value), _self).maybe();
    }
}
