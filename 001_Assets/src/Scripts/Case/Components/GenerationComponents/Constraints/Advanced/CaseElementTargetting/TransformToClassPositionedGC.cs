/*
 * Swaps an in-play role of one classification for a MEDDLER taken from the suspect list. It then
 * limits where the owning role can be placed, based on where another role stands.
 * tryTransformation picks that MEDDLER and stores it in transformed. If transformed is set,
 * filterAvailablePositions and tryPositionOther measure against that role; if it is empty, they
 * measure against any role of the transform_to classification. checkPositioningError always checks
 * transform_to roles on the finished board. modifySuspectRatio asks the suspect list for one more
 * MEDDLER, and the clue members pass their input through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using CaseCreation;

public class TransformToClassPositionedGC : AdvancedGenerationConstraint, ITransformationGenerationConstraint, IFilterRoleCluesGenerationConstraint, IPositioningGenerationConstraint, ISuspectListRatioGenerationConstraint
{
    public RoleClassifications to_transform;
    public RoleClassifications transform_to;
    private Roles self;
    public GCPosition position;
    public CaseCreation.GenerationConstraintPriority position_priority { get => CaseCreation.GenerationConstraintPriority.HIGHEST; }
    /// <summary>
    /// Empty until tryTransformation succeeds, then holds the chosen MEDDLER; the value stays on
    /// this instance and steers every later positioning call.
    /// </summary>
    public Maybe<Roles> transformed = new Maybe<Roles>();

    public TransformToClassPositionedGC(Roles _self, RoleClassifications _to_trans, RoleClassifications _trans_to, GCPosition _position)
    {
        self = _self;
        to_transform = _to_trans;
        transform_to = _trans_to;
        position = _position;
    }

    public bool canBeAddedAsRoleClue(Roles _role, Leads.ClueTypes _type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        return true;
    }
    public List<Roles> filterRoleForClues(List<Roles> _roles, Leads.ClueTypes _type, Roles _self, Leads.ClueTypes _self_type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
    {
        return _roles;
    }
    public HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng)
    {
        return _lead_roles;
    }
    public bool tryTransformation(List<CaseCreation.ChainMarker<Roles>> _can_transform, List<CaseCreation.ChainMarker<Roles>> _in_play_roles, System.Random _rng, CaseCreation.InPlayListFactory _factory, out Maybe<(CaseCreation.ChainMarker<Roles>, Roles)> _to_transform)
    {
        // Candidates must be suspects other than self, MEDDLER both in real and visual
        // classification, and not already in play, so the replacement never duplicates an in-play
        // role.
        List<Roles> available = _factory.getSuspectList().Where(
            _r =>
                _r != self &&
                CaseHelper.getClassificationFromRoleType(_r) == RoleClassifications.MEDDLER &&
                _factory.getEmptyRole(_r).getVisualClassification() == RoleClassifications.MEDDLER &&
                _in_play_roles.Any(_ipr => _ipr.data == _r) == false)
            .ToList();
        if (available.Count == 0)
        {
            _to_transform = new Maybe<(CaseCreation.ChainMarker<Roles> to_change, Roles new_role)>();
            return false;
        }
        // The random pick comes before the marker search, so the parent check below is made for
        // this one role only; if no marker accepts it, the call fails instead of trying another
        // candidate.
        Roles rep = available.getRandomElementFromList(_rng);

        // A marker needs the to_transform classification; one with no from link qualifies
        // outright, otherwise the constraint of the role it came from must accept rep as its
        // replacement.
        Maybe<CaseCreation.ChainMarker<Roles>> can_replace = StaticHelper.firstIfSome(_can_transform,
            _m =>
                CaseHelper.getClassificationFromRoleType(_m.data) == to_transform &&
                (_m.from.is_some == false || _factory.getEmptyRole(_m.from.value.data).generation_constraint.canReplaceInPlayRole(_factory.getEmptyRole(rep), _m, new Maybe<CaseCreation.ChainMarker<Roles>>(), _factory)));
        if(can_replace.is_some == false)
        {
            _to_transform = new Maybe<(CaseCreation.ChainMarker<Roles> to_change, Roles new_role)>();
            return false;
        }
        // State is written only on success, so a failed attempt leaves an earlier choice
        // untouched.
        transformed = rep.maybe();
        _to_transform = (can_replace.value, rep).maybe();
        return true;
    }
    public Maybe<Roles> getRoleTransformed(Roles _self, CaseSnapshot _snap)
    {
        return new Maybe<Roles>();
    }

    public List<UnityEngine.Vector2Int> filterAvailablePositions(Roles _role, List<UnityEngine.Vector2Int> _positions, List<CaseCreation.BoardMarker<Roles>> _from, List<CaseCreation.BoardMarker<Roles>> _positioned_roles, List<CaseCreation.BoardMarker<LocationTypes>> _positioned_locations, CaseCreation.BoardPositioningFactory _factory)
    {
        if (transformed.is_some)
        {
            // Looks among the roles being positioned first, then among those already placed; if
            // the transformed role is in neither, no position is dropped.
            Maybe<CaseCreation.BoardMarker<Roles>> already_position = StaticHelper.firstIfSome(_from, _bm => _bm.data == transformed.value);
            if (already_position.is_some == false)
                already_position = StaticHelper.firstIfSome(_positioned_roles, _bm => _bm.data == transformed.value);

            if (already_position.is_some)
            {
                Func<UnityEngine.Vector2Int, UnityEngine.Vector2Int, UnityEngine.Vector2Int, bool> positioning_filter = isValidPosition(position);
                // Each candidate position goes in as the first argument and the reference role's
                // position as the second.
                return _positions.Where(_p => positioning_filter(_p, already_position.value.position, _factory.board_size)).ToList();
            }
            //if not in play, we don't drop
            return _positions;
        }

        // Without a transformation any transform_to role serves as reference; in _from the role
        // being placed is skipped so it is never its own reference.
        Maybe<CaseCreation.BoardMarker<Roles>> target_positioned = StaticHelper.firstIfSome(_from, _bm => _bm.data != _role && CaseHelper.getClassificationFromRoleType(_bm.data) == transform_to);
        if (target_positioned.is_some == false)
            target_positioned = StaticHelper.firstIfSome(_positioned_roles, _bm => CaseHelper.getClassificationFromRoleType(_bm.data) == transform_to);

        if(target_positioned.is_some)
        {
            Func<UnityEngine.Vector2Int, UnityEngine.Vector2Int, UnityEngine.Vector2Int, bool> positioning_filter = isValidPosition(position);
            return _positions.Where(_p => positioning_filter(_p, target_positioned.value.position, _factory.board_size)).ToList();
        }
        //if not in play, we don't drop
        return _positions;
    }

    public bool tryPositionOther(Roles _role, UnityEngine.Vector2Int _position, List<CaseCreation.BoardMarker<Roles>> _from, List<CaseCreation.BoardMarker<Roles>> _positioned_roles, List<CaseCreation.BoardMarker<LocationTypes>> _positioned_locations, List<Roles> _in_play, CaseCreation.BoardPositioningFactory _factory)
    {
        if (transformed.is_some)
        {
            Maybe<CaseCreation.BoardMarker<Roles>> already_position = StaticHelper.firstIfSome(_from, _bm => _bm.data == transformed.value);
            if (already_position.is_some == false)
                already_position = StaticHelper.firstIfSome(_positioned_roles, _bm => _bm.data == transformed.value);

            if(already_position.is_some)
            {
                Func<UnityEngine.Vector2Int, UnityEngine.Vector2Int, UnityEngine.Vector2Int, bool> positioning_filter = isValidPosition(position);
                // Here the placed role's position is the first argument and _position the second,
                // the reverse of filterAvailablePositions.
                return positioning_filter(already_position.value.position, _position, _factory.board_size);
            }
            // The transformed role is not on the board yet, so the factory is asked to place it on
            // the positions getPositionFunc derives from _position, and that call's result is
            // returned.
            return _factory.externalPositionRole(transformed.value, getPositionFunc(position)(_position, _factory.board_size), _from, true);
        }
        Func<UnityEngine.Vector2Int, UnityEngine.Vector2Int, UnityEngine.Vector2Int, bool> valid_position = isValidPosition(position);

        // Succeeds as soon as one transform_to role other than _role already stands in a valid
        // relation to _position.
        if(_from.Any(_bm => _bm.data != _role && CaseHelper.getClassificationFromRoleType(_bm.data) == transform_to && valid_position(_bm.position, _position, _factory.board_size)))
            return true;
        if(_positioned_roles.Any(_bm => CaseHelper.getClassificationFromRoleType(_bm.data) == transform_to && valid_position(_bm.position, _position, _factory.board_size)))
            return true;

        // Otherwise an in-play role of that classification may be moved into place; with none in
        // play the requirement cannot be met.
        List<Roles> can_be_shifted = _in_play.Where(_r => CaseHelper.getClassificationFromRoleType(_r) == transform_to).ToList();
        if (can_be_shifted.Count == 0)
            return false;
        else
            return _factory.externalPositionAnyRole(can_be_shifted, getPositionFunc(position)(_position, _factory.board_size), _from);
    }

    public Maybe<CaseCreation.ValidationError> checkTransformationError(CaseType _type, Roles _self, List<Roles> _in_play, CaseSnapshot _snap)
    {
        return new Maybe<CaseCreation.ValidationError>();
    }
    public Maybe<CaseCreation.ValidationError> checkPositioningError(CaseType _type, RoleData _self, Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseSnapshot _snap, UnityEngine.Vector2Int _board_size)
    {
        Func<UnityEngine.Vector2Int, UnityEngine.Vector2Int, UnityEngine.Vector2Int, bool> valid_position = isValidPosition(position);

        // No error if at least one transform_to role on the board stands in the required relation
        // to self.
        if (CaseHelper.getRolesInPlayOfClass(_board, transform_to).Any(_r => valid_position(_r.getBoardPosition(), _self.getBoardPosition(), _board_size)))
            return new Maybe<CaseCreation.ValidationError>();

        return new RequirementPositionedEEB(transform_to, position).createValidationError(_self.role).maybe();
    }

    public Dictionary<RoleClassifications, int> modifySuspectRatio(Dictionary<RoleClassifications, int> _current, Dictionary<RoleClassifications, int> _ratio, CaseCreation.SuspectListFactory _factory)
    {
        // Mutates and returns the passed dictionary, raising the MEDDLER count by one so the
        // suspect list holds an extra MEDDLER for tryTransformation to draw from.
        _current.increaseOrCreate(RoleClassifications.MEDDLER, 1);
        return _current;
    }

    public override bool validateDisguise(RoleData _role, UnityEngine.Vector2Int _board_size, bool _bad_info, Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        // The disguise holds only when the role is not giving bad info.
        return _bad_info == false;
    }
}
