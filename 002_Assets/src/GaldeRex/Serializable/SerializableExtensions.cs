/*
 * Converts value tuples, dictionaries and Unity vectors into the project's STupple,
 * SerializableDictionary and serializable vector types, and some of them back. Each element or
 * component is copied into a new instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GaldeRex.Serializable {
    public static class SerializableExtensions {
        public static STupple<T,T2> toSTupple<T,T2>(this System.ValueTuple<T,T2> _val) {
            return new STupple<T, T2>(_val.Item1, _val.Item2);
        }
        public static STupple<T, T2, T3> toSTupple<T, T2, T3>(this System.ValueTuple<T, T2, T3> _val) {
            return new STupple<T, T2, T3>(_val.Item1, _val.Item2, _val.Item3);
        }

        /// <summary>
        /// Copies every pair into a new Dictionary through the indexer, so a repeated key keeps its
        /// last value instead of throwing as Add would.
        /// </summary>
        public static Dictionary<T, T2> unserialize<T, T2>(this SerializableDictionary<T, T2> _dict) {
            Dictionary<T, T2> ret = new Dictionary<T, T2>();
            foreach (KeyValuePair<T, T2> pair in _dict)
                ret[pair.Key] = pair.Value;
            return ret;
        }
        /// <summary>
        /// Builds a new SerializableDictionary, so adding or removing entries in either container
        /// later does not affect the other.
        /// </summary>
        public static SerializableDictionary<T, T2> makeSerializable<T, T2>(this Dictionary<T, T2> _dict) {
            SerializableDictionary<T, T2> ret = new SerializableDictionary<T, T2>();
            foreach (KeyValuePair<T, T2> pair in _dict)
                ret[pair.Key] = pair.Value;
            return ret;
        }
        public static Vector2Int toVector2Int(this STupple<int, int> _tupple) {
            return new Vector2Int(_tupple.Item1, _tupple.Item2);
        }

        public static SerializableVector2 serialize(this Vector2 _v2) {
            return new SerializableVector2(_v2);
        }
        public static SerializableVector3 toSVector3(this Vector3 _v3) {
            return new SerializableVector3(_v3);
        }
        public static SerializableVector2 toSVector2(this Vector3 _v3) {
            return new SerializableVector2(_v3);
        }
        public static Vector3 unserialize(this SerializableVector3 _val) {
            return new Vector3(_val.x, _val.y, _val.z);
        }
    }
}
