/*
 * Describes whether a role may disguise and checks a candidate disguise. The parameterless
 * constructor means no disguise; the others enable either a fixed role or a target rule with
 * allowed classifications, a blacklist and an optional requirement. validateDisguise checks, in
 * order, that disguising is on, then a fixed role match, then the requirement, then the
 * classification, and last the target rule against the snapshot's occupants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;

public class DisguiseCharacteristics
{
    // When true the disguise is possible, false otherwise
    public Func<RoleData, bool> disguise_possible = (RoleData _r) => true;
    /// <summary>
    /// Only the parameterless constructor leaves this false.
    /// </summary>
    public bool disguises { get; private set; }
    public DisguiseTarget pretend_target { get; private set; } = DisguiseTarget.NOT_SET;
    public bool has_requirement { get; private set; }
    public List<RoleClassifications> can_disguise_as_classification { get; private set; }
    /// <summary>
    /// When set, this fixed role alone decides validation.
    /// </summary>
    public Maybe<Roles> disguise_as { get; private set; } = new Maybe<Roles>();
    /// <summary>
    /// The constructors store the caller's list itself, so addBlacklist also adds to that list.
    /// </summary>
    public List<Roles> disguise_blacklist { get; private set; }

    // Should the disguising role combine the role constraints with the disguised ones?
    public bool check_disguise_constraints { get; private set; } = true;

    public DisguiseCharacteristics()
    {
        disguises = false;
        pretend_target = DisguiseTarget.NOT_SET;
        can_disguise_as_classification = new List<RoleClassifications>();
        disguise_blacklist = new List<Roles>();
        check_disguise_constraints = true;
    }
    /// <summary>
    /// No requirement is given, so disguise_possible keeps its default of always true.
    /// </summary>
    public DisguiseCharacteristics(
        DisguiseTarget _target, 
        List<RoleClassifications> _can_disguise_as_classification, 
        List<Roles> _disguise_blacklist, 
        bool _check_disguise_constraints = true)
    {
        disguises = true;
        has_requirement = false;
        pretend_target = _target;
        can_disguise_as_classification = _can_disguise_as_classification;
        disguise_blacklist = _disguise_blacklist;
        check_disguise_constraints = _check_disguise_constraints;
    }
    public DisguiseCharacteristics(DisguiseTarget _target, List<RoleClassifications> _can_disguise_as_classification, Func<RoleData, bool> _requirement, List<Roles> _disguise_blacklist, bool _check_disguise_constraints = true)
    {
        disguises = true;
        pretend_target = _target;
        has_requirement =true ;
        can_disguise_as_classification = _can_disguise_as_classification;
        disguise_blacklist = _disguise_blacklist;
        disguise_possible = _requirement;
        check_disguise_constraints = _check_disguise_constraints;
    }
    /// <summary>
    /// check_disguise_constraints keeps its initial value of true.
    /// </summary>
    public DisguiseCharacteristics(Roles _disguise)
    {
        disguises = true;
        pretend_target = DisguiseTarget.SPECIFIC_ROLE;
        disguise_as = _disguise.maybe();
        has_requirement = false;
        can_disguise_as_classification = new List<RoleClassifications>();
        disguise_blacklist = new List<Roles>();
    }

    /// <summary>
    /// Returns this instance so calls can be chained.
    /// </summary>
    public DisguiseCharacteristics addBlacklist(Roles _role)
    {
        disguise_blacklist.Add(_role);
        return this;
    }

    public bool validateDisguise(Roles _self, RoleData _disguise, CaseSnapshot _snap)
    {
        if (!disguises)
            return false;
        // For a fixed role X, a candidate whose role is X passes and any other fails; the later
        // checks are skipped.
        if (disguise_as.is_some)
            return _disguise.role == disguise_as.value;
        if (!disguise_possible(_disguise))
            return false;
        // With an empty classification list, every candidate fails here.
        if (!can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_disguise.role)))
            return false;
        switch (pretend_target)
        {
            // This target will always be true since the disguising role does not know who is suspected
            case DisguiseTarget.SUSPECTED:
            case DisguiseTarget.CUSTOM_SUSPECTED:
                return true;
            // Passes if any address occupant has the candidate's role.
            case DisguiseTarget.IN_PLAY:
            case DisguiseTarget.CUSTOM_IN_PLAY:
                return _snap.address_occupents.Values.Any((RoleData _r) => _r.role == _disguise.role);
            case DisguiseTarget.NOT_IN_PLAY:
            case DisguiseTarget.CUSTOM_NOT_IN_PLAY:
                return !_snap.address_occupents.Values.Any((RoleData _r) => _r.role == _disguise.role);
            // Unknown targets, including NOT_SET, log an error and are rejected.
            default:
                Debug.LogError($"Dont know how to validate disguise with target {pretend_target}");
                return false;
        }
    }
}
