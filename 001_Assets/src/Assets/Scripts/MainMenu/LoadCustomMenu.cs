/*
 * Lists the saved custom lead presets as clickable rows and hands the chosen preset back to a
 * caller. setUp must run first: it stores the selection callback, rereads the preset files,
 * destroys the old rows and builds one row per file. Each row gets its index in all_files.
 * onSearch filters rows by name prefix and refreshes the layout. Clicking a row runs onSelection,
 * which loads that file as a CustomLeadPreset and passes it to the callback before closing, or
 * shows a localised error if loading fails.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using GaldeRex.Save;
using GaldeRex.Save.Json;
using GaldeRex.UI;
using UnityEngine;
using BraleRo;
using TMPro;
using Localisation;

namespace MainMenu
{
    public class LoadCustomMenu : MenuBase, IAmLocalised
    {
        [Header("References")]
        [SerializeField]
        private TMP_InputField filter;
        [SerializeField]
        private RectTransform custom_lead_parents;
        [SerializeField]
        private AnimatedLayoutGroup layout_group;
        [SerializeField]
        private TMP_Text error_texts;

        [Header("Prefabs")]
        [SerializeField]
        private LoadCustomElement element_prefab;


        public static string custom_leads_folder { get => SaveCustomMenu.custom_leads_folder; }
        public static string custom_lead_save_ext { get => SaveCustomMenu.custom_lead_save_ext; }

        /// <summary>
        /// Row indices point into this list, so it must stay in the same order until setUp runs
        /// again.
        /// </summary>
        private List<string> all_files = new List<string>();
        private List<LoadCustomElement> all_elements = new List<LoadCustomElement>();
        private System.Action<CustomLeadPreset> on_select;



        public void setUp(System.Action<CustomLeadPreset> _on_select)
        {
            this.on_select = _on_select;

            all_files = FileHandler.getFilesInDirectory(custom_leads_folder, custom_lead_save_ext, true, true).ToList();

            // Destroy all current elements.
            all_elements.destroyAll();

            // Reset our input field.
            filter.SetTextWithoutNotify("");

            // Create all elements.
            for (int i = 0; i < all_files.Count; i++)
            {
                // Only the text after the last '/' is kept, for example "/CustomLeads/Heist.lead"
                // gives "Heist.lead".
                var full_path = all_files[i].Split('/');
                var name = full_path[full_path.Length - 1];

                var element = Instantiate(element_prefab, custom_lead_parents);
                // Dropping the last five characters removes the ".lead" extension, so "Heist.lead"
                // is shown as "Heist". The loop index i is the key that onSelection later uses to
                // find the file.
                element.setUp(i, name.Substring(0, name.Length - 5), "", onSelection);
                all_elements.Add(element);
            }

            // Force the animated layout group to initialise.
            this.layout_group.forceUpdateSequential(all_elements.Count, 0.05f);
            // The list is sized to fit every row plus a 10 unit gap, for example 4 rows of height
            // 50 give 4 * (50 + 10) = 240.
            this.custom_lead_parents.sizeDelta = new Vector2(this.custom_lead_parents.sizeDelta.x, all_elements.Count * ((this.element_prefab.transform as RectTransform).sizeDelta.y + 10));
        }

        public void onSearch(string _input)
        {
            all_elements.ForEach(_el => _el.checkAgainstSearch(_input));
            // Rows hidden by the search still exist, so the layout group is asked to recheck which
            // ones are visible.
            this.layout_group.checkUpdate();
        }

        private void onSelection(int _id)
        {
            // The menu stays open on failure, so the user can choose another preset.
            var save_data = JsonSaveHandler.LoadDataFromSetFolder<CustomLeadPreset>(all_files[_id], true);
            if(save_data.is_some)
            {
                this.on_select.Invoke(save_data.value);
                this.closeMenu();
            }
            else
            {
                this.error_texts.text = LocalisationHelper.checkTranslation(this.localisation_asset, this.loc_error_key, this.englishError);
            }
        }



        #region Localisation

        private string englishError()
        {
            return "Failed to load preset...";
        }



        private AssetKey localisation_asset
        {
            get => LocalisationHelper.misc_asset;
        }

        private string loc_error_key { get => "CustomLeadLoad [error]"; }

        #endregion
    }
}
