using GaldeRex.Maybe;
using UnityEngine;

namespace Nodes
{
    // a gate's predicate on a story variable (set by a StoryVariableNode): true when the variable is set to the wanted value
    public class StoryVariablePredicateNode : StoryPredicateNodeBase
    {
        [SerializeField] string key;
        [SerializeField] string value = "true";

        public override bool predicateResult(IStoryGraphNavigator _graph_navigator)
        {
            Maybe<string> _current = _graph_navigator.getVariable(key);
            return _current.is_some && _current.value == value;
        }
    }
}
