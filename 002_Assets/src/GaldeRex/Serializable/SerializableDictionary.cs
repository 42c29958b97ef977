using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GaldeRex.Serializable {
	/// <summary> A dictionary that Unity can serialize: the keys and the values are kept in two parallel lists
	/// (what JsonUtility and the inspector write and read), and a Dictionary indexes them for the lookups.
	/// The index is rebuilt from the lists whenever they were replaced or filled from outside (after a
	/// deserialization). </summary>
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> {
		[SerializeField] private List<TKey> keys = new List<TKey>();
		[SerializeField] private List<TValue> values = new List<TValue>();

		[NonSerialized] private Dictionary<TKey, int> m_index;
		[NonSerialized] private List<TKey> m_indexed_keys;
		[NonSerialized] private int m_indexed_count = -1;

		public SerializableDictionary() { }

		public SerializableDictionary(IEnumerable<KeyValuePair<TKey, TValue>> _pairs) {
			foreach (KeyValuePair<TKey, TValue> pair in _pairs)
				this[pair.Key] = pair.Value;
		}

		#region [Index]
		/// <summary> Index from key to position in the lists, rebuilt when the lists changed behind its back. </summary>
		private Dictionary<TKey, int> index {
			get {
				if (keys == null)
					keys = new List<TKey>();
				if (values == null)
					values = new List<TValue>();
				if (m_index == null || !ReferenceEquals(m_indexed_keys, keys) || m_indexed_count != keys.Count)
					rebuildIndex();
				return m_index;
			}
		}

		private void rebuildIndex() {
			// a key without a value (lists of different lengths after editing) is dropped, as is a repeated key (the last one wins)
			if (values.Count < keys.Count)
				keys.RemoveRange(values.Count, keys.Count - values.Count);
			else if (values.Count > keys.Count)
				values.RemoveRange(keys.Count, values.Count - keys.Count);

			m_index = new Dictionary<TKey, int>();
			for (int i = 0; i < keys.Count; i++) {
				if (keys[i] == null)
					continue;
				m_index[keys[i]] = i;
			}
			if (m_index.Count != keys.Count) {
				List<TKey> new_keys = new List<TKey>();
				List<TValue> new_values = new List<TValue>();
				for (int i = 0; i < keys.Count; i++) {
					if (keys[i] == null || m_index[keys[i]] != i)
						continue;
					new_keys.Add(keys[i]);
					new_values.Add(values[i]);
				}
				keys = new_keys;
				values = new_values;
				m_index = new Dictionary<TKey, int>();
				for (int i = 0; i < keys.Count; i++)
					m_index[keys[i]] = i;
			}
			m_indexed_keys = keys;
			m_indexed_count = keys.Count;
		}
		#endregion

		#region [Dictionary API]
		public TValue this[TKey _key] {
			get {
				if (index.TryGetValue(_key, out int i))
					return values[i];
				throw new KeyNotFoundException($"The key '{_key}' was not present in the SerializableDictionary.");
			}
			set {
				if (index.TryGetValue(_key, out int i)) {
					values[i] = value;
					return;
				}
				add(_key, value);
			}
		}

		public int Count => index.Count;

		public List<TValue> Values {
			get {
				_ = index;
				return new List<TValue>(values);
			}
		}

		public bool ContainsKey(TKey _key) => index.ContainsKey(_key);

		private void add(TKey _key, TValue _value) {
			if (_key == null)
				throw new ArgumentNullException(nameof(_key));
			Dictionary<TKey, int> idx = index;
			keys.Add(_key);
			values.Add(_value);
			idx[_key] = keys.Count - 1;
			m_indexed_count = keys.Count;
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			_ = index;
			// a snapshot, so that the loop body may change the dictionary like the game does with plain copies
			List<KeyValuePair<TKey, TValue>> pairs = new List<KeyValuePair<TKey, TValue>>(keys.Count);
			for (int i = 0; i < keys.Count; i++)
				pairs.Add(new KeyValuePair<TKey, TValue>(keys[i], values[i]));
			return pairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		#endregion
	}
}
