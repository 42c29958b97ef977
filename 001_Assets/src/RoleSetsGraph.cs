/*
 * Asset graph describing one role set. Its SetsRoleNode children list the roles, its condition
 * nodes decide when the set is allowed, and its flags say which case locations it belongs to. Name
 * and lead title suffix are looked up under keys built from loc_key_base, with the serialized
 * strings as the English fallback. getCaseTypes and toPackType convert between the location flags
 * and CaseType values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using BraleRo;
using Localisation;

namespace Nodes.Logic {
    [CreateAssetMenu(menuName = "NodeGraphs/RoleSets Graph")]
	public class RoleSetsGraph : NodeGraphBase, IAmLocalised
    {
        /// <summary>
        /// Bit flags, so one set can cover several locations. For example, OFFICE|CASINO has the
        /// value 5.
        /// </summary>
        [Flags]
        public enum SetsType {
            NONE        = 0,
            OFFICE      = 1<<0,
            DOCKS       = 1<<1,
            CASINO      = 1<<2,
            BACK_ALLEYS = 1<<3
        }
        [Header("Settings")]
        [SerializeField]
        private string loc_key_base;
        [SerializeField]
        private string prime_suspect_name;
        [SerializeField]
        private string lead_title_suffix;
        [SerializeField]
        private SetsType set_type = SetsType.NONE;

        public SetsType getSetType() { return set_type; }
        public string getSetName()
        {
            return LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, () => prime_suspect_name);
        }
        public string getLeadTitleSuffix()
        {
            return LocalisationHelper.checkTranslation(localisation_asset, loc_suffix_key, () => lead_title_suffix);
        }

        public List<Roles> getSetRoles()
        {
            // Reads the roles from the graph's SetsRoleNode nodes on every call and returns them
            // sorted.
            return fetchNodes<SetsRoleNode>().Select(_n => _n.getRole()).ToList().sort();
        }

        public bool hasSameRolesAs(List<Roles> _roles)
        {
            List<Roles> current_roles = getSetRoles();
            // A size check followed by containment. For example, [A, B] matches [B, A] but not [A,
            // B, C].
            if (current_roles.Count != _roles.Count)
                return false;
            return current_roles.All(_r => _roles.Contains(_r));
        }

        /// <summary>
        /// Adds one CaseType per set flag, in a fixed order. The OFFICE flag maps to CLOCK, so 5
        /// gives [CLOCK, CASINO] and NONE gives an empty list.
        /// </summary>
        public List<CaseType> getCaseTypes()
        {
            var types = new List<CaseType>();
            if ((set_type&SetsType.OFFICE) == SetsType.OFFICE)
                types.Add(CaseType.CLOCK);
            if ((set_type&SetsType.DOCKS) == SetsType.DOCKS)
                types.Add(CaseType.DOCKS);
            if ((set_type&SetsType.CASINO) == SetsType.CASINO)
                types.Add(CaseType.CASINO);
            if ((set_type&SetsType.BACK_ALLEYS) == SetsType.BACK_ALLEYS)
                types.Add(CaseType.BACK_ALLEYS);
            return types;
        }
        /// <summary>
        /// Maps in the opposite direction to getCaseTypes for a single case type. Any other
        /// CaseType throws ArgumentException.
        /// </summary>
        public SetsType toPackType(CaseType _type)
        {
            switch(_type)
            {
                case CaseType.CLOCK:        return SetsType.OFFICE;
                case CaseType.DOCKS:        return SetsType.DOCKS;
                case CaseType.CASINO:       return SetsType.CASINO;
                case CaseType.BACK_ALLEYS:  return SetsType.BACK_ALLEYS;
                default:    throw new ArgumentException($"No SetType set up for CaseType {_type}!!");
            }
        }

        /// <summary>
        /// Every condition node must pass, so a graph with no condition nodes is always allowed.
        /// </summary>
        public bool isAllowed(GameState _state, List<Roles> _current_roles)
        {
            var nodes = fetchNodes<RoleSetsConditionNodeBase>();
            if (nodes.Any(_c => !_c.isConditionMet(_state, _current_roles)))
                return false;
            return true;
        }

        BraleRo.AssetKey localisation_asset { get { return LocalisationHelper.ui_asset; } }
        /// <summary>
        /// Keys are loc_key_base plus a bracketed suffix, " [name]" or " [suffix]".
        /// </summary>
        string loc_name_key { get { return loc_key_base + " [name]"; } }
        string loc_suffix_key { get { return loc_key_base + " [suffix]"; } }
    }
}
