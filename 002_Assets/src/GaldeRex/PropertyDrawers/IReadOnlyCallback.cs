namespace GaldeRex.PropertyDrawers {
	/// <summary> Inspector only: marks an asset whose read-only fields the inspector draws. </summary>
	public interface IReadOnlyCallback { }
}
