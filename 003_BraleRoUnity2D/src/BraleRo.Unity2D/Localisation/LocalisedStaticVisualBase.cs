using UnityEngine;


namespace BraleRo {
	/// <summary>
	/// lazy base to not spam the copying and pasting from image <-> spriterendcer
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public abstract class LocalisedStaticVisualBase<T> : MonoBehaviour, ILocalisedSprite {
		#region Visual Fields
		/// <summary>
		/// The component whose sprite subclasses read and write.
		/// </summary>
		[SerializeField] protected T visual;

		[SerializeField]
		protected SpriteAssetKey asset;

		[SerializeField]
		protected string key;
		#endregion Visual Fields

		#region Abstract Functions
		protected abstract void setSprite(Sprite _sprite);
		protected abstract Sprite getSprite(T _visual);
		#endregion Abstract Functions

		#region Monobehaviour Functions
		/// <summary>
		/// Translated once in Start, so a later language change does not update the sprite.
		/// </summary>
		protected virtual void Start() {
			// if we need to translate
			if(BraleRoHandler.needs_translation) {
				translateImage();
			}
		}
		#endregion Monobehaviour Functions

		#region Other Functions
		protected virtual void translateImage() {
			// There is no loading flag, because sprite banks are referenced directly, not loaded
			// from files.
			BraleRoHandler.instance.tryTranslate(asset, key, (Sprite _new_sprite) => {
				setSprite(_new_sprite);
			});
		}
		#endregion Other Functions
	}
}
