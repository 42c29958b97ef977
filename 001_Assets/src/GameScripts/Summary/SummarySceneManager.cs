/*
 * Runs the run-summary scene. Start plays the opening parallax, fills the stats viewer with the
 * run just played, then opens a tier-up notification or gives the gamepad focus, and starts the
 * music. onViewLead builds a LeadFacade for the lead the stats viewer has selected and opens the
 * lead menu, whose LeadViewMenu animates that facade through current_facade. onLeave returns to
 * the main menu scene.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using GaldeRex.UI;
using UnityEngine;
using UnityEngine.UI;
using Audio;
using GaldeRex.Menus;

namespace Summary {
    public partial class SummarySceneManager : MonoBehaviour {
        /// <summary>
        /// Empty until a lead is viewed. LeadViewMenu reads it to animate the facade.
        /// </summary>
        public Maybe<LeadFacade> current_facade { get; private set; } = new Maybe<LeadFacade>();
        [SerializeField] private RegionsSO regions_data;
        [Header("References")]
        [SerializeField] private UnlockNotification unlock_notification;
        [SerializeField] private ParalaxAnimationManager paralax_manager;
        [SerializeField] private RunStatsViewer run_stats;
        [SerializeField] private MenuBase menu;
        [SerializeField] private JiggleButton back_button;
        [SerializeField] private JiggleButton view_lead_button;
        [SerializeField] private MenuBase lead_menu;
        [SerializeField] private RectTransform lead_parent;
        [SerializeField] private List<Image> smoke_images;
        [SerializeField] private Material smoke_mat;
        [Header("Prefabs")]
        [SerializeField] private LeadFacade lead_prefab;

        private void Start() {
            float time = paralax_manager.animateObjects("opening");
            // When previous_run is empty, this converts the newest entry of run_stats, so that
            // list must not be empty.
            GameStats.RunStats stats = GameHandler.StatsData.previous_run.is_some
                ? GameHandler.StatsData.previous_run.value
                : new GameStats.RunStats(GameHandler.StatsData.run_stats[GameHandler.StatsData.run_stats.Count - 1]);
            run_stats.setUpRunStats(stats);
            run_stats.setUpControllerNavigation(back_button);
            
            // Both callbacks are timed off the parallax duration. A 2 second opening, for example,
            // calls onOpeningHalfway at 1 second and swaps the smoke material at 2.
            CoroutineLibrary.start(CoroutineLibrary.wait(time / 2,onOpeningHalfway), this);
            CoroutineLibrary.start(CoroutineLibrary.wait(time,() => {
                smoke_images.ForEach((_s) => {
                    _s.material = smoke_mat;
                    _s.SetMaterialDirty();
                });
            }), this);
            
            // A tier-up in the syndicate region never opens a notification. The back button gets
            // gamepad focus only when no notification opens.
            if (GameHandler.instance.previous_run_tier_up && stats.run_region != Regions.SYNDICATE) {
                unlock_notification.openWithNotification(stats.run_region,Save.SaveHandler.instance.meta_data.getTierOfRegion(stats.run_region));
            }else if (GameHandler.instance.using_gamepad) {
                back_button.Select();
            }

            AudioHandler.Music.playMusic(Music.A_MT);
            if (GameHandler.instance.last_lead_info.is_some) {
                run_stats.setButtonCheck(view_lead_button.gameObject);
            }
        }

        public void onLeave() {
            GameHandler.instance.moveToScene("MainMenuScene",true);
        }

        public void onViewLead() {
            if (!GameHandler.instance.last_lead_info.is_some) {
                return;
            }
            
            List<Leads.Lead> leads = GameHandler.instance.last_lead_info.value;
            if (leads.Count == 0) {
                return;
            }

            // current_lead indexes the stored list directly, without a range check here.
            Leads.Lead lead = leads[run_stats.current_lead];
            
            // Only one facade exists at a time: the previous one is destroyed before a new one is
            // made.
            if (current_facade.is_some) {
                Destroy(current_facade.value.gameObject);
                current_facade = new Maybe<LeadFacade>();
            }
            current_facade = Instantiate(lead_prefab, lead_parent).maybe();
            current_facade.value.setCurrentLead(lead,regions_data[ StaticHelper.fromType(lead.case_type)].region_name);
            // Opened after the facade is set up, because LeadViewMenu's opening reads
            // current_facade.
            run_stats.openNewMenu(lead_menu);
        }

        public void onLeadClose() {
            lead_menu.closeMenu();
        }
    }
}
