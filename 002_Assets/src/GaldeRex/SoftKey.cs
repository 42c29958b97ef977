using System;

namespace GaldeRex {
	/// <summary> A soft key to an asset bundle. BraleRo names it (as AssetBundleKey) but, needing no asset
	/// bundles, uses nothing of it. </summary>
	[Serializable]
	public class SoftKey { }
}
