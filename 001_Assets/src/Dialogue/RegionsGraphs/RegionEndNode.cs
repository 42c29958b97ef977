/*
 * Terminal node of a region graph. fetchNext returns an empty Maybe, so nextAction called on this
 * node returns false and navigation stops here. Its inspector fields choose a region to move to,
 * and region is shown only when move_to_region and set_region allow it.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;
using UnityEngine;
using XNode;
namespace Nodes.Logic
{
    public class RegionEndNode : RegionDataNodeBase
    {
        //Connections
        public RegionDataNodeBase enter;

        [SerializeField]
        private bool move_to_region = false;
        [SerializeField]
        [MultiFieldConditional(true, nameof(move_to_region), nameof(set_region))]
        Regions region;
        [SerializeField]
        [ConditionalField(nameof(move_to_region))]
        private bool set_region = true;



        protected override void doAction(RegionDataGraphNavigator _navigator)
        {
            Debug.LogError("THIS SHOULD NEVER BE CALLED. IT IS DEPRECATED!");
            GameHandler.instance.moveToScene("LevelTransitionScene", false);
        }
        /// <summary>
        /// Replaces the base lookup of an "exit" port, since this node has no exit connection.
        /// </summary>
        public override Maybe<RegionDataNodeBase> fetchNext(RegionDataGraphNavigator _navigator)
        {
            return new Maybe<RegionDataNodeBase>();
        }
    }
}
