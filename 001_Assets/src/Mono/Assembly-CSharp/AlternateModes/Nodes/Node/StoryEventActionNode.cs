/*
 * Story node that runs its attached events through the navigator's events runner under its
 * trigger, and continues only once the runner calls back.
 */
using UnityEngine;
using XNode;

namespace Nodes
{
    public class StoryEventActionNode : StoryNodeBase, INodeActionMarker
    {
        public StoryNodeBase enter;
        public StoryNodeBase exit;
        [SerializeField, NodeEnum] EventTrigger trigger;
        public StoryEventNodeBase events;

        public override void progress(IStoryGraphNavigator _navigator)
        {
            // Reads the numbered "events 0", "events 1" ports, not a single "events" port.
            _navigator.events_runner.doEvents(getListInputValues<StoryEventNodeBase>("events"), trigger, () => progressNextAction(_navigator));
        }

        public override void progressImmidiate(IStoryGraphNavigator _navigator)
        {
            // Applies the same events without waiting and without moving on.
            getListInputValues<StoryEventNodeBase>("events").ForEach(_e => _e.immidiateEvent(_navigator.events_runner));
        }

    }
}
