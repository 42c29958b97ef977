/*
 * A generation constraint that needs a matching role in play and, once roles are chosen, gives its
 * stored positioning constraint to one of them. Each constructor passes a way of matching roles to
 * the base class: a specific role, a classification, a marker, a classification with a marker, a
 * list of classifications, or a predicate with an error builder. All of them except the role
 * constructor also ask for a count of one. addConstraints then picks one in-play role that the
 * base class's is_target accepts, at random, and adds the constraint to that role's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaseCreation;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

public class AddPositionalConstraintToRoleGC : InPlayRequireRoleGC, IAddPositionalGenerationConstraint
{
    /// <summary>
    /// The same instance is added to whichever role is picked.
    /// </summary>
    IPositioningGenerationConstraint to_add;

    public AddPositionalConstraintToRoleGC(Roles _role, IPositioningGenerationConstraint _constraint, DisguiseConstraintType _disguise = DisguiseConstraintType.ALWAYS_IGNORE, bool _lock_self = false) 
    : base(_role, _disguise, _lock_self)
    {
        to_add = _constraint;
    }
    
    public AddPositionalConstraintToRoleGC(RoleClassifications _class, IPositioningGenerationConstraint _constraint, bool _true_class = false, DisguiseConstraintType _disguise = DisguiseConstraintType.ALWAYS_IGNORE, bool _lock_self = false)
    : base( _class, 1, _true_class, _disguise, _lock_self)
    {
        to_add = _constraint;
    }
    public AddPositionalConstraintToRoleGC(RoleGenerationMarkers _marker, IPositioningGenerationConstraint _constraint, DisguiseConstraintType _disguise = DisguiseConstraintType.ALWAYS_IGNORE, bool _lock_self = false) 
    : base(_marker, 1, _disguise, _lock_self)
    {
        to_add = _constraint;
    }
    
    public AddPositionalConstraintToRoleGC(RoleClassifications _class, RoleGenerationMarkers _marker, IPositioningGenerationConstraint _constraint, bool _true_class = false, DisguiseConstraintType _disguise = DisguiseConstraintType.ALWAYS_IGNORE, bool _lock_self = false)
    : base(  _class, _marker, 1, _true_class, _disguise, _lock_self)
    {
        to_add = _constraint;
    }
    
    public AddPositionalConstraintToRoleGC(List<RoleClassifications> _class, IPositioningGenerationConstraint _constraint, bool _true_class = false, DisguiseConstraintType _disguise = DisguiseConstraintType.ALWAYS_IGNORE, bool _lock_self = false)
    : base( _class, 1, _true_class, _disguise, _lock_self)
    {
        to_add = _constraint;
    }
    
    public AddPositionalConstraintToRoleGC(Func<Roles, bool> _condition, EditorErrorBuilder _error_builder, IPositioningGenerationConstraint _constraint, DisguiseConstraintType _disguise = DisguiseConstraintType.ALWAYS_IGNORE, bool _lock_self = false)
    : base ( _condition, _error_builder, 1, _disguise, _lock_self)
    {
        to_add = _constraint;
    }

    /// <summary>
    /// Filters the in-play roles with is_target, picks one of the matches using _rng, and appends
    /// to_add to that role's list, creating the list if needed. The dictionary it is given is
    /// changed in place and also returned.
    /// </summary>
    public Dictionary<Roles, List<IPositioningGenerationConstraint>> addConstraints(Dictionary<Roles, List<IPositioningGenerationConstraint>> _constraints, List<Roles> _in_play_roles, System.Random _rng)
    {
        Roles selected = _in_play_roles.Where(is_target).ToList().getRandomElementFromList(_rng);

        _constraints.addOrCreate(selected, to_add);
        return _constraints;
    }
}
