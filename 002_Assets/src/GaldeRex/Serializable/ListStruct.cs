using System;
using System.Collections.Generic;

namespace GaldeRex.Serializable {
	/// <summary> A list wrapped in a struct, so that Unity can serialize a list of lists. </summary>
	[Serializable]
	public struct ListStruct<T> {
		public List<T> list;
	}
}
