/*
 * Holds one region's localised texts and the role sets and case quirks it offers at each tier, and
 * builds a lead's role pool from them. Tier content adds up: from tier 2, each tier adds one
 * tier-up entry on top of the initial lists. createAvailableRoles draws whole sets from
 * getTierSets, tops up the classes in min_required, fills the pool to a tier-based size, then lets
 * each prime suspect's constraints adjust the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GaldeRex.Serializable;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;

using BraleRo;
using Localisation;

using Nodes.Logic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Regions/Region Data!")]
public class RegionDataSO : ScriptableObject, IAmLocalised
{
    [Header("Settings")]
    public Regions region;
    [SerializeField] private string english_region_name;
    [SerializeField] private string english_fired_end_text;
    [SerializeField] private List<RoleSetsGraph> initial_sets;
    [SerializeField] private List<RoleSetsGraph> none_prime_sets;
    [SerializeField] private List<ListStruct<RoleSetsGraph>> tier_up_sets;

    [Header("Role Sets")]
    [SerializeField] private int roles_in_lead = 40;
    [SerializeField] private int roles_from_sets = 25;

    [Header("Quirks")]
    [SerializeField] private List<CaseQuirks> initial_quirks;
    [SerializeField] private List<ListStruct<CaseQuirks>> tier_up_quirks;

    /// <summary>
    /// A new dictionary is built on every read, so edits to the returned dictionary do not persist.
    /// </summary>
    public static Dictionary<RoleClassifications, int> min_required => new()
    {
        { RoleClassifications.INNOCENT, 16 },
        { RoleClassifications.MEDDLER, 7 },
        { RoleClassifications.UNDERLING, 7 },
        { RoleClassifications.TRAITOR, 4 },
    };

    public string region_name { get =>
        LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, () => english_region_name, true);
    }

    public string fired_end_text { get =>
        LocalisationHelper.checkTranslation(localisation_asset, loc_end_fired_key, () => english_fired_end_text, true);
    }

    /// <summary>
    /// Merging into a HashSet drops roles that several sets share.
    /// </summary>
    public List<Roles> getAvailableRoles(int _tier) =>
        getTierSets(_tier, true, true)
            .Aggregate(new HashSet<Roles>(), (_a, _s) => _a.addRange(_s.getSetRoles()))
            .ToList();

    public List<CaseQuirks> getAvailableQuirks(int _tier)
    {
        List<CaseQuirks> r = initial_quirks.copy();

        // Tier 3 runs i = 0 and i = 1 and stops at i = 2, so it adds two lists; tiers below 2 add
        // none.
        for (int i = 0; i + 2 <= _tier && i < tier_up_quirks.Count; i++)
        {
            r.AddRange(tier_up_quirks[i].list);
        }

        return r;
    }

    public List<Roles> createAvailableRoles(int _tier, System.Random _rng, List<Roles> _prime_suspects)
    {
        List<RoleSetsGraph> analagous_sets = getTierSets(_tier, true, true);
        HashSet<Roles> r = _prime_suspects.ToHashSet();

        // Sets are drawn whole and not put back, so the pool can pass roles_from_sets; the loop
        // stops early when no sets are left.
        while (r.Count < roles_from_sets && analagous_sets.Count > 0)
        {
            RoleSetsGraph s = analagous_sets.getRandomElementFromList(_rng);
            r.addRange(s.getSetRoles());

            analagous_sets.Remove(s);
        }

        // Roles of the sets not drawn; when sets overlap, some of these may already be in the
        // pool.
        List<Roles> remaining_roles = analagous_sets
            .Aggregate(new HashSet<Roles>(), (_a, _s) => _a.addRange(_s.getSetRoles()))
            .ToList();

        var class_num = r.Aggregate(new Dictionary<RoleClassifications, int>(), (_a, _r) => _a.increaseOrCreate(_r.getClassificationFromRoleType(), 1));

        foreach (var wanted in min_required)
        {
            // For example, 12 innocents against 16 required asks for 4; if fewer exist, all of
            // them are added and an error is logged.
            if (class_num.getOrDefault(wanted.Key, 0) < wanted.Value)
            {
                int num = wanted.Value - class_num.getOrDefault(wanted.Key, 0);

                var available = remaining_roles.Where(_r => _r.getClassificationFromRoleType() == wanted.Key).ToList();
                var to_add = available.getRandomElementsFromList(_rng, Mathf.Min(available.Count, num));

                r.addRange(to_add);
                // Removed so that the final fill cannot draw them again.
                remaining_roles.removeRange(to_add);

                if (to_add.Count != num)
                {
                    Debug.LogError(string.Format("{0} does not have enough roles!", wanted.Key));
                }
            }
        }

        // Fills toward tier + roles_in_lead roles, e.g. 1 + 40 = 41, capped by how many roles
        // remain.
        r.addRange(remaining_roles.getRandomElementsFromList(_rng, Mathf.Min((_tier + roles_in_lead) - r.Count, remaining_roles.Count)));
        
        if (_prime_suspects.Count > 0)
        {
            // Each suspect's filter constraints, read from a fresh empty role, may replace the
            // pool in turn, and each constraint receives the previous one's result.
            r = _prime_suspects.Aggregate(r, (_a, _ps) =>
            {
                var c = _ps.createEmptyRole().generation_constraint.getConstraintOfInterface<CaseCreation.IFilterRoleCluesGenerationConstraint>();

                if (c.Count == 0)
                {
                    return _a;
                }

                c.ForEach(_c => _a = _c.addToLeadRoles(_ps, _a, remaining_roles, _rng));
                return _a;
            });
        }

        return r.ToList();
    }

    /// <summary>
    /// Non-prime sets are left out unless asked for, which both role methods above do.
    /// </summary>
    public List<RoleSetsGraph> getTierSets(int _tier, bool _include_initial_sets = true, bool _include_non_prime_sets = false)
    {
        List<RoleSetsGraph> r = _include_initial_sets ? initial_sets.copy() : new List<RoleSetsGraph>();

        if (_include_non_prime_sets)
        {
            r.AddRange(none_prime_sets);
        }

        if (_tier < 2)
        {
            return r;
        }

        for (int i = 0; i + 2 <= _tier && i < tier_up_sets.Count; i++)
        {
            r.addRange(tier_up_sets[i].list);
        }

        return r;
    }

    /// <summary>
    /// Only the sets a tier introduces: tier 4 gives tier_up_sets[2], and a tier past the end gives
    /// an empty list. The stored lists are returned, not copies.
    /// </summary>
    public List<RoleSetsGraph> getSetOfTier(int _tier) =>
        _tier <= 1 ? initial_sets : (tier_up_sets.Count <= _tier - 2 ? new List<RoleSetsGraph>() : tier_up_sets[_tier - 2].list);

    /// <summary>
    /// A region whose enum value is 3 gives "R3 [name]".
    /// </summary>
    private string loc_name_key => string.Format("R{0} [name]", (int)region);
    private string loc_end_fired_key => string.Format("R{0} [fired]", (int)region);
    private AssetKey localisation_asset => LocalisationHelper.ui_asset;
}
