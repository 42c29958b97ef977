using UnityEngine;
using TMPro;

namespace BraleRo {
	/// <summary>
	/// Script which the user will set a translation key then it will get the relevant translation for the language
	/// </summary>
	public class LocalisedStaticText : MonoBehaviour, IAmLocalised {
		#region Inspector Variables
		[SerializeField]
		protected TMP_Text text;
		[SerializeField]
		protected AssetKey asset;
		[SerializeField]
		protected string key;
		[SerializeField]
		protected bool allow_asset_loading = true;
		#endregion Inspector Variables

		#region Monobehaviour Functions
		/// <summary>
		/// Runs in Start, after the Awake of objects in the scene, the handler's included. The text
		/// is translated once, so a later language change does not update it.
		/// </summary>
		protected virtual void Start() {
			// if we need to translate
			if(BraleRoHandler.needs_translation) {
				translateText();
			}
		}
		#endregion Monobehaviour Functions

		#region Other Functions
		/// <summary>
		/// Replaces the string in the text with the translation
		/// </summary>
		protected virtual void translateText() {
			BraleRoHandler.instance.tryTranslate(asset, key, (string _translation) => {
				text.text = _translation;
			}, allow_asset_loading);
		}


		private void Reset() {
			text = GetComponent<TMP_Text>();

			if(text == null) {
				return;
			}

			// The editor default key is the text cut to 15 characters. For example, "Press any key
			// to start" gives "Press any key t".
			key = text.text.Length < 15 ? text.text : text.text.Substring(0, 15);
		}
		#endregion Other Functions
	}
}
