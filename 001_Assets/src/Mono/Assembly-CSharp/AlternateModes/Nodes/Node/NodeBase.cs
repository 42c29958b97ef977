/*
 * Base for xNode nodes in these graphs, adding an integer UID and typed helpers that read the
 * nodes linked to a port. GetValue returns the node itself, so an input port's values are the
 * upstream nodes. The list helpers rely on ports named with a numeric suffix counting from 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;
using XNode;

namespace Nodes
{
    public abstract class NodeBase : Node
    {
        /// <summary>
        /// Stays -1 until setup assigns an id, such as one from NodeGraphBase.getUniqueIndex.
        /// </summary>
        [HideInInspector] public int UID = -1;

        public NodeBase setup(int _uid)
        {
            UID = _uid;
            return this;
        }
        
        /// <summary>
        /// Returning the node lets getInputValues hand back the connected nodes rather than
        /// computed data.
        /// </summary>
        public override object GetValue(NodePort port) {
            return this;
        }

        public List<T> getListInputValues<T>(string _port_name) where T : NodeBase
        {
            return getListValues<T>(_port_name, (_n) => getInputValues<T>(_n));
        }

        public List<T> getListOutputValues<T>(string _port_name) where T : NodeBase
        {
            return getListValues<T>(_port_name, (_n) => getOutputValues<T>(_n));
        }

        /// <summary>
        /// Probes "name 0", "name 1" and so on, stopping at the first missing index, and takes only
        /// the first node on each port; empty ports are skipped. Example: with ports "events 0",
        /// "events 1" and "events 3", only the first two are read.
        /// </summary>
        private List<T> getListValues<T>(string _port_name, Func<string, List<T>> _get_value) where T : NodeBase
        {
            List<T> values = new List<T>();
            string format = _port_name + " {N}";
            bool bad = false;
            int i = 0;
            while(!bad)
            {
                string name = format.Replace("{N}", i.ToString());
                bad = !HasPort(name);
                if(!bad)
                {
                    List<T> v = _get_value(name);
                    if(v.Count != 0)
                    {
                        values.add(v[0]);
                    }
                }

                i++;
            }

            return values;
        }

        /// <summary>
        /// A missing port throws ArgumentException; null entries are removed from the result.
        /// </summary>
        public List<T> getInputValues<T>(string _port_name) where T : NodeBase
        {
            NodePort port = GetInputPort(_port_name);
            if (port is null)
            {
                throw new ArgumentException($"Input Port with name {_port_name} not found!");
            }

            return port.GetInputValues<T>().Where(_a => _a != null).ToList();
        }

        /// <summary>
        /// Only the first connected node is returned; extra connections are ignored.
        /// </summary>
        public Maybe<T> tryGetInputValue<T>(string _port_name) where T : NodeBase
        {
            List<T> values = getInputValues<T>(_port_name);
            if(values.Count > 0)
            {
                return values[0].maybe();
            }

            return new Maybe<T>();
        }

        public List<T> getOutputValues<T>(string _port_name) where T : NodeBase
        {
            NodePort port = GetOutputPort(_port_name);

            if (port is null)
            {
                throw new ArgumentException($"Output Port with name {_port_name} not found!");
            }

            // Output ports are read through each connection's owning node; nodes not of type T
            // become null and are dropped.
            List<NodePort> connections = port.GetConnections();
            if (connections.Count == 0)
            {
                return new List<T>();
            }
            
            List<T> t_list = connections.Select(_e => _e.node).ToList().Select(_a => _a as T).ToList();
            return t_list.Where(_t => _t != null).ToList();
        }

        public Maybe<T> tryGetOutputValue<T>(string _port_name) where T : NodeBase
        {
            List<T> values = getOutputValues<T>(_port_name);
            if (values.Count > 0)
            {
                return values[0].maybe();
            }

            return new Maybe<T>();
        }
        
    }
}
