/*
 * Defines the base class for story event nodes and two nodes that delay other events. doEvent
 * hands eventCoroutine to the runner's startEvent, and the default coroutine only runs
 * immidiateEvent, so subclasses must supply at least immidiateEvent. After their delay, the wait
 * nodes fire every event node linked to their callback_events input; on the immediate path they
 * fire them at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Generic;
using GaldeRex.Coroutines;
using static GaldeRex.Coroutines.CoroutineExtensions;

namespace Nodes {
    
    public class WaitEventNode : StoryEventNodeBase
    {
        [SerializeField] float duration = 1;
        public StoryEventNodeBase callback_events;

		public override IEnumerator eventCoroutine(IEventsRunner _controller)
		{
			yield return CoroutineLibrary.wait(this.duration);
			// The port name string must match the callback_events field. Each linked node starts
			// through doEvent, so its own animation runs.
			this.getInputValues<StoryEventNodeBase>("callback_events").ForEach(_e => _e.doEvent(_controller));
		}

		public override void immidiateEvent(IEventsRunner _controller)
		{
			this.getInputValues<StoryEventNodeBase>("callback_events").ForEach(_e => _e.immidiateEvent(_controller));
		}
	}

	public class WaitRandomEventNode : StoryEventNodeBase {
		[SerializeField] MinMaxFloat duration = new MinMaxFloat(0.5f, 1.5f);
		public StoryEventNodeBase callback_events;

		public override IEnumerator eventCoroutine(IEventsRunner _controller)
		{
			// The delay is drawn from controller.random within the duration range, which is 0.5 to
			// 1.5 seconds by default.
			yield return CoroutineLibrary.wait(duration.get(_controller.random));
			this.getInputValues<StoryEventNodeBase>("callback_events").ForEach(_e => _e.doEvent(_controller));
		}

		public override void immidiateEvent(IEventsRunner _controller)
		{
			this.getInputValues<StoryEventNodeBase>("callback_events").ForEach(_e => _e.immidiateEvent(_controller));
		}
	}

	public abstract class StoryEventNodeBase : NodeBase, INodeEventMarker {

        [SerializeField] public int at_char = -1;
        public StoryNodeBase exit;

		/// <summary>
		/// Joins the graph's name and this node's UID with an underscore.
		/// </summary>
		public string event_id => graph.name + "_" + UID.ToString();

		public abstract void immidiateEvent(IEventsRunner _controller);

		public virtual void doEvent(IEventsRunner _controller)
		{
			_controller.startEvent(this, eventCoroutine(_controller));
		}

		public virtual IEnumerator eventCoroutine(IEventsRunner _controller)
		{
			immidiateEvent(_controller);
			yield break;
		}
	}
}
