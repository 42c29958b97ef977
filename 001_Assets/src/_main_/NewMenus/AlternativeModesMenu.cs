/*
 * Menu for picking an alternate mode and a region, then starting it. Opening the menu rebuilds the
 * mode dropdown from the unlocked modes and selects the first one. Choosing a mode refills the
 * region dropdown and selects its first region. Choosing a region refreshes the description texts,
 * and onPlay starts the chosen mode.
 */
using AlternateModes;
using GaldeRex.Extensions.Random;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MainMenu
{
    public class AlternativeModesMenu : MenuBase
    {
        [SerializeField]
        [Header("Alt References")]
        private RegionsSO regions_data;
        [SerializeField]
        private TMP_Dropdown modes_dropdown;
        [SerializeField]
        private TMP_Dropdown regions_dropdown;
        [SerializeField]
        private TMP_Text mode_description;
        [SerializeField]
        private TMP_Text extra_description;

        private List<AlternateModeData> modes_data;
        private List<Regions> available_regions;
        private int selected_mode;

        protected override void onMenuOpening()
        {
            base.onMenuOpening();

            modes_data = AlternateModeData.createAllUnlockedModes();
            modes_dropdown.ClearOptions();
            modes_dropdown.AddOptions(modes_data.Select(_m => _m.name).ToList());
            onModeSelection(0);
        }

        public void onModeSelection(int _mode)
        {
            // Clamps to the last mode; with no unlocked modes the index becomes -1 and the lookup
            // below throws.
            selected_mode = Mathf.Min(_mode, modes_data.Count - 1);
            modes_dropdown.SetValueWithoutNotify(selected_mode);
            var mode = modes_data[selected_mode];
            
            regions_dropdown.ClearOptions();
            available_regions = mode.getAvailableRegions();
            regions_dropdown.AddOptions(available_regions.Select(_r => regions_data[_r].region_name).ToList());
            // Setting the value without notify fires no callback, so onRegionSelection is called
            // directly.
            regions_dropdown.SetValueWithoutNotify(0);
            onRegionSelection(0);
        }

        public void onRegionSelection(int _region)
        {
            var mode = modes_data[selected_mode];
            mode_description.text = mode.description;
            // A mode with no recorded stats gets an empty extra description.
            if(!GameHandler.StatsData.alt_modes_stats.ContainsKey(mode.mode_type))
            {
                extra_description.text = "";
                return;
            }
            extra_description.text = mode.getExtraDescription(available_regions[_region], GameHandler.StatsData.alt_modes_stats[mode.mode_type]);
        }

        public void onPlay()
        {
            var mode = modes_data[selected_mode];
            // The dropdown value indexes available_regions because the options were added in the
            // same order.
            var region = available_regions[regions_dropdown.value];
            // Passes the region data, the chosen region's entry from the unserialized progression,
            // and a fresh random generator.
            mode.startMode(region, regions_data, GameHandler.MetaData.getProgressionUnserialized()[region], RandomExtensions.freshRandom());
        }
    }
}
