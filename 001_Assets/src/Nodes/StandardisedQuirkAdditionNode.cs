/*
 * Quirk-adding region node that limits the region graph's allowed case quirks to good ones, bad
 * ones or any, based on quirk_type. Both the allowed-quirk list and the canQuirkAppear check go
 * through the same private filter builder, which wraps a caller-supplied check.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;

namespace Nodes.Logic
{
	public class StandardisedQuirkAdditionNode : QuirkAdditionRegionNodeBase, INodeRegionEvent
    {
        public enum QuirkAdditionType { POSITIVE, NEGATIVE, ANY }
        [UnityEngine.SerializeField, NodeEnum]
        protected QuirkAdditionType quirk_type = QuirkAdditionType.ANY;


        protected override List<CaseQuirks> getAllowedQuirks(RegionDataGraphNavigator _navigator)
        {
            return getAllowedQuirks(_q => true);
        }
        /// <summary>
        /// Combines the caller's check with the good or bad test for the chosen type. ANY passes
        /// the check through unchanged, and an unknown type throws ArgumentException.
        /// </summary>
        private List<CaseQuirks> getAllowedQuirks(Func<CaseQuirks, bool> _allowed_quirk_check)
        {
            switch (quirk_type)
            {
                case QuirkAdditionType.ANY:      return region_graph.getAllowedCaseQuirks(_allowed_quirk_check);
                case QuirkAdditionType.NEGATIVE: return region_graph.getAllowedCaseQuirks(_q => _allowed_quirk_check(_q) && CaseQuirkHelper.isBadQuirk(_q));
                case QuirkAdditionType.POSITIVE: return region_graph.getAllowedCaseQuirks(_q => _allowed_quirk_check(_q) && CaseQuirkHelper.isGoodQuirk(_q));
            }
            throw new ArgumentException($"No function set up to get allowed quirks! {quirk_type}!");
        }
        public override bool canQuirkAppear(CaseQuirks _quirk)
        {
            // Rebuilds the whole allowed list on each call, then tests whether it contains the
            // quirk.
            return getAllowedQuirks(_q => true).Contains(_quirk);
        }
    }
}
