/*
 * Tracks which region data node was last actioned in a node graph and steps the graph forward from
 * it. The node is held in a Maybe. With no node, tryNext returns false and getSaveNodeId returns
 * no_node_id. The load constructor reverses getSaveNodeId by fetching the node with that id. If
 * fetching throws, it logs the error and falls back to the graph's start node.
 */
using System;
using UnityEngine;
using XNode;
using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;

public class RegionDataGraphNavigator
{
    public System.Random random { get; private set; } = RandomExtensions.freshRandom();
    Maybe<Nodes.Logic.RegionDataNodeBase> last_actioned = new Maybe<Nodes.Logic.RegionDataNodeBase>();
    /// <summary>
    /// Sentinel saved when no node is held; the load constructor turns it back into an empty Maybe.
    /// </summary>
    public const int no_node_id = -101;


    // -- FUNCTIONS --
    public RegionDataGraphNavigator(Nodes.Logic.RegionDataNodeBase _start_node)
    {
        last_actioned = _start_node.maybe();
    }

    public RegionDataGraphNavigator(Nodes.Logic.RegionDataGraph _graph, int _node_id)
    {
        try
        {
            if (_node_id != no_node_id)
            {
                last_actioned = _graph.fetchNode<Nodes.Logic.RegionDataNodeBase>(_node_id).maybe();
            }
            else
            {
                last_actioned = new Maybe<Nodes.Logic.RegionDataNodeBase>();
            }
        }
        catch (Exception _e)
        {
            Debug.LogError($"Loading RegionDataGraphNavigator failed!! Save: {_node_id} || Error: {_e}");
            last_actioned = _graph.fetchStartNode().maybe<Nodes.Logic.RegionDataNodeBase>();
        }
    }

    public void setLastActioned (Nodes.Logic.RegionDataNodeBase _node)
    {
        last_actioned = _node.maybe();
    }

    public bool tryNext ()
    {
        if (!last_actioned.is_some) { return false; }

        return last_actioned.value.nextAction(this);
    }

    public int getSaveNodeId ()
    {
        if (!last_actioned.is_some) { return no_node_id; }

        return last_actioned.value.UID;
    }

    public Nodes.Logic.RegionDataNodeBase getLastActioned () => last_actioned.value;
}
