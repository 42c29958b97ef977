/*
 * Graph base that looks nodes up by type or UID and hands out unused UIDs for new nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using XNode;

namespace Nodes
{
    public class NodeGraphBase : NodeGraph
    {
        public List<T> fetchNodes<T>() where T : NodeBase
        {
            return nodes.Where(_n => _n is T).Select(_n => _n as T).toListSafe();
        }

        public List<NodeBase> fetchNodes()
        {
            return nodes.Select(_n => _n as NodeBase).toListSafe();
        }

        public T fetchNode<T>(int _uid) where T : NodeBase
        {
            return fetchNode(_uid) as T;
        }

        /// <summary>
        /// Exactly one node must carry the UID; none or several throws ArgumentException naming the
        /// graph.
        /// </summary>
        public NodeBase fetchNode(int _uid)
        {
            List<NodeBase> matches = fetchNodes().Where(_n => _n.UID == _uid).ToList();
            if(matches.Count == 0)
            {
                throw new ArgumentException ($"No matching node found with a UID of '{_uid}' in '{name}'");
            }
            
            if(matches.Count > 1)
            {
                throw new ArgumentException ($"More than one node with a UID of '{_uid}' found in '{name}'... this should not happen!");
            }

            return matches[0];
        }

        /// <summary>
        /// Returns the smallest non-negative UID not already in use. Example: UIDs 0, 1 and 3 give
        /// 2, and an empty graph gives 0.
        /// </summary>
        public int getUniqueIndex()
        {
            int i = 0;
            if(nodes.Count != 0)
            {
                while(nodes.Select(_e => (_e as NodeBase).UID).Contains(i))
                {
                    i++;
                }
            }

            return i;
        }
    }
}
