/*
 * ScriptableObject asset describing one region: its case type, localised name and fired text,
 * three pools of default role sets, and which case quirks are allowed. Nodes in the graph query it
 * through getDefaultSets and canRoleAppearInDefaultSet. canRoleAppear combines a case type check,
 * the start node's starting pool and the answers of the choice nodes. Localised strings are looked
 * up by keys built from the region's integer enum value, with the English fields supplying the
 * fallback text.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;
namespace Nodes.Logic
{
    /// <summary>
    /// Lets the graph be created from Unity's Create menu as a region data asset.
    /// </summary>
    [CreateAssetMenu(menuName = "NodeGraphs/Region Data Graph")]
    public class RegionDataGraph : NodeGraphBase, BraleRo.IAmLocalised
    {
        #region Base Information
        [Header("Base Information")]
        public Regions region;
        public CaseType case_type;
        [SerializeField]
        private string english_region_name;
        [SerializeField]
        private string english_fired_end_text;
        #endregion
        #region Default Sets
        [Header("Default Sets")]
        [SerializeField]
        private List<RoleSetsGraph> standard_sets;
        [SerializeField]
        private List<RoleSetsGraph> challenge_sets;
        [SerializeField]
        private List<RoleSetsGraph> traitor_sets;
        #endregion
        #region Case Quirks
        [Header("Case Quirks")]
        [SerializeField]
        private bool allow_all_quirks = false;
        [SerializeField]
        private List<CaseQuirks> allowed_case_quirks;
        #endregion

        #region Localisation
        /// <summary>
        /// The key uses the enum's integer value, so a region with value 3 gives "R3 [name]".
        /// Renumbering the Regions enum therefore changes which translation is found.
        /// </summary>
        private string loc_name_key => $"R{(int)region} [name]";
        /// <summary>
        /// The callback supplies english_region_name as the text to use when no translation exists
        /// for the key.
        /// </summary>
        public string region_name => Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, () => english_region_name, true);
        private string loc_end_fired_key => $"R{(int)region} [fired]";
        public string fired_end_text => Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_end_fired_key, () => english_fired_end_text, true);
        private BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;

        #endregion

        #region Data Fetching
        /// <summary>
        /// Expects exactly one RegionStartNode, but any other count only logs an error. With zero
        /// nodes the indexing that follows throws; with several, the first is returned.
        /// </summary>
        public RegionStartNode fetchStartNode()
        {
            List<RegionStartNode> _start_nodes = fetchNodes<RegionStartNode>();
            if (_start_nodes.Count != 1)
                Debug.LogError($"There isnt 1 starting node!!! Must have at least 1 and can not have more than 1!!!");
            return _start_nodes[0];
        }
        public RoleSetsGraph getStartingSet(System.Random _rng)
        {
            return fetchStartNode().getStartingSet(_rng);
        }
        /// <summary>
        /// Checks in order. A role of the wrong case type is rejected outright, even if a set lists
        /// it. Otherwise it passes if any starting set contains it, and failing that, if any choice
        /// node in the graph allows it.
        /// </summary>
        public bool canRoleAppear(Roles _role)
        {
            if (!RoleHelper.isRoleOfCaseType(_role, case_type, true))
                return false;
            if (fetchStartNode().getAllStartingSets().Any((_ss) => _ss.getSetRoles().Contains(_role)))
                return true;
            return fetchNodes<RegionSetsChoiceBaseNode>().Any(_n => _n.canRoleAppear(_role));
        }
        public bool canRoleAppearInDefaultSet(RoleSetsType _type, Roles _role)
        {
            return getDefaultSets(_type).Any(_s => _s.getSetRoles().Contains(_role));
        }
        /// <summary>
        /// The condition narrows which sets are considered before the membership test;
        /// ConditionalRegionSetsChoiceNode passes its classification range check here.
        /// </summary>
        public bool canRoleAppearInDefaultSet(RoleSetsType _type,Roles _role,Func<RoleSetsGraph,bool> _condition)
        {
            return getDefaultSets(_type).Where(_condition).Any(_s => _s.getSetRoles().Contains(_role));
        }
        public bool canQuirkAppear(CaseQuirks _quirk)
        {
            Debug.LogError("canQuirkAppear has not been set up!!!");
            return false;
        }
        #endregion

        /// <summary>
        /// Returns the serialized list itself, so callers that modify it change the asset.
        /// RoleSetsType values other than the three listed throw ArgumentException.
        /// </summary>
        public List<RoleSetsGraph> getDefaultSets(RoleSetsType _type)
        {
            return _type switch
            {
                RoleSetsType.STANDARD => standard_sets,
                RoleSetsType.CHALLENGE => challenge_sets,
                RoleSetsType.TRAITOR => traitor_sets,
                _ => throw new ArgumentException($"No sets set up for type {_type}! (in RegionDataGraph.getDefaultSets)"),
            };
        }
        /// <summary>
        /// When allow_all_quirks is false, the serialized list is returned as it is. Otherwise the
        /// list built by addAll is filtered to drop scrapped quirks, which gives a new list on each
        /// call.
        /// </summary>
        public List<CaseQuirks> getAllowedCaseQuirks()
        {
            if (!allow_all_quirks)
                return allowed_case_quirks;
            return new List<CaseQuirks>().addAll().Where(_q => !CaseQuirkHelper.isScrapped(_q)).ToList();
        }
        /// <summary>
        /// Same selection as the overload above, with the condition applied as well. Here the
        /// restricted branch also returns a new filtered list rather than the serialized one.
        /// </summary>
        public List<CaseQuirks> getAllowedCaseQuirks(Func<CaseQuirks, bool> _condition)
        {
            if (!allow_all_quirks)
                return allowed_case_quirks.Where(_condition).ToList();
            return new List<CaseQuirks>().addAll().Where(_q => !CaseQuirkHelper.isScrapped(_q) && _condition(_q)).ToList();
        }
    }
}
