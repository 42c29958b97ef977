/*
 * Lets a constraint add a suspect during suspect list building, say whether its own role is locked
 * as a suspect, and validate a finished suspect list.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;

namespace CaseCreation{
    public interface ISuspectListGenerationConstraint{
        bool tryAddSuspect(Roles _role, bool _forced, List<Roles> _from, List<Marker<Roles>> _current_list, List<Roles> _available_roles, SuspectListFactory _factory);
        
        bool lock_self_suspect {get;}
        Maybe<ValidationError> checkSuspectListForError(CaseType _type, Roles _self, List<Roles> _suspect_list, CaseSnapshot _snap);
    }
}
