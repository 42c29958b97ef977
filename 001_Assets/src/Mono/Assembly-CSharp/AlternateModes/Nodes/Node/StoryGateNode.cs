/*
 * Story node that branches to its pass or fail output depending on one attached predicate node.
 */
using GaldeRex.Maybe;
using UnityEngine;

namespace Nodes
{
    public class StoryGateNode : StoryNodeBase
    {
        public StoryNodeBase enter;
        public StoryPredicateNodeBase predicate;
        public StoryNodeBase pass;
        public StoryNodeBase fail;

        public bool testPredicate(IStoryGraphNavigator _navigator)
        {
            var predicates = getInputValues<StoryPredicateNodeBase>("predicate");
            // Anything other than exactly one predicate is logged and treated as false, which
            // sends the story down fail.
            if(predicates.Count != 1)
            {
                Debug.LogError($"Could not find predicate! There are {predicates.Count} of them attached to this gate node!");
                return false;
            }

            return predicates[0].predicateResult(_navigator);
        }

        public override void progress(IStoryGraphNavigator _navigator)
        {
            Maybe<StoryNodeBase> _next = this.getNextNodeFromOutput(_navigator, testPredicate(_navigator) ? "pass" : "fail");

            // With no node on the chosen output, the error is logged and progress stops here.
            if(!_next.is_some)
            {
                Debug.LogError("Could not find valid exit node!");
                return;
            }

            _next.value.progress(_navigator);
        }

    }
}
