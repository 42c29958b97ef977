/*
 * Story graph asset that finds its single start node and can replay the story up to a given node.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Generic;
using GaldeRex.Maybe;

namespace Nodes
{
	[CreateAssetMenu(menuName = "NodeGraphs/Story Graph")]
	public class StoryNodeGraph : NodeGraphBase
	{
		[SerializeField] private string graph_id;

		/// <summary>
		/// A blank graph_id falls back to the asset name.
		/// </summary>
		public string localisation_graph_id => graph_id == "" ? name : graph_id;

		public StoryStartNode fetchStartNode()
		{
			List<StoryStartNode> _start_nodes = fetchNodes<StoryStartNode>();
			if (_start_nodes.Count != 1)
			{
				throw new System.ArgumentException("There isnt 1 start node in this story graph! There can only be 1 and there must be 1!");
			}
			return _start_nodes[0];
		}

		/// <summary>
		/// Resets the story, walks enter links back to the first node, and reverses the list into
		/// start order. It then replays each earlier node instantly before running the target
		/// normally. The walk ends only at a node with no enter link.
		/// </summary>
		private void fakeRunTo(StoryNodeBase _node, IStoryGraphNavigator _navigator)
		{
			Debug.Log("Fake running!");
			_navigator.resetStory();
			var _node_list = new List<StoryNodeBase>();
			Maybe<StoryNodeBase> _node2 = _node.getPreviousNode();
			while (_node2.is_some)
			{
				_node_list.Add(_node2.value);
				_node2 = _node2.value.getPreviousNode();
			}
			_node_list.Reverse();
			for (int _i = 0; _i < _node_list.Count; _i++)
			{
				_node_list[_i].progressImmidiate(_navigator);
			}
			_node.progress(_navigator);
		}
	}
}
