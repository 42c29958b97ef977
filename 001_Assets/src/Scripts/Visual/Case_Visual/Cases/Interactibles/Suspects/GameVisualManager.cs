/*
 * Builds and drives the visual side of a case. setUpWorld stores the logic delegates, creates the
 * world manager prefab for the case type and gives it wrapper methods. Through these, each action
 * the world triggers goes to the logic; the returned snapshot is rendered, checked for a win or
 * loss, and reported through the interaction callback. Every other public method uses the world
 * manager, so setUpWorld must run first.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using ControllerSupport;
using Audio;
using System;
using System.Collections.Generic;

namespace Visual
{
    public class GameVisualManager : MonoBehaviour
    {
        [SerializeField]
        private RegionsVisualsDataSO region_visual_data = null;

        [HeaderAttribute("References")]
        [SerializeField]
        private CaseEndVisualManager case_end_manager = null;

        [SerializeField]
        private Canvas canvas = null;

        [SerializeField]
        private PlayerInput player_input = null;

        [SerializeField]
        private Codex.CodexMenu codex = null;

        [SerializeField]
        private CaseControllerSupportHandler controller_support_handler = null;

        [SerializeField]
        private AbilityVisualManager ability_manager = null;

        [SerializeField]
        private NoteToolsInputsCallback tools_notes_input = null;

        [HeaderAttribute("Settings")]
        [SerializeField]
        private RoleVisualDataSO visuals_data = null;

        private WorldVisualManager world_manager;

        /// <summary>
        /// These logic delegates are copied from PureLogicCalls, and each returns the snapshot
        /// after its action.
        /// </summary>
        public Func<InteractionType, int, CaseSnapshot> do_interaction;

        public Func<int, List<int>, CaseSnapshot> do_ability;

        public Func<int, List<AbilityData>, CaseSnapshot> do_special_ability;

        public Func<LocationData, List<AbilityData>, CaseSnapshot> do_location_ability;

        private Action on_interaction;

        /// <summary>
        /// Valid only after setUpWorld has created the world manager.
        /// </summary>
        public Tutorial.TutorialReferences tutorial_references { get { return world_manager.getTutorialReferences(); } }

        private bool is_tutorial_level = false;
        
        public CaseType case_type { get; private set; }
        public Regions region_type { get; private set; }

        public void setUpWorld(Case _case, Regions _region, CaseSnapshot _case_snapshot, bool _tutorial, PureLogicCalls _logic_calls, Func<CaseSnapshot> _get_snap, Action _on_interact, Action _setup_callback)
        {
            case_type = _case.case_type;
            region_type = _region;

            is_tutorial_level = _tutorial;

            do_interaction = _logic_calls.do_interaction;
            do_ability = _logic_calls.do_ability;
            do_special_ability = _logic_calls.do_special_ability;
            do_location_ability = _logic_calls.do_location_ability;

            on_interaction = _on_interact;

            // The prefab is chosen by case type from the region visual data and parented under
            // this object.
            world_manager = Instantiate(region_visual_data.getWorldManagerPrefab(_case.case_type), transform);
            // As the first sibling, the world is drawn before, and so behind, this object's other
            // UI children.
            world_manager.transform.SetAsFirstSibling();
            // The world receives the private wrappers below plus renewWorld itself, so every
            // snapshot it produces goes through the same rendering and end check.
            world_manager.setUp(canvas, player_input, controller_support_handler, ability_manager, codex, _case_snapshot, _case.board_size, visuals_data, _case.getQuirksAndClues(), doAction, doAbility, doSpecialAbility, doLocationAbility, _get_snap, _logic_calls, renewWorld, _setup_callback);
            world_manager.setUpNoteToolsCallback(tools_notes_input);

            // The end screen is given the world's rect and its buttons for reopening the end menu.
            case_end_manager.setUp(world_manager.transform as RectTransform, world_manager.end_menu_reopen_buttons);
        }

        public void setUpCaseReferences(Case _case)
        {
            world_manager.setUpCaseReferences(_case);
        }

        public void setUpVisualSave()
        {
            world_manager.setUpVisualSave();
        }

        public void checkCaseEnd(CaseSnapshot _snap)
        {
            // Solved is checked first, so a snapshot marked both solved and lost ends as solved; a
            // snapshot marked neither does nothing.
            if(_snap.case_solved == true)
            {
                case_end_manager.onCaseEnd(is_tutorial_level, true, _snap);
                return;
            }

            if(_snap.case_lost == true)
            {
                case_end_manager.onCaseEnd(is_tutorial_level, false, _snap);
            }
        }

        private void doAction(InteractionType _action, int _address)
        {
            // Each wrapper runs its logic call and renders the result in a single step.
            renewWorld(do_interaction.Invoke(_action, _address));
        }

        private void doAbility(int _address, List<int> _targets)
        {
            renewWorld(do_ability.Invoke(_address, _targets));
        }

        private void doSpecialAbility(int _address, List<AbilityData> _data)
        {
            renewWorld(do_special_ability.Invoke(_address, _data));
        }

        private void doLocationAbility(LocationData _location, List<AbilityData> _data)
        {
            renewWorld(do_location_ability.Invoke(_location, _data));
        }

        private void renewWorld(CaseSnapshot _snap)
        {
            // Sound effects requested while the world renews are queued, then played together once
            // it finishes.
            AudioHandler.Sfx.Queuer.resetQueue();
            world_manager.renewWorld(_snap);
            AudioHandler.Sfx.Queuer.playAndEmptyQueue();

            checkCaseEnd(_snap);

            // The interaction callback runs last, after rendering and the end check.
            on_interaction();
        }

        public void revealTruth()
        {
            // The reveal coroutine runs on this component.
            StartCoroutine(world_manager.revealTruth());
        }
    }
}
