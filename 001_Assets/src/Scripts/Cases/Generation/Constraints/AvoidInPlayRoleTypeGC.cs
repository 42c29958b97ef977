/*
 * Gives the same enforcement as the role-list variant, but the avoided set is a
 * RoleGenerationMarkers value. A role counts as avoided when an empty instance of it reports
 * isOfMarker(to_avoid) on its generation constraint. Each check therefore builds an empty role per
 * candidate before testing the marker. During list building it does this through the factory, and
 * elsewhere through CaseHelper.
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

public class AvoidInPlayRoleTypeGC : AdvancedGenerationConstraint, IInPlayListGenerationConstraint, IFilterRoleCluesGenerationConstraint
{
    RoleGenerationMarkers to_avoid;
    DisguiseConstraintType disguise;

    public AvoidInPlayRoleTypeGC(RoleGenerationMarkers _to_avoid, DisguiseConstraintType _disguise) : base()
    {
        disguise = _disguise;
        to_avoid = _to_avoid;
    }
    public bool tryAddRoleInPlay(ChainMarker<Roles> _self, bool _forced, Maybe<ChainMarker<Roles>> _from, List<ChainMarker<Roles>> _current_list, List<Roles> _suspect_list, InPlayListFactory _factory)
    {
        // A marked role anywhere in the source chain, or in the current list, rejects the add
        // before any veto is registered.
        if (_from.is_some && _from.value.existsFrom(_r => _factory.getEmptyRole(_r).generation_constraint.isOfMarker(to_avoid))) return false;

        if (_current_list.Any(_r => _factory.getEmptyRole(_r.data).generation_constraint.isOfMarker(to_avoid))) return false;

        // On success only the suspects carrying the marker are vetoed. Marked roles absent from
        // _suspect_list are not vetoed here.
        _factory.externalAddVetoe(_suspect_list.Where(_r => _factory.getEmptyRole(_r).generation_constraint.isOfMarker(to_avoid)).ToList());
        return true;
    }

    public bool canReplaceRoleInPlay(RoleData _role, ChainMarker<Roles> _to_replace, Maybe<ChainMarker<Roles>> _self, InPlayListFactory _factory)
    {
        // Tests the replacement's own constraint directly, so no empty role is built for this
        // check.
        return !_role.generation_constraint.isOfMarker(to_avoid);
    }

    public Maybe<ValidationError> checkInPlayListForError(CaseType _type, Roles _self, List<Roles> _in_play_list, CaseSnapshot _snap)
    {
        // Reports only the first marked role in the list. A list with none gives an empty Maybe.
        var _role = _in_play_list.firstIfSome(_r => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(to_avoid)); 
        if (!_role.is_some) return new Maybe<ValidationError>();

        return new ValidationError(LevelEditorHelper.inPlayAvoidRoleErrorLocalised(_role.value), _self).maybe();
    }

    public List<Roles> filterRoleForClues(List<Roles> _roles, Leads.ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        //Doesn't apply for role not in play
        if (_self_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY || (_self_type == Leads.ClueTypes.ROLE_IN_PLAY && _type == Leads.ClueTypes.ROLE_NOT_IN_PLAY))
            return _roles;
        
        // Outside the exemptions above, marked roles are filtered out by building an empty role
        // for each candidate and testing its marker.
        return _roles.Where(_r => !CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(to_avoid)).ToList();
    }

    public bool canBeAddedAsRoleClue(Roles _role, Leads.ClueTypes _type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        if (_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY) return true;

        // The nested checks amount to refusing when either the forced in-play list or the forced
        // suspected list holds a marked role. The suspected list is consulted only when the
        // in-play list is clear.
        if(!_forced.getOrCreate(Leads.ClueTypes.ROLE_IN_PLAY, () => new List<Roles>()).Any(_r => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(to_avoid)))
        { 
            return !_forced.getOrCreate(Leads.ClueTypes.ROLE_SUSPECTED, () => new List<Roles>()).Any(_r => CaseHelper.createEmptyRole(_r).generation_constraint.isOfMarker(to_avoid));
        }

        return false;
    }

    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        return _lead_roles;
    }

    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        if (disguise == DisguiseConstraintType.ALWAYS_IGNORE) return true;
        if (disguise == DisguiseConstraintType.IGNORE_WHEN_LYING && _bad_info) return true;

        // With the check required, any marked role in play on the board fails the disguise.
        return !_board.getRolesInPlay().Any(_i => _i.Value.generation_constraint.isOfMarker(to_avoid));
    }
}
