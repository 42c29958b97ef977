/*
 * Story node that sets a navigator variable to its configured value, "true" by default, then moves
 * on.
 */
using Nodes;
using UnityEngine;

namespace Nodes
{
    public class StoryVariableNode : StoryNodeBase, INodeActionMarker
    {
        public StoryNodeBase enter;
        public StoryNodeBase exit;
        [SerializeField] string key;
        [SerializeField] string value = "true";

        public override void progress(IStoryGraphNavigator _navigator)
        {
            _navigator.setVariable(key, value);
            progressNextAction(_navigator);
        }

        public override void progressImmidiate(IStoryGraphNavigator _navigator)
        {
            // Sets the variable without advancing.
            _navigator.setVariable(key, value);
        }

    }
}
