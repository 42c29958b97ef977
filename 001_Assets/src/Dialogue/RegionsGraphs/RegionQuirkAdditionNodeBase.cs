/*
 * Abstract region node for quirk addition events. Subclasses supply the allowed quirks and
 * canQuirkAppear, and getChoice draws two of the allowed quirks with the navigator's random
 * source. doAction does nothing, so reaching the node through nextAction only records it on the
 * navigator.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using XNode;
namespace Nodes.Logic
{
    public abstract class QuirkAdditionRegionNodeBase : RegionDataNodeBase
    {
        //Connections
        public RegionDataNodeBase enter;
        public RegionDataNodeBase exit;



        protected override void doAction(RegionDataGraphNavigator _navigator)
        {
            //Dont actually need to do anythign here
        }
        protected abstract List<CaseQuirks> getAllowedQuirks(RegionDataGraphNavigator _navigator);

        public abstract bool canQuirkAppear(CaseQuirks _quirk);
        public virtual (CaseQuirks, CaseQuirks) getChoice(RegionDataGraphNavigator _navigator,List<CaseQuirks> _current)
        {
            List<CaseQuirks> _potential = getAllowedQuirks(_navigator)
                .Where(_q => true).ToList();
            // Fewer than two allowed quirks throws ArgumentException before any random draw takes
            // place.
            if (_potential.Count < 2)
                throw new ArgumentException("Cannot set up event scene with choice as not enough quirks are allowed!!!");
            List<CaseQuirks> _chosen = _potential.getRandomElementsFromList(_navigator.random, 2);
            return (_chosen[0], _chosen[1]);
        }

    }
}
