/*
 * Keeps a fixed list of roles out of play alongside the owning role, at every generation stage:
 * building the in-play list, replacing in-play roles, editor validation, choosing role clues, and
 * checking a finished board's disguises. The disguise setting decides when the board check may be
 * skipped, either always or only when the info is bad.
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

public class AvoidInPlayRoleGC : AdvancedGenerationConstraint, IInPlayListGenerationConstraint, IFilterRoleCluesGenerationConstraint
{
    Roles[] roles_to_avoid;
    DisguiseConstraintType disguise;

    public AvoidInPlayRoleGC(DisguiseConstraintType _disguise, params Roles[] _to_avoid) : base()
    {
        disguise = _disguise;
        roles_to_avoid = _to_avoid;
    }

    public bool tryAddRoleInPlay(ChainMarker<Roles> _self, bool _forced, Maybe<ChainMarker<Roles>> _from, List<ChainMarker<Roles>> _current_list, List<Roles> _suspect_list, InPlayListFactory _factory)
    {
        // The add is refused when the source chain reports any avoided role through existsFrom. It
        // is also refused when the current list already holds one.
        if (_from.is_some && _from.value.existsFrom(_r => roles_to_avoid.Contains(_r))) return false;

        if (_current_list.Any(_r => roles_to_avoid.Contains(_r.data))) return false;

        // Vetoes are registered only after both refusals are ruled out, so a refused add leaves
        // the factory untouched. On success every avoided role is vetoed, not only those currently
        // listed.
        _factory.externalAddVetoe(roles_to_avoid.ToList());
        return true;
    }

    public bool canReplaceRoleInPlay(RoleData _role, ChainMarker<Roles> _to_replace, Maybe<ChainMarker<Roles>> _self, InPlayListFactory _factory)
    {
        return !roles_to_avoid.Contains(_role.role);
    }

    public Maybe<ValidationError> checkInPlayListForError(CaseType _type, Roles _self, List<Roles> _in_play_list, CaseSnapshot _snap)
    {
        // Only the first offending role is reported, and the error is attributed to _self. A list
        // with no avoided role gives an empty Maybe.
        var _role = _in_play_list.firstIfSome(_r => roles_to_avoid.Contains(_r));
        if (!_role.is_some) return new Maybe<ValidationError>();

        return new ValidationError(LevelEditorHelper.inPlayAvoidRoleErrorLocalised(_role.value), _self).maybe();
    }

    public List<Roles> filterRoleForClues(List<Roles> _roles, Leads.ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        //Doesn't apply for role not in play
        if (_self_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY || (_self_type == Leads.ClueTypes.ROLE_IN_PLAY && _type == Leads.ClueTypes.ROLE_NOT_IN_PLAY))
            return _roles;

        // Reached for every other pairing, for example self ROLE_SUSPECTED with any requested
        // type, or self ROLE_IN_PLAY asking for ROLE_IN_PLAY. In those cases avoided roles are
        // dropped from the candidates.
        return _roles.removeRange(roles_to_avoid);
    }

    public bool canBeAddedAsRoleClue(Roles _role, Leads.ClueTypes _type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        if (_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY) return true;

        // A missing forced-clue list is read as empty. The clue is refused when any avoided role
        // already appears among the forced in-play or forced suspected clues, whatever _role
        // itself is.
        return !roles_to_avoid.Any(_r => _forced.getOrCreate(Leads.ClueTypes.ROLE_IN_PLAY, () => new List<Roles>()).Contains(_r) || _forced.getOrCreate(Leads.ClueTypes.ROLE_SUSPECTED, () => new List<Roles>()).Contains(_r));
    }

    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        return _lead_roles;
    }

    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        if (disguise == DisguiseConstraintType.ALWAYS_IGNORE) return true;
        if (disguise == DisguiseConstraintType.IGNORE_WHEN_LYING && _bad_info) return true;

        // With the check required, the disguise fails as soon as any in-play role on the board is
        // one of the avoided roles.
        return !_board.getRolesInPlay().Any(_i => roles_to_avoid.Contains(_i.Value.role));
    }
}
