/*
 * Extends clue filtering with role transformation: an attempt returns success and, through an out
 * value, a marker paired with a role; it also reports the transformed role and validation errors.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;
using System;

namespace CaseCreation{
    public interface ITransformationGenerationConstraint : IFilterRoleCluesGenerationConstraint{
        bool tryTransformation(List<ChainMarker<Roles>> _can_transform, List<ChainMarker<Roles>> _in_play_roles, Random _rng, InPlayListFactory _factory, out Maybe<System.ValueTuple<ChainMarker<Roles>, Roles>> _to_transform);
        
        Maybe<Roles> getRoleTransformed(Roles _self, CaseSnapshot _snap);

        Maybe<ValidationError> checkTransformationError(CaseType _type, Roles _self, List<Roles> _in_play, CaseSnapshot _snap);
    }
}
