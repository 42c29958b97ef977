/*
 * Base class for story graph nodes that run in sequence. progress does a node's work and usually
 * calls progressNextAction, which follows the exit output to the next node or ends the story
 * through the navigator. progressImmidiate defaults to progress and is used when nodes are
 * replayed instantly. getPreviousNode follows the enter input backward.
 */
using GaldeRex.Maybe;
using System.Collections.Generic;
using UnityEngine;

namespace Nodes
{
	public abstract class StoryNodeBase : NodeBase
	{
		protected StoryNodeGraph story_graph => graph as StoryNodeGraph;

		public abstract void progress(IStoryGraphNavigator _navigator);

		public virtual void progressImmidiate(IStoryGraphNavigator _navigator)
		{
			progress(_navigator);
		}

		protected bool checkBranch(IStoryGraphNavigator _navigator)
		{
			// Always returns false, so progressNextAction never stops here.
			return false;
		}

		protected virtual void progressNextAction(IStoryGraphNavigator _navigator)
		{
			if (checkBranch(_navigator))
			{
				return;
			}
			Maybe<StoryNodeBase> _next_node = getNextNode(_navigator);
			if (_next_node.is_some)
			{
				_next_node.value.progress(_navigator);
			}
			else
			{
				_navigator.onStoryFinish();
			}
		}

		protected virtual Maybe<StoryNodeBase> getNextNode(IStoryGraphNavigator _navigator)
		{
			return getNextNodeFromOutput(_navigator, "exit");
		}

		protected Maybe<StoryNodeBase> getNextNodeFromOutput(IStoryGraphNavigator _navigator, string _output_name)
		{
			// Output names are field names such as "exit". More than one link logs an error and
			// uses the first; no link gives an empty Maybe.
			List<StoryNodeBase> _node_list = this.getOutputValues<StoryNodeBase>(_output_name);
			if(_node_list.Count == 1)
			{
				return _node_list[0].maybe();
			}
			else if (_node_list.Count > 0)
			{
				Debug.LogError($"Output {_output_name} has multiple story node base! This is not allowed!");
				return _node_list[0].maybe();
			}
			return new Maybe<StoryNodeBase>();
		}

		public virtual Maybe<StoryNodeBase> getPreviousNode()
		{
			List<StoryNodeBase> _node_list = this.getInputValues<StoryNodeBase>("enter");
			if(_node_list.Count == 1)
			{
				return _node_list[0].maybe();
			}
			else if (_node_list.Count > 0)
			{
				// Several enter links are allowed here and are only logged.
				Debug.Log("As several inputs! Getting first previous node.");
				return _node_list[0].maybe();
			}
			return new Maybe<StoryNodeBase>();
		}
	}
}
