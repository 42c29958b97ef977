/*
 * Builds the lead-choice screen. Start first settles a completed lead. It then either rebuilds the
 * saved choices, or asks a progression manager for three new leads, stores the shown ones in game
 * state and saves. Each lead gets a LeadSelection card at a preset slot, wired to its neighbours
 * for gamepad navigation and to selectLead, which starts the lead and loads GameScene.
 */
using GaldeRex;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using Leads;
using ControllerSupport;
using UnityEngine.InputSystem;

namespace LeadSelection
{
    public class LeadSelectionManager : MonoBehaviour
    {
        [SerializeField]
        private RegionsSO regions_data;
        [Header("References")]
        [SerializeField]
        private FootprintProgressBar progress_bar;
        [SerializeField]
        private RectTransform leads_parent;
        [SerializeField]
        private BaseInputHandler controller_support;
        [Header("Prefabs")]
        [SerializeField]
        private LeadSelection lead_prefab;
        /// <summary>
        /// Per slot, Item1 is the local position and Item2 the z rotation in degrees; the number of
        /// slots caps how many leads are shown.
        /// </summary>
        [Header("Settings")]
        [SerializeField]
        private List<STupple<Vector2, float>> lead_positioning;
        /// <summary>
        /// Filled in slot order; gives both the navigation order and the list saved back as the
        /// state's lead choices.
        /// </summary>
        private List<LeadSelection> choices = new List<LeadSelection>();
        void Start()
        {
            //Check if currently completed a lead, if so resumes to respective clue
            if (GameHandler.State.current_lead.is_some && GameHandler.State.current_lead.value.is_lead_completed)
            {
                // Ending a completed lead is expected to return a clue; if none comes back, this
                // is only logged.
                if (!GameHandler.State.endCurrentLeadWithClue(RandomExtensions.freshRandom()).is_some)
                {
                    Debug.LogError("In lead selection scene, ended lead and did not get back a clue!");
                }
            }
            // When saved choices exist they are rebuilt and Start returns, so no new leads are
            // made and nothing is saved.
            if (GameHandler.State.available_lead_choices.Count > 0)
            {
                setUpLeads(GameHandler.State.available_lead_choices, RandomExtensions.freshRandom(), regions_data[GameHandler.State.current_region].region_name);
                return;
            }
            // The Syndicate region uses its own manager built from the whole state and never asks
            // for new sets; the region's wants-new-set flag is reset either way before leads are
            // made.
            bool should_set_new_leads = GameHandler.MetaData.regionWantsNewSets(GameHandler.State.current_region);
            LeadProgressionManager _manager;
            if (GameHandler.State.current_region == Regions.SYNDICATE)
            {
                _manager = LeadHelper.getSyndicateProgressionManager(GameHandler.State, regions_data);
                should_set_new_leads = false;
            }
            else
            {
                _manager = LeadHelper.getLeadProgressionManager(GameHandler.State.current_region, regions_data);
            }
            GameHandler.MetaData.resetRegionWantsNewSet(GameHandler.State.current_region);
            System.Random _random = RandomExtensions.freshRandom();
            // One Random instance feeds both lead creation and card setup.
            List<Lead> _leads = _manager.createRegionLeads(_random, should_set_new_leads, 3);
            setUpLeads(_leads, _random, _manager.getRegionName());
            // Saves the leads actually shown, which are fewer than those created if
            // lead_positioning has fewer slots.
            GameHandler.State.setLeadChoices(choices.Select(_ls => _ls.getLead()).ToList());
            GameHandler.instance.saveGame(false, "");
        }
        private void setUpLeads(List<Lead> _leads, System.Random _rng, string _region_name)
        {
            for (int i = 0; i < _leads.Count && i < lead_positioning.Count; i++)
            {
                // A single lead is placed in slot 1 rather than slot 0.
                createLeadSelection(lead_positioning[_leads.Count == 1 ? 1 : i], _leads[i], _rng, _region_name);
            }
            setSelectionControllerSupport();
        }
        private void setSelectionControllerSupport()
        {
            for (int i = 0; i < choices.Count; i++)
            {
                // Each card gets the previous and next selectables as neighbours, null at the
                // ends, so navigation runs in slot order with no wrap.
                choices[i].setUpControllerSupport(GameHandler.instance.using_gamepad,
                    i == 0 ? null : choices[i - 1].getSelectable(), i + 1 < choices.Count ? choices[i + 1].getSelectable() : null);
            }
            // With a gamepad, the first card takes focus at once.
            if (GameHandler.instance.using_gamepad)
            {
                choices[0].getSelectable().Select();
            }
        }
        #region Controller Support
        /// <summary>
        /// Tells every card the new device type, and focuses the first card when a gamepad takes
        /// over with nothing selected.
        /// </summary>
        public void onInputDeviceChange(PlayerInput _input)
        {
            choices.ForEach(_c => _c.changeInput(_input.isUsingGamepad()));
            if (_input.isUsingGamepad() && !controller_support.isAnythingSelected())
            {
                choices[0].getSelectable().Select();
            }
        }
        #endregion
        #region LeadSelection Creation
        private LeadSelection createLeadSelection(STupple<Vector2, float> _position, Lead _lead, System.Random _rng, string _region_name)
        {
            LeadSelection _ls = Instantiate(lead_prefab, leads_parent);
            _ls.transform.localPosition = _position.Item1;
            _ls.transform.localEulerAngles = new Vector3(0, 0, _position.Item2);
            // Every card is scaled to 0.75 and handed selectLead as its pick callback.
            _ls.transform.localScale = new Vector3(0.75f, 0.75f);
            _ls.setUpSelection(_lead, _rng, selectLead, _region_name);
            choices.Add(_ls);
            return _ls;
        }
        private void selectLead(Lead _lead)
        {
            // A pick made while a scene transition runs does nothing.
            if (TransitionHandler.instance.is_transitioning)
            {
                return;
            }
            GameHandler.State.startLead(_lead);
            GameHandler.instance.moveToScene("GameScene", true);
        }
        #endregion
    }
}
