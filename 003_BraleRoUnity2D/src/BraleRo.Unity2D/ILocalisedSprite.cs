namespace BraleRo {
	/// <summary>
	/// Marks a script whose sprite is localised (see <see cref="LocalisedStaticVisualBase{T}"/>)
	/// </summary>
	public interface ILocalisedSprite {
	}
}
