/*
 * Hooks into in-play list building: it may add a role to the chain list, allow one in-play role to
 * replace another, and report a validation error, if any, for a finished list.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;

namespace CaseCreation{
    public interface IInPlayListGenerationConstraint{
        bool tryAddRoleInPlay(ChainMarker<Roles> _self, bool _forced, Maybe<ChainMarker<Roles>> _from, List<ChainMarker<Roles>> _current_list, List<Roles> _suspect_list, InPlayListFactory _factory);

        bool canReplaceRoleInPlay(RoleData _role, ChainMarker<Roles> _to_replace, Maybe<ChainMarker<Roles>> _self, InPlayListFactory _factory);

        Maybe<ValidationError> checkInPlayListForError(CaseType _type, Roles _self, List<Roles> _in_play_list, CaseSnapshot _snap);
    }
}
