using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace BraleRo {
	/// <summary>
	/// Like <see cref="LocalisedStaticText"/> for a dropdown: the user sets one translation key per option, in the options' order,
	/// and each option's text becomes its translation for the language
	/// </summary>
	public class LocalisedStaticDropDown : MonoBehaviour, IAmLocalised {
		#region Inspector Variables
		[SerializeField]
		protected TMP_Dropdown dropdown;
		[SerializeField]
		protected AssetKey asset;
		[SerializeField]
		protected List<string> keys = new List<string>();
		[SerializeField]
		protected bool allow_asset_loading = true;
		#endregion Inspector Variables

		#region Monobehaviour Functions
		protected virtual void Start() {
			// if we need to translate
			if(BraleRoHandler.needs_translation) {
				translateOptions();
			}
		}
		#endregion Monobehaviour Functions

		#region Other Functions
		/// <summary>
		/// Replaces the text of each option that has a key with its translation
		/// </summary>
		protected virtual void translateOptions() {
			for(int i = 0; i < keys.Count && i < dropdown.options.Count; i++) {
				int option = i;
				BraleRoHandler.instance.tryTranslate(asset, keys[i], (string _translation) => {
					dropdown.options[option].text = _translation;
				}, allow_asset_loading);
			}

			dropdown.RefreshShownValue();
		}
		#endregion Other Functions
	}
}
