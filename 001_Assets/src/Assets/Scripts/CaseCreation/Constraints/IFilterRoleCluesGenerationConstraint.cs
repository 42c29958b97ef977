/*
 * Shapes role clues: filters candidate roles for a clue type, decides whether a single role may
 * become a clue, and adds roles to a lead's role set using a random source.
 */
using System.Collections.Generic;
using Leads;
using System;

namespace CaseCreation{
    public interface IFilterRoleCluesGenerationConstraint{
        List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, Roles _self, ClueTypes _self_type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced);

        bool canBeAddedAsRoleClue(Roles _role, ClueTypes _type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced);

        HashSet<Roles> addToLeadRoles(Roles _role, HashSet<Roles> _lead_roles, List<Roles> _potential, System.Random _rng);
    }
}
