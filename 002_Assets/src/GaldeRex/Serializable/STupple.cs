using System;
using UnityEngine;

namespace GaldeRex.Serializable {
	/// <summary> A pair that Unity can serialize (public fields Item1, Item2), used like a Tuple. </summary>
	[Serializable]
	public class STupple<T1, T2> {
		public T1 Item1;
		public T2 Item2;

		public STupple() { }

		public STupple(T1 _item1, T2 _item2) {
			Item1 = _item1;
			Item2 = _item2;
		}

		/// <summary> The pair as a value tuple. </summary>
		public (T1, T2) get() => (Item1, Item2);

		public override string ToString() => $"({Item1}, {Item2})";
	}

	/// <summary> A triple that Unity can serialize (public fields Item1, Item2, Item3), used like a Tuple. </summary>
	[Serializable]
	public class STupple<T1, T2, T3> {
		public T1 Item1;
		public T2 Item2;
		public T3 Item3;

		public STupple() { }

		public STupple(T1 _item1, T2 _item2, T3 _item3) {
			Item1 = _item1;
			Item2 = _item2;
			Item3 = _item3;
		}

		public override string ToString() => $"({Item1}, {Item2}, {Item3})";
	}
}
