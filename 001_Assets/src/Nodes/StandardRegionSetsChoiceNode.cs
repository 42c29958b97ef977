/*
 * Region choice node whose candidate roles come from the region graph's default role sets for one
 * configured set type. getPotentialGraphs throws when called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions.Collections;

namespace Nodes.Logic
{
	public class StandardRegionSetsChoiceNode : RegionSetsChoiceBaseNode
    {
        [SerializeField]
        protected RoleSetsType set_type;


        protected override List<RoleSetsGraph> getPotentialGraphs(RegionDataGraphNavigator _navigator)
        {
            throw new NotImplementedException("Region nodes are no longer supported!");
        }

        protected override List<Roles> getAllowedRandomRoles(RegionDataGraphNavigator _navigator)
        {
            // Takes the union of roles across all default sets of set_type. A hash set removes
            // duplicates, so the order is unspecified.
            return  region_graph.getDefaultSets(set_type)
                            .Aggregate(new HashSet<Roles>(), (_a, _c) => _a.addRange(_c.getSetRoles()))
                            .ToList();
        }


        public override bool canRoleAppear(Roles _role)
        {
            return region_graph.canRoleAppearInDefaultSet(set_type, _role);
        }
    }
}
