/*
 * Offers role sets drawn from the region graph's default sets of one type, and filters them by how
 * many roles of each classification a set holds. getAllowedRandomRoles merges the roles of every
 * default set of set_type. canRoleAppear only counts sets whose classification counts fit every
 * range in wanted_class.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.String;
using GaldeRex.Generic;
using GaldeRex.PropertyDrawers;
using GaldeRex.Serializable;
using Nodes.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;
namespace Nodes.Logic
{
    public class ConditionalRegionSetsChoiceNode : RegionSetsChoiceBaseNode
    {
        #region Settings
        [SerializeField]
        protected RoleSetsType set_type;
        /// <summary>
        /// Maps each classification to an allowed count range; classifications left out of this map
        /// are not checked.
        /// </summary>
        [SerializeField]
        private SerializableDictionary<RoleClassifications,MinMaxInt> wanted_class;
        #endregion



        protected override List<RoleSetsGraph> getPotentialGraphs(RegionDataGraphNavigator _navigator)
        {
            throw new NotImplementedException("Region nodes are no longer supported!");
        }
        protected override List<Roles> getAllowedRandomRoles(RegionDataGraphNavigator _navigator)
        {
            // Merges the roles of every default set into one HashSet, so a role shared by several
            // sets is listed only once.
            return region_graph.getDefaultSets(set_type)
                .Aggregate(new HashSet<Roles>(), (_a, _c) => _a.addRange(_c.getSetRoles()))
                .ToList();
        }



        public override bool canRoleAppear(Roles _role)
        {
            return region_graph.canRoleAppearInDefaultSet(set_type, _role, (_s)
                => ratioMatches(_s.getSetRoles().getListRatio()));
        }
        /// <summary>
        /// A set passes only if every entry's range contains the set's count for that
        /// classification, and a missing classification counts as 0. So a range that excludes 0
        /// rejects any set with no roles of that classification. An empty wanted_class accepts
        /// every set.
        /// </summary>
        private bool ratioMatches(Dictionary<RoleClassifications, int> _ratio)
        {
            foreach (KeyValuePair<RoleClassifications, MinMaxInt> _criteria in wanted_class)
            {
                if (!_criteria.Value.inRange(_ratio.getOrDefault(_criteria.Key, 0)))
                    return false;
            }
            return true;
        }
    }
}
