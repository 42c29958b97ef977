/*
 * Connects a casino case snapshot to its visual parts: the chips display, the cards and two sets
 * of lights. setUpRegion sets each part up from the snapshot, showing chips without animation,
 * then calls renewRegionWorld. renewRegionWorld pushes chips and cards again and works out whether
 * a new arrest happened since the last renew; both light sets get the same result. onRevealTruth
 * uncovers hidden chips, and the card-selection methods pass straight to the card manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using GaldeRex;
using ControllerSupport;
using Tutorial;
using static GameHandler;
using static UnityEngine.InputSystem.PlayerInput;
using static UnityEngine.Debug;
using UnityEngine.InputSystem;
using static Tutorial.TutorialReferences;
using static GaldeRex.Maybe.MaybeExtensions;

namespace Visual
{
    public class CasinoRegionWorldManager : WorldVisualManager
    {
        // references
        [SerializeField] private CasinoChipsManager chips_manager;
        [SerializeField] private CasinoCardManager card_manager;
        [SerializeField] private CasinoLightsManager chips_lights;
        [SerializeField] private CasinoLightsManager suspect_lights;
        // tutorial references
        [Header("Tutorial References")]
        [SerializeField] private RectTransform cards_parent;
        [SerializeField] private RectTransform cost_multi_parent;
        // ------------
        public override TutorialReferences getTutorialReferences()
        {
            return new TutorialReferences(cost_multi_parent, cards_parent, pen_manager, rubber_manager, pins_controller);
        }
        // ------------
        // Use this for initialization
        protected override void setUpRegion(CaseSnapshot _case_snapshot, List<Quirks.CaseQuirkData> _active_quirks, Func<CaseSnapshot> _get_snap, PureLogicCalls _logic_calls, Action<CaseSnapshot> _renew_world, PlayerInput _player_input, CaseControllerSupportHandler _controller_handler, AbilityVisualManager _ab_manager)
        {
            // make sure snapshot is a casino region snapshot
            if (!(_case_snapshot is CasinoCaseSnapshot _snap))
            {
                // Any other snapshot type is logged and ignored, and the region stays unset.
                LogError("Snapshot is not a CasinoCaseSnapshot! Casino Region Visuals Manager can only accept CasinoCaseSnapshot!");
                return;
            }

            chips_manager.setUp();
            // Chips are shown without animation at first. The setChips call in renewRegionWorld
            // then finds the same amount and visibility and only reports a change of 0.
            chips_manager.setChips(_snap.casino_payload.chips, _snap.casino_payload.chips_hidden, false);
            card_manager.setUp(_snap.casino_payload.left_card, _snap.casino_payload.right_card);
            chips_lights.setUp();
            suspect_lights.setUp();

            renewRegionWorld(_case_snapshot);
        }
        protected override void renewRegionWorld(CaseSnapshot _snap)
        {
            // make sure snapshot is a casino region snapshot
            if (!(_snap is CasinoCaseSnapshot _casino_snap))
            {
                LogError("Snapshot is not a CasinoCaseSnapshot! Casino Region Visuals Manager can only accept CasinoCaseSnapshot!");
                return;
            }
            chips_manager.setChips(_casino_snap.casino_payload.chips, _casino_snap.casino_payload.chips_hidden);
            card_manager.checkRenew(_casino_snap.casino_payload.left_card, _casino_snap.casino_payload.right_card);
            // Starts empty, so both light sets keep their pattern when no new arrest is found.
            GaldeRex.Maybe.Maybe<Alignments> arrested = new GaldeRex.Maybe.Maybe<Alignments>();
            List<KeyValuePair<int, RoleData>> arr_list = _casino_snap.address_occupents.Where(_r => _r.Value.getIsArrested()).ToList();
            // A change in the number of arrested occupants counts as a new arrest. The first
            // arrested address missing from the stored list gives its true alignment to the
            // lights, and then the list is replaced by the current arrested addresses.
            if (arr_list.Count != arrested_adresses.Count)
            {
                arrested = arr_list.Find(_r => !arrested_adresses.Contains(_r.Key)).Value.getTrueAlignment().maybe();

                arrested_adresses = arr_list.Select(_r => _r.Key).ToList();
            }
            chips_lights.renew(_casino_snap, arrested);
            suspect_lights.renew(_casino_snap, arrested);
        }
        // ------------
        protected override void onRevealTruth()
        {
            base.onRevealTruth();
            // Runs after the base reveal and shows the stored chip amount as visible.
            chips_manager.revealTruth();
        }
        // ------------
        public void setUpCardsForSelection(Action<CasinoCardAbilityData> _on_selection)
        {
            card_manager.setUpCardsForSelection(_on_selection);
        }
        public void resetCardSelections()
        {
            card_manager.resetCardSelections();
        }
        // ------------
        // ------------
        // ------------
        private List<int> arrested_adresses = new List<int>();
    }
}
