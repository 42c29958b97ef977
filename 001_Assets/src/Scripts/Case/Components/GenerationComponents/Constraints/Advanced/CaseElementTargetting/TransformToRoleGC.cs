/*
 * Replaces an in-play role of a given classification with one fixed role, to_add.
 * tryTransformation takes the first eligible marker and never uses the random source.
 * checkTransformationError reports an error when to_add is missing from the in-play list, and
 * getRoleTransformed always returns to_add. The suspect and clue members filter to_add out of clue
 * candidates for most clue types and hand its suspect placement to AvoidSuspectRoleGC.
 * getModification gives the editor a ratio change that moves one count from to_add's
 * classification to the transformed one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GaldeRex;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using CaseCreation;
using GaldeRex.Extensions.Collections;

public class TransformToRoleGC : AdvancedGenerationConstraint, ITransformationGenerationConstraint, IFilterRoleCluesGenerationConstraint, ISuspectListGenerationConstraint, IModifyEditorRatio
{
    protected Func<Roles, bool> is_target_for_transformation;
    protected Func<Dictionary<RoleClassifications, int>> class_modification; //value should included amount 'self' will have

    protected Roles to_add;

    public TransformToRoleGC(RoleClassifications _to_transfrom, Roles _transform_to)
    {
        // Captures the classification, so the predicate matches any role of that class.
        Func<Roles, bool> filter = _r => CaseHelper.getClassificationFromRoleType(_r) == _to_transfrom;
        Func<Dictionary<RoleClassifications, int>> class_mod = getEditorModification(_to_transfrom, _transform_to);
        Roles add = _transform_to;

        is_target_for_transformation = filter;
        class_modification = class_mod;
        to_add = add;
    }

    private Func<Dictionary<RoleClassifications, int>> getEditorModification(RoleClassifications _trans, Roles _to)
    {
        return () =>
        {
            Dictionary<RoleClassifications, int> result = new Dictionary<RoleClassifications, int>();
            // Both keys go in through Add, so the two classifications must differ; if they are
            // equal, the second Add throws. Example: _trans X and a _to of class Y yield {X: +1,
            // Y: -1}.
            result.Add(_trans, 1);
            result.Add(CaseHelper.getClassificationFromRoleType(_to), -1);

            return result;
        };
    }

    public bool lock_self_suspect { get => true; }
    public bool tryAddSuspect(Roles _role, bool _forced, List<Roles> _from, List<Marker<Roles>> _current_list, List<Roles> _available_roles, SuspectListFactory _factory)
    {
        // A role that is forced not to be suspected is refused here, before the shared avoid logic
        // runs.
        if (_factory.forced_not_suspected.Contains(to_add))
            return false;

        return AvoidSuspectRoleGC.avoidSuspect(_forced, _from, _factory.forced_suspected, _current_list, _available_roles, to_add);
    }

    public bool tryTransformation(List<ChainMarker<Roles>> _can_transform, List<ChainMarker<Roles>> _in_play_roles, System.Random _rng, InPlayListFactory _factory, out Maybe<(ChainMarker<Roles>, Roles)> _to_transform)
    {
        // Takes the first marker that matches the class filter; when the marker has a from link,
        // that parent role's constraint must accept to_add as the replacement.
        Maybe<ChainMarker<Roles>> can_replace = StaticHelper.firstIfSome(_can_transform,
            _m =>
                is_target_for_transformation(_m.data) &&
                (_m.from.is_some == false || _factory.getEmptyRole(_m.from.value.data).generation_constraint.canReplaceInPlayRole(_factory.getEmptyRole(to_add), _m, new Maybe<ChainMarker<Roles>>(), _factory)));
        if (can_replace.is_some == false)
        {
            _to_transform = new Maybe<(ChainMarker<Roles> to_change, Roles new_role)>();
            return false;
        }

        _to_transform = (can_replace.value, to_add).maybe();
        return true;
    }

    /// <summary>
    /// Is always valid as it relies on another element
    /// </summary>
    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return true;
    }

    public List<Roles> filterRoleForClues(List<Roles> _roles, Leads.ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        // When this role's own clue is ROLE_NOT_IN_PLAY, to_add stays a candidate; for every other
        // clue type it is removed.
        if (_self_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
            return _roles;
        return _roles.remove(to_add);
    }

    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        return _lead_roles;
    }

    public bool canBeAddedAsRoleClue(Roles _role, Leads.ClueTypes _type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        // Otherwise a clue is allowed only while to_add is still among the unforced roles.
        if (_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
            return true;
        return _unforced.Contains(to_add);
    }

    public Maybe<Roles> getRoleTransformed(Roles _self, CaseSnapshot _snap)
    {
        return to_add.maybe();
    }

    public Maybe<ValidationError> checkSuspectListForError(CaseType _type, Roles _self, List<Roles> _suspect_list, CaseSnapshot _snap)
    {
        return new Maybe<ValidationError>();
    }
    public Maybe<ValidationError> checkTransformationError(CaseType _type, Roles _self, List<Roles> _in_play, CaseSnapshot _snap)
    {
        // The transformation counts as done only if to_add actually ended up in play.
        if (_in_play.Contains(to_add))
            return new Maybe<ValidationError>();
        return new RequirementEEB(to_add).createValidationError(_self).maybe();
    }

    public Dictionary<RoleClassifications, int> getModification()
    {
        // Runs the stored factory, so each call builds a new dictionary.
        return class_modification();
    }
}
