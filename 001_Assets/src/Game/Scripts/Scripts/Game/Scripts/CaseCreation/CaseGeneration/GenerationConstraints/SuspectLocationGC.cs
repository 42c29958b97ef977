/*
 * Binds a role to a required location. Adding the role to the suspect list asks the suspect
 * factory to add the location. Validation fails when the location is not among the board's
 * locations in play.
 */
using System.Collections.Generic;

using CaseCreation;
using GaldeRex.Maybe;
using Leads;
using UnityEngine;

public class SuspectLocationGC : AdvancedGenerationConstraint, ISuspectListGenerationConstraint, IAddLocationGenerationConstraint
{

    public LocationTypes location_to_add { get; private set; }

    public SuspectLocationGC(LocationTypes _loc)
    {
        this.location_to_add = _loc;
    }

    /// <summary>
    /// The role that owns this constraint is always locked in the suspect list.
    /// </summary>
    public bool lock_self_suspect => true;

    public bool tryAddSuspect(Roles _role, bool _forced, List<Roles> _from,
        List<Marker<Roles>> _current_list, List<Roles> _available_roles, SuspectListFactory _factory)
    {
        // The role lists are not consulted; success depends only on the factory adding the
        // location.
        return _factory.externalAddLocation(this.location_to_add, true);
    }

    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info,
        Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        // Disguised placements are not checked; the method always passes.
        return true;
    }
    
    public Maybe<ValidationError> checkSuspectListForError(CaseType _type, Roles _self, List<Roles> _suspect_list, CaseSnapshot _snap)
    {
        if (_snap.board.getLocationsInPlay().ContainsKey(this.location_to_add))
        {
            return new Maybe<ValidationError>();
        }
        
        return new RequirementEEB(this.location_to_add).createValidationError(_self).maybe();
    }

    public Maybe<LocationTypes> getForcedLocation(bool _is_force_suspected, bool _is_force_in_play)
    {
        // The location is forced only when the role is forced as suspected or in play; otherwise
        // it returns an empty Maybe.
        if (!_is_force_suspected && !_is_force_in_play)
        {
            return new Maybe<LocationTypes>();
        }

        return this.location_to_add.maybe();
    }
}
