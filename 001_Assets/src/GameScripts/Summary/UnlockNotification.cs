/*
 * Shows the end-of-run unlock popup after a region tiers up. openWithNotification checks, in
 * order, whether the new tier unlocks the casino, the docks or the syndicate, and shows a
 * region-unlocked message for the first match. Otherwise it shows the roles the tier newly adds.
 * All texts go through LocalisationHelper, with the English functions below as fallbacks.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.UI;
using BraleRo;
using Localisation;
using Nodes.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Summary {
    public class UnlockNotification : MenuBase, IAmLocalised {
        [SerializeField] private RegionsSO regions_data;
        [SerializeField] private RoleVisualDataSO roles_data;
        [Header("References")]
        [SerializeField] private TMP_Text notification_text;
        [SerializeField] private TMP_Text extra_text;
        [SerializeField] private AnimatedLayoutGroup unlocked_roles_layout;
        [SerializeField] private Button on_close_select;
        [Header("Prefabs")]
        [SerializeField] private PrimeSuspectVisual unlocked_roles_prefab;

        public void openWithNotification(Regions _region, int _tier) {
            if (_region == Regions.OFFICE && _tier == Save.GameMetaData.casino_unlock_tier) {
                openWithUnlockedNotification(Regions.CASINO);
                return;
            }

            if (_region == Regions.CASINO && _tier == Save.GameMetaData.docks_unlock_tier) {
                openWithUnlockedNotification(Regions.DOCKS);
                return;
            }

            // The syndicate unlocks when docks is above tier 1 and the summed tiers exactly hit
            // the threshold, or when docks has just reached tier 2 with the sum at or past it. For
            // example, if another region pushes the sum past the threshold while docks is still
            // tier 1, roles are shown now and the syndicate message comes when docks reaches tier
            // 2.
            if (GameHandler.MetaData.getTierOfRegion(Regions.DOCKS) > 1 && (GameHandler.MetaData.getSummedTiers() == Save.GameMetaData.syndicate_unlock_tier ||(_region == Regions.DOCKS && _tier == 2 && GameHandler.MetaData.getSummedTiers() >= Save.GameMetaData.syndicate_unlock_tier))) { 
                openWithUnlockedNotification(Regions.SYNDICATE);
                return;
            }

            openWithUnlockedRoles(_region,_tier);
        }

        private void openWithUnlockedRoles(Regions _region, int _tier) {
            RegionDataSO region_data = regions_data[_region];
            // New roles are those in any role set of this tier that tier _tier - 1 did not already
            // allow. The HashSet drops roles shared by several sets.
            List<Roles> previous_roles = region_data.getAvailableRoles(_tier - 1);
            List<Roles> new_roles = region_data.getSetOfTier(_tier)
                .Aggregate(new HashSet<Roles>(), (_a, _s) => _a.addRange(_s.getSetRoles().Where(_r => !previous_roles.Contains(_r)))).ToList();
            // Only the first five new roles get a visual.
            for (int i = 0; i < new_roles.Count && i < 5; i++) {
                PrimeSuspectVisual visual = Instantiate(unlocked_roles_prefab, unlocked_roles_layout.transform);
                visual.setUp(new_roles[i],roles_data);
            }
            notification_text.text = LocalisationHelper.checkTranslation(localisation_asset,loc_roles_unlocked_key,englishRolesUnlocked);
            // Cleared because only the region message uses the second line.
            extra_text.text = string.Empty;
            
            openMenu();
        }

        private string englishRolesUnlocked() {
            return "ROLES UNLOCKED!";
        }

        private void openWithUnlockedNotification(Regions _unlocked) {
            notification_text.text = LocalisationHelper.checkTranslation(localisation_asset,loc_region_unlocked_key,englishRegionUnlocked);
            extra_text.text = LocalisationHelper.checkTranslationWithData(localisation_asset, loc_region_the_key, englishTheRegion,
                regions_data[_unlocked].region_name, true);
            openMenu();

        }

        private string englishRegionUnlocked() {
            return "REGION UNLOCKED!";
        }

        private string englishTheRegion(string _d1) {
            // For example, a region name "Docks" becomes "THE DOCKS!".
            return $"THE {_d1.ToUpper()}!";
        }

        /// <summary>
        /// With a gamepad, focus moves to on_close_select, so navigation carries on after the popup
        /// closes.
        /// </summary>
        protected override void onMenuClosed() {
            base.onMenuClosed();
            if (GameHandler.instance.using_gamepad) {
                on_close_select.Select();
            }
        }

        private AssetKey localisation_asset => LocalisationHelper.misc_asset;
        private string loc_roles_unlocked_key => "Sum [rls_unlock]";
        private string loc_region_unlocked_key => "Sum [rg_unlock]";
        private string loc_region_the_key => "Sum [rg_the]";
    }
}
