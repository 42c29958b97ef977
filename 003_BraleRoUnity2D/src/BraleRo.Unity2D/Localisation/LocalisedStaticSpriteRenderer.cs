/*
 * Puts the current language's sprite on a SpriteRenderer whenever the shared base's Start gets one
 * from the handler.
 */
using UnityEngine;

namespace BraleRo {
	public class LocalisedStaticSpriteRenderer : LocalisedStaticVisualBase<SpriteRenderer> {
		protected override void setSprite(Sprite _sprite) => visual.sprite = _sprite;
		protected override Sprite getSprite(SpriteRenderer _visual) => visual.sprite;
	}
}
