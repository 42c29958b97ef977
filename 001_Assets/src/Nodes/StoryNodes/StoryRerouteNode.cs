/*
 * Story node that jumps to another node of the same story graph by UID instead of following a port
 * connection. progress moves on at once through progressNextAction. The target is looked up in the
 * owning StoryNodeGraph, and the result is an empty Maybe, with a logged error, when that node is
 * not a story node.
 */
using GaldeRex.Maybe;
using UnityEngine;

namespace Nodes
{
    public class StoryRerouteNode : StoryNodeBase
    {
        #region Rerouting Variables
        [SerializeField]
        private int reroute_target;

        #endregion
        #region StoryNodeBase Implementation
        public override void progressImmidiate(IStoryGraphNavigator _navigator)
        {

        }
        public override void progress(IStoryGraphNavigator _navigator)
        {
            progressNextAction(_navigator);
        }
        protected override Maybe<StoryNodeBase> getNextNode(IStoryGraphNavigator _navigator)
        {
            return getNextNode();
        }
        #endregion


        /// <summary>
        /// The as cast yields null whenever the fetched node is not a StoryNodeBase, and that case
        /// ends in the logged error and an empty result.
        /// </summary>
        private Maybe<StoryNodeBase> getNextNode()
        {
            StoryNodeBase _target = (graph as StoryNodeGraph).fetchNode(reroute_target) as StoryNodeBase;
            if (_target != null)
                return _target.maybe();
            Debug.LogError($"Node with UID {reroute_target} is not a story node!!!");
            return new();
        }
    }
}
