/*
 * Region choice node whose candidate roles come from two separate lists of role set graphs. Its
 * role queries combine both lists. getPotentialGraphs and getChoice throw when called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions.Collections;

namespace Nodes.Logic
{
    public class SplitRegionSetsChoiceNode : RegionSetsChoiceBaseNode
    {
        [SerializeField]
        private List<RoleSetsGraph> choices_1;
        [SerializeField]
        private List<RoleSetsGraph> choices_2;


        protected override List<RoleSetsGraph> getPotentialGraphs(RegionDataGraphNavigator _navigator)
        {
            throw new NotImplementedException("This should never be called!!! (SplitRegionSetsChoiceNode.getPotentialGraphs)");
        }

        protected override List<Roles> getAllowedRandomRoles(RegionDataGraphNavigator _navigator)
        {
            // Collects every graph's roles from both lists into hash sets before converting to a
            // list. A role found in several graphs therefore appears only once, in no guaranteed
            // order.
            return choices_1.Aggregate(new HashSet<Roles>(), (_a, _c) => _a.addRange(_c.getSetRoles()))
                            .addRange(choices_2.Aggregate(new HashSet<Roles>(), (_a, _c) => _a.addRange(_c.getSetRoles())))
                            .ToList();
        }


        public override (RoleSetsGraph, RoleSetsGraph, List<Roles>) getChoice(RegionDataGraphNavigator _navigator)
        {
            throw new NotImplementedException("This function is deprecated!");
        }

        public override bool canRoleAppear(Roles _role)
        {
            // True if any graph in either list contains the role.
            return choices_1.Any(_c => _c.getSetRoles().Contains(_role))
                || choices_2.Any(_c => _c.getSetRoles().Contains(_role));
        }
    }
}
