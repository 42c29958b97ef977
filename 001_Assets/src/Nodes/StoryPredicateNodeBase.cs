/*
 * Base class for nodes that answer a yes-or-no question about the story for a given navigator.
 */
using UnityEngine;

namespace Nodes {
	public abstract class StoryPredicateNodeBase : NodeBase, IPredicateNodeMarker
	{
		public StoryNodeBase exit;

		public abstract bool predicateResult(IStoryGraphNavigator _graph_navigator);
	}
}
