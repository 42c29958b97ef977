/*
 * Terminal story node that tells the navigator the story has finished.
 */
using GaldeRex.Maybe;

namespace Nodes
{
    public class StoryEndNode : StoryNodeBase
    {
        public StoryNodeBase enter;

        public override void progress(IStoryGraphNavigator _navigator)
        {
            _navigator.onStoryFinish();
        }
    }
}
