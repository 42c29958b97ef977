/*
 * Shows the current language's sprite on a UI Image, then resizes the Image as chosen in the
 * inspector. The base class's Start asks the handler for the sprite only when a translation is
 * needed, and passes any sprite found to setSprite.
 */
using GaldeRex.Extensions.Unity;
using GaldeRex.PropertyDrawers;
using UnityEngine;
using UnityEngine.UI;

namespace BraleRo {
	public class LocalisedStaticImage : LocalisedStaticVisualBase<Image> {
		public enum ResizeBehaviour { NONE, SET_NATIVE_SIZE, RESIZE_ORIGINAL, RESIZE_CUSTOM }
		#region Static Image Fields
		[Header("Image Settings"), SerializeField]
		private ResizeBehaviour resize_behaviour = ResizeBehaviour.RESIZE_ORIGINAL;
		/// <summary>
		/// Only the RESIZE_CUSTOM case reads max_size. The other behaviours ignore it.
		/// </summary>
		[SerializeField, ConditionalField("resize_behaviour", false, ResizeBehaviour.RESIZE_CUSTOM)]
		private Vector2 max_size;
		#endregion

		protected override void setSprite(Sprite _sprite) {
			visual.sprite = _sprite;

			switch (resize_behaviour) {
				case ResizeBehaviour.NONE:
					break;
				case ResizeBehaviour.SET_NATIVE_SIZE:
					visual.SetNativeSize();
					break;
				case ResizeBehaviour.RESIZE_ORIGINAL:
					visual.sizeToFit();
					break;
				case ResizeBehaviour.RESIZE_CUSTOM:
					visual.sizeToFit(max_size);
					break;
				default:
					Debug.LogError($"No resizebehaviour set for {resize_behaviour}!");
					break;
			}
		}

		protected override Sprite getSprite(Image _visual) => visual.sprite;
	}
}
