/*
 * Coordinates the level editor around the Case being built. setUp creates a fresh case of a given
 * type with an empty board, while setUpFromCase loads an existing case and fills the board and
 * suspect list from its pregame snapshot. Edits arrive through setBoard, setSuspectList and
 * setSpecial, and each writes into creating_case and then calls onLevelUpdate. onLevelUpdate
 * reruns the ratio, suspect list and board checks and enables the play and save buttons only when
 * all three pass. The check methods wrap the validation factories over a fresh snapshot, and
 * playCase and saveCase do nothing while the buttons are disabled.
 */
using CaseCreation;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Save;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace LevelEditor
{
    public class LevelEditorManager : MonoBehaviour
    {
        /// <summary>
        /// Null until setUp or setUpFromCase runs, and nearly every other method reads it.
        /// </summary>
        public Case creating_case { get; private set; }
        public Vector2Int board_size { get; private set; }

        [Header("References")]
        [SerializeField]
        private RectTransform background_parent;
        [SerializeField]
        private LERatio ratio;
        [SerializeField]
        private LEBoardManager board_manager;
        [SerializeField]
        private LESuspectList suspect_list;
        [SerializeField]
        private CanvasGroup button_group;
        [SerializeField]
        private LEAdderMenu adder_menu;
        [SerializeField]
        private LERoleInfoMenu info_menu;

        [Header("Event Calls")]
        [SerializeField]
        private UnityEvent<LevelEditorManager, bool> onSetUp;
        [SerializeField]
        private UnityEvent<CaseSnapshot> onUpdate;

        #region Set Up

        private void setUpReferences(PlayerInput _input)
        {
            adder_menu.setPlayerInput(_input);
            info_menu.setPlayerInput(_input);
        }

        public void setUpFromCase(Case _case, PlayerInput _input)
        {
            setUpReferences(_input);
            board_size = _case.board_size;
            creating_case = _case;

            // The snapshot supplies the saved board and true suspect list, and board_size is set
            // earlier because populateEmpty needs it. The method ends with onLevelUpdate so the
            // checks and button state reflect the loaded case.
            var snap = _case.pregameSnap();

            board_manager.populateEmpty(board_size, _input);
            board_manager.setUpBoard(snap.board);
            suspect_list.setUpFromExisting(snap.true_suspect_list);
            onSetUp.Invoke(this, true);

            onLevelUpdate();
        }

        /// <summary>
        /// An unhandled case type throws ArgumentException after the input references and
        /// board_size are set but before the board is built.
        /// </summary>
        public void setUp(CaseType _type, Vector2Int _board_size, PlayerInput _input)
        {
            setUpReferences(_input);
            board_size = _board_size;

            //Check the case type
            creating_case = _type switch
            {
                CaseType.CLOCK => new ClockCase(this, _board_size),
                CaseType.CASINO => new CasinoCase(this, _board_size),
                CaseType.DOCKS => new DocksCase(this, _board_size),
                _ => throw new ArgumentException("No constructor set up for case type " + _type + "!")
            };
            
            board_manager.populateEmpty(board_size, _input);
            //Need to manually update the ratio as setting the case does not inflict an onLevelUpdate() call
            ratio.updateRatio(CaseHelper.getEmptyRatio());
            suspect_list.setUp();

            // An empty case starts with play and save disabled, and they turn on only once
            // onLevelUpdate finds everything valid.
            button_group.interactable = false;
            button_group.blocksRaycasts = false;

            onSetUp.Invoke(this, false);
            GameHandler.instance.setLevelEditorCase(creating_case, false);
        }

        #endregion Set Up

        #region Setter Events

        public void setBoard(Dictionary<Vector2Int, Either<LEBoardRole, LEBoardLocation>> _board)
        {
            // Starts from an empty board of board_size. Each editor cell holding a role or a
            // location gets its facade wrapped as an Either inside a Maybe, and every other cell
            // keeps the empty board's value.
            var board = CaseHelper.getEmptyBoard(board_size);

            foreach(var kvp in _board)
            {
                if(kvp.Value.is_a)
                {
                    board[kvp.Key] = kvp.Value.maybe_a.value.facade.toEitherA<RoleData, LocationData>().maybe();
                }
                else if(kvp.Value.is_b)
                {
                    board[kvp.Key] = kvp.Value.maybe_b.value.facade.toEitherB<RoleData, LocationData>().maybe();
                }
            }

            // Taken before the new board is written, so the transformation lookups below see the
            // case's previous state.
            var snap = creating_case.pregameSnap();

            var roles_in_play = CaseHelper.getRolesInPlay(board).Select(_r => _r.Value).ToList();

            var class_mod = new Dictionary<RoleClassifications, int>();

            //Respond to transformations - must be done before the suspect list update in order to get the
            //transformations properly
            var new_veto_list = roles_in_play.Aggregate(new List<Roles>(), (_a,_b) =>
            {
                // For each in-play role, its transformation constraints add the transformed role
                // to the veto list, and its ratio constraints are merged into class_mod by
                // classification.
                foreach(var transform in _b.generation_constraint.getConstraintOfInterface<ITransformationGenerationConstraint>())
                {
                    var tr_maybe = transform.getRoleTransformed(_b.role, snap);
                    if(tr_maybe.is_some)
                    {
                        _a.Add(tr_maybe.value);
                    }
                }

                foreach (var mod in _b.generation_constraint.getConstraintOfInterface<IModifyEditorRatio>())
                {
                    class_mod.increaseOrCreateRange(mod.getModification());
                }

                return _a;
            });

            // Runs before the case's suspect list is set, so the suspect_list passed to the case
            // below already reflects the new board and vetoes.
            suspect_list.updateList(roles_in_play, new_veto_list);
            

            creating_case.setBoardFromLevelEditor(this, board, class_mod);
            creating_case.setSuspectListFromLevelEditor(this, suspect_list.suspect_list);

            onLevelUpdate();
        }

        public void setSuspectList(List<Roles> _roles)
        {
            creating_case.setSuspectListFromLevelEditor(this, _roles);
            onLevelUpdate();
        }

        /// <summary>
        /// If we have randomly generated some special trait, we set the concrete case trait here
        /// </summary>
        /// <param name="_set_special"></param>
        public void setSpecial(Action<LevelEditorManager, Case> _set_special)
        {
            _set_special(this, creating_case);
            onLevelUpdate();
        }

        public void onLevelUpdate()
        {
            var snap = creating_case.pregameSnap();

            // Each later check sits on the left of &&, so all three run even after a failure and
            // each one refreshes its own error display. For example, a bad ratio still lets
            // suspect and board errors show.
            var ratio_good = ratio.updateRatio(snap.classification_ratio);

            ratio_good = suspect_list.checkForErrors() && ratio_good;
            ratio_good = board_manager.checkBoard() && ratio_good;

            button_group.interactable = ratio_good;
            button_group.blocksRaycasts = ratio_good;

            onUpdate.Invoke(snap);
        }

        #endregion Setter Events

        #region Error Checkers for LevelEditor

        //Wrapper around SuspectListFactory.validateSuspectlist()
        // Used to check for and display errors within suspect menu
        public List<ValidationError> checkSuspectList(List<Roles> _suspect_list)
        {
            // Every wrapper takes a fresh snapshot so validation sees the latest board and suspect
            // list.
            var snap = creating_case.pregameSnap();
            return SuspectListFactory.validateSuspectList(creating_case.case_type, snap, _suspect_list);
        }

        //Wrapper around InPlayListFactory.validateInPlayList()
        // Used when we are moving our positions/ breaking addresses to check for errors
        public List<ValidationError> checkInPlayList()
        {
            var snap = creating_case.pregameSnap();
            // Validates the roles of all address occupants as the in-play list.
            return InPlayListFactory.validateInPlayList(creating_case.case_type, snap, snap.address_occupents.Values.Select(_r => _r.role).ToList());
        }

        //Wrappper around BoardPositioningFactory.validateBoard()
        public List<ValidationError> checkBoardPositioning()
        {
            var snap = creating_case.pregameSnap();
            return BoardPositioningFactory.validateBoard(creating_case.case_type, snap.board, snap, creating_case.board_size);
        }

        public List<ValidationError> checkDisguiseErrors()
        {
            var errors = new List<ValidationError>();
            var snap = creating_case.pregameSnap();

            // Occupants without a disguise are skipped. An occupant fails when either its disguise
            // characteristics or the disguise's own generation constraint rejects the disguise.
            // Each failing occupant adds one INVALID_DISGUISE error tied to its role.
            foreach(var kvp in snap.address_occupents)
            {
                //Verify that the disguise location is valid
                if(kvp.Value.getDisguise().is_some)
                {
                    var disg = kvp.Value.getDisguise().value;

                    if(!kvp.Value.getDisguiseCharacteristics(creating_case).validateDisguise(kvp.Value.role, disg, snap)
                        || !disg.generation_constraint.validateDisguise(kvp.Value, creating_case.board_size, kvp.Value.has_bad_info, snap.board, snap.true_suspect_list.ToList()))
                    {
                        errors.Add(new SpecialEEB(SpecialEEB.SpecialErrors.INVALID_DISGUISE).createValidationError(kvp.Value.role));
                    }
                }
            }

            return errors;
        }

        #endregion Error Checkers for LevelEditor

        #region Case Saving and Playing

        public void playCase()
        {
            // Mirrors the button state, so calls from other routes also do nothing while the case
            // is invalid.
            if (!button_group.interactable) return;
            GameHandler.instance.setLevelEditorCase(creating_case, true);
        }

        public void saveCase()
        {
            if (!button_group.interactable) return;

            var _save = creating_case.toSave();
            // JsonUtility writes only the fields it can serialise, and the result is written as
            // EditorCase.level under ./Build/.
            var to_print = JsonUtility.ToJson(_save);

            FileHandler.writeStringToFile(to_print, "EditorCase.level", "./Build/");
        }


        #endregion Case Saving and Playing
    }
}
