using UnityEngine;

namespace Nodes{
    // should be used when need to stop this event before moving to next one
    public interface IMustEndEvent{
        /// <summary>
        /// The runner is passed in, so implementations need not keep their own reference to it.
        /// </summary>
        void onEventStop(IEventsRunner _controller);
    }
}
