/*
 * Entry node of a story graph: progressing moves straight to the next node, and it reports no
 * previous node.
 */
using GaldeRex.Maybe;

namespace Nodes
{
    public class StoryStartNode : StoryNodeBase
    {
        public StoryNodeBase exit;

        public override void progress(IStoryGraphNavigator _navigator)
        {
            progressNextAction(_navigator);
        }

        public override void progressImmidiate(IStoryGraphNavigator _navigator)
        {
            // Immediate mode only fires the numbered "startEvents" inputs.
            getListInputValues<StoryEventNodeBase>("startEvents").ForEach(_e => _e.immidiateEvent(_navigator.events_runner));
        }

        public override Maybe<StoryNodeBase> getPreviousNode()
        {
            return new Maybe<StoryNodeBase>();
        }

    }
}
