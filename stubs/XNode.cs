// Stand-in for XNode, the outside node-graph library for Unity (namespace XNode) that the project's graphs
// (StoryNodeGraph, RoleSetsGraph, RegionDataGraph and their nodes) are built on, and that no registry serves.
// It does the part the game walks: a graph holds its nodes; a node's ports are made from its fields marked
// [Input]/[Output] (inherited and private ones too), keyed by field name, plus dynamic ports added by name
// ("field 0", "field 1" ... for a dynamic port list); ports connect both ways, and an input port reads the
// values of its connected outputs, each given by the output's node (GetValue).
// Nothing is drawn: there is no editor, no menu and no node tint here; [NodeEnum] (global namespace, as in
// XNode) only marks a field.
// A graph's data (nodes, their fields, their connections) is built in code: graph.AddNode<T>() or
// AddNode(Type), fields filled (e.g. JsonUtility.FromJsonOverwrite), AddDynamicInput/AddDynamicOutput for
// ports that no field stands behind, then port.Connect(other). Ports are built lazily on first use;
// UpdatePorts() brings them in line with the fields again (e.g. after a dynamic port list was filled).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace XNode
{
	#region [Graph]

	public abstract class NodeGraph : ScriptableObject
	{
		public List<Node> nodes = new List<Node>();

		public T AddNode<T>() where T : Node => (T)AddNode(typeof(T));

		public virtual Node AddNode(Type _type)
		{
			var node = (Node)CreateInstance(_type);
			node.graph = this;
			nodes.Add(node);
			node.UpdatePorts();
			return node;
		}
	}

	#endregion

	#region [Node]

	public abstract class Node : ScriptableObject
	{
		public enum ShowBackingValue { Never, Unconnected }
		public enum ConnectionType { Multiple, Override }
		public enum TypeConstraint { None, Inherited, Strict, InheritedInverse, InheritedAny }

		// The graph owns its nodes; a node's link back is set by AddNode, not read from data.
		[NonSerialized] public NodeGraph graph;

		[NonSerialized] Dictionary<string, NodePort> m_ports;

		Dictionary<string, NodePort> ports
		{
			get
			{
				if (m_ports == null) { m_ports = new Dictionary<string, NodePort>(); UpdatePorts(); }
				return m_ports;
			}
		}

		protected void OnEnable() => Init();

		/// <summary>Called when the node is created or loaded; nodes override it to set themselves up.</summary>
		protected virtual void Init() { }

		/// <summary>The value this node gives out of one of its output ports. Nodes override it.</summary>
		public virtual object GetValue(NodePort _port) => null;

		public virtual void OnCreateConnection(NodePort _from, NodePort _to) { }
		public virtual void OnRemoveConnection(NodePort _port) { }

		#region [Ports]

		/// <summary>Makes the ports agree with the fields marked [Input]/[Output]: adds the missing ones (and one
		/// dynamic port per element of a dynamic port list), drops static ports no field stands behind any more.</summary>
		public void UpdatePorts()
		{
			if (m_ports == null) { m_ports = new Dictionary<string, NodePort>(); }
			var fields = PortField.of(GetType());
			foreach (var stale in m_ports.Values.Where(p => !p.IsDynamic && !fields.Any(f => f.matches(p))).ToList())
			{
				stale.ClearConnections();
				m_ports.Remove(stale.fieldName);
			}
			foreach (var f in fields)
			{
				if (f.dynamic_list)
				{
					int count = f.field.GetValue(this) is IList list ? list.Count : 0;
					for (int i = 0; i < count; i++)
					{
						string name = f.field.Name + " " + i;
						if (!m_ports.ContainsKey(name)) addPort(name, f.value_type, f.direction, f.connection_type, f.type_constraint, true);
					}
				}
				else if (!m_ports.TryGetValue(f.field.Name, out var port) || !f.matches(port))
				{
					port?.ClearConnections();
					addPort(f.field.Name, f.value_type, f.direction, f.connection_type, f.type_constraint, false);
				}
			}
		}

		public NodePort AddDynamicInput(Type _type, ConnectionType _connection_type = ConnectionType.Multiple, TypeConstraint _type_constraint = TypeConstraint.None, string _field_name = null)
			=> addPort(_field_name ?? freeName("dynamicInput_"), _type, NodePort.IO.Input, _connection_type, _type_constraint, true);

		public NodePort AddDynamicOutput(Type _type, ConnectionType _connection_type = ConnectionType.Multiple, TypeConstraint _type_constraint = TypeConstraint.None, string _field_name = null)
			=> addPort(_field_name ?? freeName("dynamicOutput_"), _type, NodePort.IO.Output, _connection_type, _type_constraint, true);

		NodePort addPort(string _name, Type _type, NodePort.IO _direction, ConnectionType _connection_type, TypeConstraint _type_constraint, bool _dynamic)
		{
			if (ports.TryGetValue(_name, out var old)) old.ClearConnections();
			var port = new NodePort(_name, _type ?? typeof(object), _direction, _connection_type, _type_constraint, this, _dynamic);
			m_ports[_name] = port;
			return port;
		}

		string freeName(string _prefix)
		{
			int i = 0;
			while (ports.ContainsKey(_prefix + i)) i++;
			return _prefix + i;
		}

		public NodePort GetPort(string _field_name) => _field_name != null && ports.TryGetValue(_field_name, out var port) ? port : null;
		public NodePort GetInputPort(string _field_name) => GetPort(_field_name) is NodePort port && port.IsInput ? port : null;
		public NodePort GetOutputPort(string _field_name) => GetPort(_field_name) is NodePort port && port.IsOutput ? port : null;
		public bool HasPort(string _field_name) => GetPort(_field_name) != null;

		#endregion

		#region [Port fields]

		// The fields of a node type that stand behind ports, found once per type.
		sealed class PortField
		{
			static readonly Dictionary<Type, List<PortField>> s_cache = new Dictionary<Type, List<PortField>>();

			public FieldInfo field;
			public NodePort.IO direction;
			public ConnectionType connection_type;
			public TypeConstraint type_constraint;
			public bool dynamic_list;
			public Type value_type;

			public bool matches(NodePort _port) =>
				_port.fieldName == field.Name && _port.direction == direction && _port.ValueType == value_type
				&& _port.connectionType == connection_type && _port.typeConstraint == type_constraint;

			public static List<PortField> of(Type _type)
			{
				lock (s_cache)
				{
					if (s_cache.TryGetValue(_type, out var found)) return found;
					var list = new List<PortField>();
					var names = new HashSet<string>();
					for (var t = _type; t != null && t != typeof(Node); t = t.BaseType)
					{
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							var input = f.GetCustomAttribute<InputAttribute>();
							var output = f.GetCustomAttribute<OutputAttribute>();
							if ((input == null && output == null) || !names.Add(f.Name)) continue;
							bool dynamic_list = input?.dynamicPortList ?? output.dynamicPortList;
							list.Add(new PortField
							{
								field = f,
								direction = input != null ? NodePort.IO.Input : NodePort.IO.Output,
								connection_type = input?.connectionType ?? output.connectionType,
								type_constraint = input?.typeConstraint ?? output.typeConstraint,
								dynamic_list = dynamic_list,
								value_type = dynamic_list ? elementType(f.FieldType) : f.FieldType,
							});
						}
					}
					s_cache[_type] = list;
					return list;
				}
			}

			static Type elementType(Type _list_type) =>
				_list_type.IsArray ? _list_type.GetElementType()
				: _list_type.IsGenericType ? _list_type.GetGenericArguments()[0]
				: typeof(object);
		}

		#endregion
	}

	#endregion

	#region [Port]

	public class NodePort
	{
		public enum IO { Input, Output }

		readonly List<NodePort> m_connections = new List<NodePort>();

		public NodePort(string _field_name, Type _type, IO _direction, Node.ConnectionType _connection_type, Node.TypeConstraint _type_constraint, Node _node, bool _dynamic)
		{
			fieldName = _field_name;
			ValueType = _type;
			direction = _direction;
			connectionType = _connection_type;
			typeConstraint = _type_constraint;
			node = _node;
			IsDynamic = _dynamic;
		}

		public string fieldName { get; }
		public Node node { get; }
		public IO direction { get; }
		public Node.ConnectionType connectionType { get; }
		public Node.TypeConstraint typeConstraint { get; }
		public Type ValueType { get; }
		public bool IsDynamic { get; }
		public bool IsInput => direction == IO.Input;
		public bool IsOutput => direction == IO.Output;

		public List<NodePort> GetConnections() => new List<NodePort>(m_connections);
		public bool IsConnectedTo(NodePort _port) => m_connections.Contains(_port);

		#region [Connecting]

		/// <summary>An input and an output can connect when each one's type constraint allows the other's type.</summary>
		public bool CanConnectTo(NodePort _port)
		{
			if (_port == null || _port == this || _port.direction == direction) return false;
			var input = IsInput ? this : _port;
			var output = IsInput ? _port : this;
			return allows(input.typeConstraint, input.ValueType, output.ValueType)
				&& allows(output.typeConstraint, input.ValueType, output.ValueType);
		}

		static bool allows(Node.TypeConstraint _constraint, Type _input, Type _output) => _constraint switch
		{
			Node.TypeConstraint.Inherited => _input.IsAssignableFrom(_output),
			Node.TypeConstraint.Strict => _input == _output,
			Node.TypeConstraint.InheritedInverse => _output.IsAssignableFrom(_input),
			Node.TypeConstraint.InheritedAny => _input.IsAssignableFrom(_output) || _output.IsAssignableFrom(_input),
			_ => true,
		};

		/// <summary>Connects both ways; an Override port drops its old connection first.</summary>
		public void Connect(NodePort _port)
		{
			if (_port == null || IsConnectedTo(_port)) return;
			if (!CanConnectTo(_port))
			{
				Debug.LogWarning($"Cannot connect port '{fieldName}' of {node?.name} to port '{_port.fieldName}' of {_port.node?.name}");
				return;
			}
			if (connectionType == Node.ConnectionType.Override) ClearConnections();
			if (_port.connectionType == Node.ConnectionType.Override) _port.ClearConnections();
			m_connections.Add(_port);
			_port.m_connections.Add(this);
			node?.OnCreateConnection(this, _port);
			_port.node?.OnCreateConnection(this, _port);
		}

		public void Disconnect(NodePort _port)
		{
			if (_port == null) return;
			bool removed = m_connections.Remove(_port) | _port.m_connections.Remove(this);
			if (!removed) return;
			node?.OnRemoveConnection(this);
			_port.node?.OnRemoveConnection(_port);
		}

		public void ClearConnections()
		{
			foreach (var port in m_connections.ToList()) Disconnect(port);
		}

		#endregion

		#region [Values]

		/// <summary>What an output gives: its node's GetValue(this). An input gives nothing.</summary>
		public object GetOutputValue() => IsInput ? null : node.GetValue(this);

		public object[] GetInputValues() => m_connections.Select(p => p.GetOutputValue()).ToArray();

		/// <summary>One value per connection; a value that is not a T stands as default(T).</summary>
		public T[] GetInputValues<T>() => GetInputValues().Select(v => v is T value ? value : default).ToArray();

		#endregion
	}

	#endregion

	#region [Attributes]

	/// <summary>Marks a node's field as an input port named after the field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class InputAttribute : Attribute
	{
		public Node.ShowBackingValue backingValue;
		public Node.ConnectionType connectionType;
		public Node.TypeConstraint typeConstraint;
		public bool dynamicPortList;

		public InputAttribute(Node.ShowBackingValue _backing_value = Node.ShowBackingValue.Unconnected, Node.ConnectionType _connection_type = Node.ConnectionType.Multiple, Node.TypeConstraint _type_constraint = Node.TypeConstraint.None, bool _dynamic_port_list = false)
		{
			backingValue = _backing_value;
			connectionType = _connection_type;
			typeConstraint = _type_constraint;
			dynamicPortList = _dynamic_port_list;
		}
	}

	/// <summary>Marks a node's field as an output port named after the field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class OutputAttribute : Attribute
	{
		public Node.ShowBackingValue backingValue;
		public Node.ConnectionType connectionType;
		public Node.TypeConstraint typeConstraint;
		public bool dynamicPortList;

		public OutputAttribute(Node.ShowBackingValue _backing_value = Node.ShowBackingValue.Never, Node.ConnectionType _connection_type = Node.ConnectionType.Multiple, Node.TypeConstraint _type_constraint = Node.TypeConstraint.None, bool _dynamic_port_list = false)
		{
			backingValue = _backing_value;
			connectionType = _connection_type;
			typeConstraint = _type_constraint;
			dynamicPortList = _dynamic_port_list;
		}
	}

	#endregion
}

/// <summary>XNode's marker for enum fields drawn inside a node; it is declared outside the XNode namespace,
/// as the project's node files use it without importing XNode. Nothing is drawn here.</summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class NodeEnumAttribute : PropertyAttribute { }
