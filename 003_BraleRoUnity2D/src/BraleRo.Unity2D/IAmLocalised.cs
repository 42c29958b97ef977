namespace BraleRo {
	/// <summary>
	/// Marks a script whose text is localised: <see cref="localisation_asset"/> is the asset its translation keys are found in.<br/>
	/// Implementers usually keep their own (private) <c>localisation_asset</c>; the one here is the first asset.
	/// </summary>
	public interface IAmLocalised {
		AssetKey localisation_asset => new AssetKey(0);
	}
}
