/*
 * Updates the clock region's visuals from a clock case snapshot. setUpRegion only performs a first
 * renew. renewRegionWorld moves the clock display forward by the snapshot's visual hours and
 * updates the reputation display. Snapshots of any other type are logged and ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Random = System.Random;
using ControllerSupport;
using Quirks;
using Tutorial;
using static UnityEngine.InputSystem.PlayerInput;
using static UnityEngine.Debug;
using UnityEngine.InputSystem;
using static Tutorial.TutorialReferences;
using GaldeRex;

namespace Visual
{
    public class ClockRegionWorldManager : WorldVisualManager
    {
        [SerializeField] private TimeVisualManager time_manager;
        [SerializeField] private ReputationVisualManager reputation_manager;
        // ------------
        public override TutorialReferences getTutorialReferences()
        {
            // Builds the tutorial anchors from the RectTransforms of the suspect list and the
            // ratio, time, board and reputation managers. It also passes the suspect list's
            // explanation transform and the pen, rubber and pins.
            return new TutorialReferences(suspect_list.transform as RectTransform, ratio_manager.transform as RectTransform,
                                          time_manager.transform as RectTransform, board_manager.transform as RectTransform, 
                                          suspect_list.explanation_trans, reputation_manager.transform as RectTransform, 
                                          pen_manager, rubber_manager, pins_controller);
        }
        // ------------
        // Use this for initialization
        protected override void setUpRegion(CaseSnapshot _case_snapshot, List<CaseQuirkData> _active_quirks, Func<CaseSnapshot> _get_snap, PureLogicCalls _logic_calls, Action<CaseSnapshot> _renew_world, PlayerInput _player_input, CaseControllerSupportHandler _controller_support, AbilityVisualManager _ab_manager)
        {
            renewRegionWorld(_case_snapshot);
        }
        protected override void renewRegionWorld(CaseSnapshot _snap)
        {
            ClockCaseSnapshot _clock_snap = _snap as ClockCaseSnapshot;
            if (_clock_snap == null)
            {
                LogError("Snapshot is not a ClockCaseSnapshot! Clock Region Visuals Manager can only accept ClockCaseSnapshots!");
                return;
            }
            // The hours value comes straight from the snapshot on each renew; this class keeps no
            // time state of its own.
            time_manager.progressTime(_clock_snap.visual_hours_passed);
            // A hidden reputation is hidden along with the snapshot comment. Otherwise
            // unhideReputation is called only when the display is currently hidden.
            if (_clock_snap.reputation_hidden)
            {
                reputation_manager.hideReputation(_clock_snap.reputation_comment);
            }
            else
            {
                if (reputation_manager.reputation_hidden)
                {
                    reputation_manager.unhideReputation();
                }
            }
            // The reputation value and comment are set on every renew, whether the reputation is
            // hidden or not.
            reputation_manager.setReputation(_clock_snap.clock_payload.reputation, _clock_snap.reputation_comment);
        }
        // ------------
        protected override void setUpRegionFromSave() { }
    }
}
