/*
 * Runs the visuals for the docks region of a case. setUpRegion checks the snapshot type and wires
 * the navigation so each chosen boat position goes through the logic calls and renews the world.
 * It then sets up the fuel gauge, renews once and records the win-condition flags.
 * renewRegionWorld updates reputation, navigation and fuel, using the boat's distance to the docks
 * as the home estimate. It also enables the finish button only while the boat sits on the docks
 * cell. finishCase checks the button gates, shows a timed message while no qualifying role exists,
 * and asks for confirmation when a traitor is in play.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using GaldeRex.Coroutines;
using GaldeRex.Menus;
using BraleRo;
using Localisation;
using static GaldeRex.Coroutines.CoroutineExtensions;
using Audio;

namespace Visual
{
    public class DocksRegionWorldManager : WorldVisualManager, IAmLocalised
    {
        [SerializeField]
        private CaseSelection.CaseSelectionReputationManager reputation_manager;
        [SerializeField]
        private NavigationVisualManager navigation_manager;
        [SerializeField]
        private FuelVisualManager fuel_manager;
        [SerializeField]
        private ConfirmationMenu traitor_confirmation;
        [SerializeField]
        private TMP_Text cant_end_text;
        [SerializeField]
        private BasicMenuController finish_menu;
        [SerializeField]
        private Button finish_case_button;
        [SerializeField]
        private TMP_Text finish_case_text;
        [SerializeField]
        private Image finish_case_background;
        [SerializeField]
        private MenuBase confirmation_menu;

        [Header("Settings")]
        [SerializeField]
        private Sprite on_back;
        [SerializeField]
        private Sprite off_back;

        //Logic Function
        public Action player_end_case;

        //helper
        private bool has_traitor;
        /// <summary>
        /// Latched: each renew ORs in the new check, so once true it stays true.
        /// </summary>
        private bool has_arrested_role;

        private GaldeRex.Coroutines.CoroutineRunner end_text_runner;

        /// <summary>
        /// The English text serves both as the lookup key and as the fallback for the finish label.
        /// </summary>
        private BraleRo.AssetKey localisation_asset => LocalisationHelper.ui_asset;
        private string english_end_case => "Finish Case";
        private string loc_rd_key => "DockUI [rd]";
        private string englishRequireDocks()
        {
            return "Must be at the Docks to finish the case.";
        }

        public override Tutorial.TutorialReferences getTutorialReferences()
        {
            return new Tutorial.TutorialReferences(suspect_list.transform as RectTransform, ratio_manager.transform as RectTransform, board_manager.transform as RectTransform, suspect_list.explanation_trans, pen_manager, rubber_manager, pins_controller, navigation_manager.getLeverTransformForTutorial(), finish_menu.transform as RectTransform);
        }

        //Initialisation
        protected override void setUpRegion(CaseSnapshot _case_snapshot, List<Quirks.CaseQuirkData> _active_quirks, Func<CaseSnapshot> _get_snap, PureLogicCalls _logic_calls, Action<CaseSnapshot> _renew_world, PlayerInput _player_input, ControllerSupport.CaseControllerSupportHandler _controller_handler, AbilityVisualManager _ab_manager)
        {
            // Any other snapshot type is logged and setup stops, leaving the runner and
            // player_end_case unassigned.
            DocksCaseSnapshot snap = _case_snapshot as DocksCaseSnapshot;
            if (snap == null)
            {
                Debug.LogError("Snapshot is not a DocksCaseSnapshot! Docks Region Visuals Manager can only accept DocksCaseSnapshot!");
                return;
            }

            confirmation_menu.setPlayerInput(_player_input);

            //start coroutine runners
            end_text_runner = new CoroutineRunner(this);

            // Captures the world-renew and logic callbacks for endCase; it is null until this line
            // runs.
            player_end_case = () => //renew world to state of having finished case
            {
                _renew_world(_logic_calls.finish_case());
            };

            // Each boat position picked in navigation is sent through move_boat_interaction, and
            // the resulting snapshot renews the whole world.
            navigation_manager.setUp(snap.docks_payload.boat, position => { _renew_world(_logic_calls.move_boat_interaction(position)); }, _controller_handler, _ab_manager);

            ///StartVisual Logic
            fuel_manager.setUp(snap.docks_payload.boat.visual_fuel, snap.docks_payload.boat.visual_max_fuel);
            reputation_manager.setUp();

            // This renew also turns the finish button and the docks ambience on or off.
            renewRegionWorld(_case_snapshot);

            //Check win condition
            has_traitor = _case_snapshot.classification_ratio[RoleClassifications.TRAITOR] > 0;
            // && binds tighter than ||, so this is (evil and arrested) or dead. Example: a dead
            // role of any alignment makes it true.
            has_arrested_role = _case_snapshot.address_occupents.Values.Any((RoleData role) => { return role.getTrueAlignment() == Alignments.EVIL && role.getIsArrested() || role.getIsDead(); });

            //Play Atmo
            AudioHandler.Atmo.playAtmo(Atmo.WAVES);
            AudioHandler.Atmo.playAtmo(Atmo.DOCKS);
        }

        protected override void renewRegionWorld(CaseSnapshot _snap)
        {
            DocksCaseSnapshot snap = _snap as DocksCaseSnapshot;
            if (snap == null)
            {
                Debug.LogError("Snapshot is not a DocksCaseSnapshot! Docks Region Visuals Manager can only accept DocksCaseSnapshot!");
                return;
            }

            DocksBoat boat = snap.docks_payload.boat;

            reputation_manager.changeReputation(snap.docks_payload.reputation);
            navigation_manager.renew(boat);
            // The home estimate is the cardinal distance from the boat to the docks cell; the
            // gauge colours the fuel against it.
            fuel_manager.renew(boat.visual_fuel, CaseHelper.cardinalDistance(boat.position, CaseHelper.getLocationsInPlay(snap.board)[LocationTypes.DOCKS].getBoardPosition()), boat.fuel_hidden);

            // The button is on only while the boat stands on the docks cell.
            if (boat.position == CaseHelper.getLocationsInPlay(snap.board)[LocationTypes.DOCKS].getBoardPosition())
                setFinishCaseButton(true);
            else
                setFinishCaseButton(false);

            has_arrested_role = has_arrested_role || _snap.address_occupents.Values.Any((RoleData role) => { return role.getTrueAlignment() == Alignments.EVIL && role.getIsArrested() || role.getIsDead(); });
        }
        public void finishCase()
        {
            // Returns quietly unless the finish menu is open and the button is enabled.
            if (!finish_menu.is_open || !finish_case_button.interactable)
                return;

            if (!has_arrested_role)
            {
                // Fades the message in over 0.15s, holds it for 1.5s, then fades it out over
                // 0.65s; a new press restarts the chain through the same runner.
                end_text_runner.run(CoroutineLibrary.addCallback(CoroutineLibrary.fade(cant_end_text, 1f, 0.15f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc), () =>
                {
                    end_text_runner.run(CoroutineLibrary.wait(1.5f, () =>
                    {
                        end_text_runner.run(CoroutineLibrary.fade(cant_end_text, 0f, 0.65f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
                    }));
                }));

                return;
            }

            // With a traitor present, endCase runs only through the confirmation menu, and
            // closeMenu is handed over as the other choice.
            if (has_traitor)
                traitor_confirmation.setUpAndOpen(endCase, traitor_confirmation.closeMenu);
            else
                endCase();
        }

        private void endCase()
        {
            // Depends on setUpRegion having assigned the callback.
            player_end_case();
            Debug.Log("Case ended!");
        }

        private void setFinishCaseButton(bool _on)
        {
            if (_on)
            {
                // The docks ambience follows the button state: played when on, stopped when off.
                AudioHandler.Atmo.playAtmo(Atmo.DOCKS);

                finish_case_button.interactable = true;

                finish_case_text.text = LocalisationHelper.checkTranslation(localisation_asset, english_end_case, () => { return english_end_case; });
                finish_case_background.sprite = on_back;
            }
            else
            {
                AudioHandler.Atmo.stopAtmoIfPlaying(Atmo.DOCKS);

                // Uses the "DockUI [rd]" key with the English sentence from englishRequireDocks as
                // fallback.
                finish_case_text.text = LocalisationHelper.checkTranslation(localisation_asset, loc_rd_key, englishRequireDocks);
                finish_case_background.sprite = off_back;

                finish_case_button.interactable = false;
            }
        }
    }
}
