/*
 * Extends the suspect-side requirement to the in-play list, reusing the inherited target
 * predicate, required count and error builder. Each constructor forwards its target description to
 * the base and only adds the disguise rule. When the owning role enters play, it counts the
 * targets already present and, if short, asks the in-play factory to add targets taken from the
 * suspect list. The editor check and disguise validation count targets in the in-play list or on
 * the board.
 */
using System.Collections.Generic;
using System.Linq;
using CaseCreation;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class InPlayRequireRoleGC : SuspectRequireRoleGC, IInPlayListGenerationConstraint
{
    protected DisguiseConstraintType disguise_constraint;

    public InPlayRequireRoleGC(Roles _role, 
                               DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING, 
                               bool _lock_self=true) : base(_role, _lock_self)
    {
        disguise_constraint = _disguise;
    }

    public InPlayRequireRoleGC(RoleClassifications _class, 
                               int _wanted = 1, 
                               bool _true_class = false, 
                               DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING, 
                               bool _lock_self=true) : base(_class, _wanted, _true_class, _lock_self)
    {
        disguise_constraint = _disguise;
    }

    public InPlayRequireRoleGC(List<RoleClassifications> _class, 
                               int _wanted = 1, 
                               bool _true_class = false, 
                               DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING, 
                               bool _lock_self = true) : base(_class, _wanted, _true_class, _lock_self)
    {
        disguise_constraint = _disguise;
    }

    public InPlayRequireRoleGC(RoleGenerationMarkers _marker, 
                               int _wanted = 1, 
                               DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING, 
                               bool _lock_self = true) : base(_marker, _wanted, _lock_self)
    {
        disguise_constraint = _disguise;
    }

    public InPlayRequireRoleGC(RoleClassifications _class, 
                               RoleGenerationMarkers _marker, 
                               int _wanted = 1, 
                               bool _true_class = false, 
                               DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING, 
                               bool _lock_self = true) : base(_class, _marker, _wanted, _true_class, _lock_self)
    {
        disguise_constraint = _disguise;
    }

    public InPlayRequireRoleGC(System.Func<Roles, bool> _condition, 
                               EditorErrorBuilder _error_builder, 
                               int _wanted = 1, 
                               DisguiseConstraintType _disguise = DisguiseConstraintType.IGNORE_WHEN_LYING, 
                               bool _lock_self = true) : base(_condition, _error_builder, _wanted, _lock_self)
    {
        disguise_constraint = _disguise;
    }

    public bool canReplaceRoleInPlay(RoleData _role, ChainMarker<Roles> _to_replace, Maybe<ChainMarker<Roles>> _self, InPlayListFactory _factory)
    {
        // A replacement is allowed only when the incoming role is itself a target.
        return is_target(_role.role);
    }

    // IINPLAYLISTGENERATIONCONSTRAINT
    public bool tryAddRoleInPlay(ChainMarker<Roles> _self, bool _forced, Maybe<ChainMarker<Roles>> _from, List<ChainMarker<Roles>> _current_list, List<Roles> _suspect_list, InPlayListFactory _factory)
    {
        // Targets already in the current list, plus those fromCount reports along the source
        // chain, count as guaranteed.
        int num_guaranteed = _current_list.Count(_m => is_target(_m.data));
        if (_from.is_some)
        {
            num_guaranteed += _from.value.fromCount(is_target, 0);
        }

        if (num_guaranteed >= roles_required)
        {
            return true;
        }
        
        List<Roles> possible_suspects = _suspect_list.Where(_r => _r != _self.data && is_target(_r)).ToList();
        // Fails early when even every suspect target could not meet the requirement. For example,
        // with 2 required, 0 guaranteed and one target among the suspects, 0 + 1 < 2 fails. Self
        // is excluded, so it cannot satisfy its own requirement.
        if (num_guaranteed + possible_suspects.Count < roles_required)
        {
            return false;
        }

        // An empty candidate list cannot reach this point, since it would already have failed the
        // check above. One candidate goes through the single-role add. Several go through the
        // any-of add with the remaining shortfall; for example, 3 required and 1 guaranteed asks
        // for 2.
        if (possible_suspects.Count == 1)
        {
            return _factory.externalTryAddRole(possible_suspects[0], _self, _suspect_list, _forced);
        }
        else
        {
            return _factory.externalTryAddAnyOfRoles(possible_suspects, _self, _suspect_list, _forced, roles_required - num_guaranteed);
        }
    }

    // DISGUISEVALIDATIONGENERATIONCONSTRAINT
    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return (!requireFurtherCheck(disguise_constraint, _bad_info) || 
                CaseHelper.getRolesInPlay(_board).Count(_kvp => is_target(_kvp.Value.role)) >= roles_required);
    }

    // IINPLAYLISTCHECKINGGENERATIONCONSTRAINT
    public Maybe<ValidationError> checkInPlayListForError(CaseType _type, Roles _self, List<Roles> _in_play_list, CaseSnapshot _snap)
    {
        // Self is excluded from the count, so a target role does not satisfy its own requirement.
        return (_in_play_list.Count(_r => _r != _self && is_target(_r)) >= roles_required)
               ? new Maybe<ValidationError>()
               : error_builder.createValidationError(_self).maybe();
    }

    /// <summary>
    /// True suspects that are not yet in the in-play list and match the target predicate.
    /// </summary>
    protected List<RoleData> getTargetableSuspects(CaseSnapshot _snap, List<Roles> _in_play_list)
    {
        return _snap.true_suspect_list.Where(_r => !_in_play_list.Contains(_r.role) && is_target(_r.role)).ToList();
    }
}
