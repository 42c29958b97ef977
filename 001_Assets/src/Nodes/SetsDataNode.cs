/*
 * Graph node that holds a role set's editor-set name and description text and returns each through
 * a getter.
 */
using UnityEngine;

namespace Nodes.Logic
{
    public class SetsDataNode : NodeBase
    {
        [SerializeField]
        private new string roleSetName;
        [SerializeField, TextArea(5,5)]
        private string roleSetDesctiption;

        public string getName()         { return roleSetName; }
        public string getDescription()  { return roleSetDesctiption; }
    }
}
