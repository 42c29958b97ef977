/*
 * Ties a role to a location: putting the role in play asks the in-play factory to add that
 * location, and the role is then locked. Disguise validation and the editor's in-play check both
 * look for the location among the board's locations in play. The forced-location query reports it
 * only for a role forced in play.
 */
using System.Collections.Generic;
using CaseCreation;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class InPlayLocationGC : AdvancedGenerationConstraint, IInPlayListGenerationConstraint, IAddLocationGenerationConstraint
{
    protected LocationTypes location_to_add;
    protected DisguiseConstraintType disguise_constraint;
    protected EditorErrorBuilder error_builder;

    public InPlayLocationGC(LocationTypes _loc, DisguiseConstraintType _disguise_constraint)
    {
        location_to_add = _loc;
        disguise_constraint = _disguise_constraint;
        error_builder = new RequirementEEB(_loc);
    }

    // IINPLAYLISTGENERATIONCONSTRAINT
    public virtual bool canReplaceRoleInPlay(RoleData _role, ChainMarker<Roles> _to_replace, Maybe<ChainMarker<Roles>> _self, InPlayListFactory _factory)
    {
        return true;
    }
    public virtual bool tryAddRoleInPlay(ChainMarker<Roles> _self, bool _forced, Maybe<ChainMarker<Roles>> _from, List<ChainMarker<Roles>> _current_list, List<Roles> _suspect_list, InPlayListFactory _factory)
    {
        // The role is locked only after the factory accepts the location; a refusal leaves it
        // unlocked and fails the add.
        if (_factory.externalAddLocation(location_to_add, _self))
        {
            _self.locked = true;
            return true;
        }
        return false;
    }

    // DISGUISEVALIDATIONGENERATIONCONSTRAINT
    public override bool validateDisguise(RoleData _role, Vector2Int _board_size, bool _bad_info, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects)
    {
        return (!requireFurtherCheck(disguise_constraint, _bad_info) || CaseHelper.getLocationsInPlay(_board).ContainsKey(location_to_add));
    }

    // IINPLAYLISTCHECKINGGENERATIONCONSTRAINT
    public Maybe<ValidationError> checkInPlayListForError(CaseType _type, Roles _self, List<Roles> _in_play_list, CaseSnapshot _snap)
    {
        // The error builder made in the constructor supplies the message when the location is
        // absent from the snapshot board.
        return (CaseHelper.getLocationsInPlay(_snap.board).ContainsKey(location_to_add))
               ? new Maybe<ValidationError>()
               : error_builder.createValidationError(_self).maybe();
    }

    // FORCEDLOCATIONGENERATIONCONSTRAINT
    public Maybe<LocationTypes> getForcedLocation(bool _is_force_suspected, bool _is_force_in_play)
    {
        // Forced suspicion alone yields no location.
        return (_is_force_in_play) ? location_to_add.maybe() : new Maybe<LocationTypes>();
    }
}
