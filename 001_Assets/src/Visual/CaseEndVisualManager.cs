/*
 * Drives the screen shown when a case ends. onCaseEnd fills in the title, an extra stat line and
 * the continue button text, then opens the menu, whose open and close animations also slide the
 * board aside and fade the buttons. The player can hide the screen to look at the board. Reopen
 * buttons registered in setUp, which must run first, bring it back through fadeIn. onContinue then
 * uses the stored editor, quick case, solved and tutorial flags to choose between the editor
 * callback, a new quick case, a retry, the lost exit or the normal post-solve callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using BraleRo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Menus;
using GaldeRex.Maybe;
using GaldeRex.Extensions.String;

namespace Visual
{
    public class CaseEndVisualManager : MenuBase, IAmLocalised
    {
        [Header("Case End References"), SerializeField] private CaseHandler case_handler = null;
        [SerializeField] private CanvasGroup button_group = null;
        [SerializeField] private TMP_Text case_end_title_text = null;
        [SerializeField] private TMP_Text case_end_text = null;
        [SerializeField] private TMP_Text continue_button_text = null;
        [SerializeField] private Button continue_button = null;
        [SerializeField] private Button exit_button = null;

        [Header("Settings"), SerializeField] private Material english_loss_mat = null;
        [SerializeField] private Material other_loss_mat = null;

        [Header("Animation Settings"), SerializeField] private RectTransform back_1 = null;
        [SerializeField] private RectTransform back_2 = null;
        [SerializeField] private Vector2 back_1_start;
        [SerializeField] private Vector2 back_2_scale_start = new Vector2(-1.1f, 1.1f);
        [SerializeField] private float backs_anim_duration; 

        [Header("Callbacks"), SerializeField] private UnityEngine.Events.UnityEvent post_solve = null;

        /// <summary>
        /// hide sets hidden without calling a close on the base menu, so is_open on its own cannot
        /// tell whether the screen is showing; this property excludes the hidden state.
        /// </summary>
        public bool is_open_and_visible => is_open && !hidden;

        /// <summary>
        /// Set in setUp and moved and scaled by both menu animations, so setUp has to run before
        /// the menu opens or closes.
        /// </summary>
        private RectTransform board_trans = null;

        /// <summary>
        /// Each of these buttons gets fadeIn as a click listener in setUp. hide shows them and
        /// fadeIn hides them again.
        /// </summary>
        private List<Button> reopen_buttons = null;

        private const string loc_case_solve = "case_solve [name]";
        private const string loc_case_solve_time = "case_solve [time]";
        private const string loc_case_solve_boat = "case_solve [boat]";
        private const string loc_case_solve_boat_none = "case_solve [boat_none]";
        private const string loc_case_solve_boat_all = "case_solve [boat_all]";
        private const string loc_case_solve_chips = "case_solve [chips]";

        private const string loc_case_fail = "case_fail";
        private const string loc_case_lost_no_fuel = "case_fail [no_fuel]";

        private const string loc_continue = "continue";
        private const string loc_try_again = "try_again";
        private const string loc_back_to_editor = "back_to_editor";
        private const string loc_exit = "exit";
        private const string loc_one_more = "One More";


        //Special Case Loc String
        private const string loc_replace = "{1}";
        /// <summary>
        /// Placeholders replaced in the localised templates. For example, "In {1} hours." with 6
        /// hours passed becomes "In 6 hours."
        /// </summary>
        private const string loc_replace_2 = "{2}";

        /// <summary>
        /// Runs the hide and reopen animations. It is stopped in onMenuOpening and onMenuClosing so
        /// it does not run alongside the base menu's own animation.
        /// </summary>
        CoroutineRunner hide_runner = null;
        CoroutineRunner buttons_fade = null;
        MultiCoroutineRunner menuing_extra_runner = null;
        MultiCoroutineRunner scene_movement_runner = null;

        protected override void Awake()
        {
            base.Awake();
            hide_runner = new CoroutineRunner(this);
            buttons_fade = new CoroutineRunner(this);
            menuing_extra_runner = new MultiCoroutineRunner(this);
            scene_movement_runner = new MultiCoroutineRunner(this);
        }

        public void setUp(RectTransform _board_visuals, List<Button> _reopen_buttons)
        {
            board_trans = _board_visuals;
            reopen_buttons = _reopen_buttons;

            reopen_buttons.ForEach((_b) => _b.onClick.AddListener(fadeIn));
        }

        /// <summary>
        /// Shows the correct UI based on the case end result and sets up the case end with thr texts
        /// </summary>
        /// <param name="_tutorial"> Is Tutorial</param>
        /// <param name="_solved"> Did the case pass or fail </param>
        /// <param name="_last_snap"> Last Case Snapshot for case end text</param>
        public void onCaseEnd(bool _tutorial, bool _solved, CaseSnapshot _last_snap) 
        {
            // True when the game holds a level editor case. This flag then takes priority in both
            // the button text and the continue routing.
            unique_level = GameHandler.instance.level_editor_case.is_some;
            tutorial = _tutorial;
            solved = _solved;
            case_end_title_text.text = _solved ? getText(loc_case_solve) : getText(loc_case_fail);
            case_end_text.text = getExtraCommentFromPayload(_last_snap,_solved,_tutorial);
            continue_button_text.text = getContinueButtonText(_tutorial,_solved);

            //Do not show continue button under these conditions
            if (!_solved && !_tutorial && !unique_level && !case_handler.is_quick_case)
                continue_button.gameObject.SetActive(false);

            openMenu();

            // Only quick cases show the exit button, which leads back to the main menu through
            // onQuickCaseExit.
            exit_button.gameObject.SetActive(case_handler.is_quick_case);

            //Change colour of the Title if the player failed
            if (!_solved)
            {
                // A solved case leaves the title's colour, style and material untouched, so this
                // branch is the only place they change.
                case_end_title_text.color = Color.black;

                //Set Title Text To Bold
                case_end_title_text.fontStyle = FontStyles.Bold;

                //Change text to lower contrast material for the correct langauge
                if(BraleRoHandler.instance.current_language == Languages.ENGLISH)
                    case_end_title_text.fontMaterial = english_loss_mat;
                else
                    case_end_title_text.fontMaterial = other_loss_mat;

                //Update the text geometry so the colour changes instantly
                case_end_title_text.ForceMeshUpdate();
            }


        }

        /// <summary>
        /// Stored by onCaseEnd and read later by getContinueButtonText, onMenuOpen and onContinue,
        /// so onCaseEnd must run before any of them.
        /// </summary>
        bool unique_level = false;
        bool tutorial = false;
        bool solved = false;

        /// <summary>
        /// Determines the button text based on the premise
        /// </summary>
        private string getContinueButtonText(bool _tutorial, bool _solved) 
        {
            // The checks run in priority order: editor case, then quick case, then solved, then
            // tutorial. For example, a failed quick case still shows One More.
            if (unique_level) return getText(loc_back_to_editor);

            if (case_handler.is_quick_case) return getText(loc_one_more);

            //On Success
            if (_solved) return getText(loc_continue);

            //On Tutorial
            if (_tutorial) return getText(loc_try_again);

            //On True Failed Case (Not Exit!)
            return getText(loc_exit);
        }

        /// <summary>
        /// Generates the extra text for the case based on the payload and the case results
        /// </summary>
        /// <param name="_last_snap"> The last snapshot before the case ends </param>
        /// <param name="_solved"> Did the player solve the case.</param>
        /// <param name="_tutorial"> Is the a tutorial case.</param>
        private string getExtraCommentFromPayload(CaseSnapshot _last_snap, bool _solved, bool _tutorial) 
        {
            // The first matching kind wins: a clock payload on a solved case, then a docks
            // snapshot, then casino chips on a solved case. Anything else gives empty text.
            ClockCaseActionPayload timePayload = _last_snap.payload as ClockCaseActionPayload;
            if (timePayload != null && _solved)
                return getText(loc_case_solve_time).Replace(loc_replace, timePayload.hour_passed.ToString()); //return task force hours used stats

            // Unlike the other two checks, this one casts the snapshot itself rather than its
            // payload.
            var boatPayload = _last_snap as DocksCaseSnapshot;
            if (boatPayload != null)
            {
                if (_solved)
                {
                    if (boatPayload.docks_payload.correct_arrests == 0) 
                    {
                        return getText(loc_case_solve_boat_none);
                    }

                    // For example, 3 correct arrests with 2 evil roles still free gives "You
                    // arrested 3 evil. But you let 2 evil escape!", shrunk to 65 percent by
                    // sizeRelative.
                    var not_arrests_left = CaseHelper.getAllNotArrestedOrDeadEvil(boatPayload.board);
                    if (not_arrests_left.Count > 0)
                    { 
                        return getText(loc_case_solve_boat).Replace(loc_replace, boatPayload.docks_payload.correct_arrests.ToString()).Replace(loc_replace_2, not_arrests_left.Count.ToString()).sizeRelative(65);
                    }
                    return getText(loc_case_solve_boat_all);
                }
                else 
                {
                    // A failed docks case that still has fuel falls through to the casino check
                    // and then to empty text.
                    if (boatPayload.docks_payload.boat.fuel == 0) 
                    {
                        return getText(loc_case_lost_no_fuel);
                    }
                }
            }


            var casinoPayload = _last_snap.payload as CasinoCaseActionPayload;
            if (casinoPayload != null && _solved)
            {
                return getText(loc_case_solve_chips).Replace(loc_replace, casinoPayload.chips.ToString());
            }

            //Return empty to show no extra text!
            return "";
        }

        /// <summary>
        /// Starts the background, board and button animations in parallel on their own runners. It
        /// then returns the base animation, which is the only part the caller waits on.
        /// </summary>
        protected override IEnumerator openingMenuAnimation()
        {
            menuing_extra_runner.run(
                CoroutineLibrary.moveTransform(back_1, Vector3.zero, backs_anim_duration, CoroutineExtensions.easeOutBackFunc),
                CoroutineLibrary.scaleTransform(back_2, new Vector2(-1, 1), backs_anim_duration, CoroutineExtensions.easeInOutFunc));
            // The board slides 550 units left and shrinks to 95 percent. Closing moves it back to
            // zero and scale 1.
            scene_movement_runner.run(
                CoroutineLibrary.moveTransform(board_trans, new Vector3(-550, 0, 0), backs_anim_duration, CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.scaleTransform(board_trans, 0.95f, backs_anim_duration, CoroutineExtensions.easeInOutFunc));
            buttons_fade.run(CoroutineLibrary.fade(button_group, 1, 0.25f, CoroutineExtensions.easeInOutFunc));

            return base.openingMenuAnimation();
        }

        protected override IEnumerator closingMenuAnimation()
        {
            menuing_extra_runner.run(
                CoroutineLibrary.moveTransform(back_1, back_1_start, backs_anim_duration, CoroutineExtensions.easeInBackFunc),
                CoroutineLibrary.scaleTransform(back_2, back_2_scale_start , backs_anim_duration, CoroutineExtensions.easeInOutFunc));
            scene_movement_runner.run(
                CoroutineLibrary.moveTransform(board_trans, new Vector3(0, 0, 0), backs_anim_duration, CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.scaleTransform(board_trans, 1f, backs_anim_duration, CoroutineExtensions.easeInOutFunc));
            buttons_fade.run(CoroutineLibrary.fade(button_group, 0, 0.25f, CoroutineExtensions.easeInOutFunc));

            // Waits out the 0.25 second button fade before the base closing animation starts.
            yield return CoroutineLibrary.wait(0.25f);
            yield return base.closingMenuAnimation();
        }

        bool hidden = false;

        /// <summary>
        /// Works as a toggle, so a second call while hidden reopens the screen. Otherwise it plays
        /// the closing animation on hide_runner and only afterwards stops the menu from catching
        /// raycasts, then shows the reopen buttons.
        /// </summary>
        public void hide() 
        {
            if (hidden) 
            {
                fadeIn();
                return;
            }

            hidden = true;
                
            hide_runner.run(
                CoroutineLibrary.addCallback(
                    closingMenuAnimation(),
                    () => menu_group.blocksRaycasts = false));

            reopen_buttons.ForEach((_button)=>_button.gameObject.SetActive(true));

        }

        public void fadeIn() 
        {

            // Turns the continue button back on even when onCaseEnd had turned it off for a failed
            // case.
            continue_button.gameObject.SetActive(true);
            hide_runner.run(openingMenuAnimation());

            reopen_buttons.ForEach((_button) => _button.gameObject.SetActive(false));
            menu_group.blocksRaycasts = true;

            hidden = false;
        }

        protected override void onMenuClosing()
        {
            base.onMenuClosing();
            hide_runner.stop();
        }

        protected override void onMenuOpening()
        {
            base.onMenuOpening();
            hide_runner.stop();
        }

        /// <summary>
        /// Checks if there is syndicate clue to show!
        /// </summary>
        protected override void onMenuOpen()
        {
            base.onMenuOpen();

            // Uses the solved flag stored by onCaseEnd. If a clue comes back, it opens as a new
            // menu.
            var clue = case_handler.checkForSyndicateClue(solved);

            if (clue.is_some)
                openNewMenu(clue.value);
        }


        /// <summary>
        /// Order matters: while hidden, a click only reopens the screen. Otherwise the editor case,
        /// the quick case and then a failure each return early before the normal post-solve
        /// callbacks run.
        /// </summary>
        public void onContinue()
        {
            //When continue button is clicked on case end screen
            if (hidden)
            {
                fadeIn();
                return;
            }

            //If editor case hand over to the post solve callbacks
            if (unique_level) 
            {
                post_solve.Invoke();
                return;
            }

            //Continue quick case - Get a new quick case and reload the game scene
            if (case_handler.is_quick_case) 
            {
                // Maps the case type to a region, queues a new quick case of that region and
                // reloads the game scene.
                Regions quick_case_type = StaticHelper.fromType(case_handler.case_type);
                GameHandler.instance.setQuickCase(quick_case_type);
                GameHandler.instance.moveToScene("GameScene");
                return;
            }

            //Failed Case
            if (!solved) 
            {
                //Failed cases call the exit function in the game instance or play again if it's a tutorial
                if (tutorial)
                    GameHandler.instance.moveToScene("GameScene");
                else
                    onFailExit();
                return;
            }

            //Move through normal menu post-solve logic
            post_solve.Invoke();
        }

        /// <summary>
        /// While the screen is hidden, a click only reopens it instead of exiting.
        /// </summary>
        public void onFailExit() 
        {
            if (hidden)
            {
                fadeIn();
                return;
            }

            GameHandler.instance.runLostExit();
        }


        public void onQuickCaseExit() 
        {
            GameHandler.instance.moveToScene("MainMenuScene");
        }


        /// <summary>
        /// Translation is tried only when the handler needs it. A failed lookup falls back to the
        /// English table, which throws for any key it does not list.
        /// </summary>
        private string getText(string _key)
        {
            if (BraleRoHandler.needs_translation)
            {
                string translation = "";
                if (BraleRoHandler.instance.translate(Localisation.LocalisationHelper.ui_asset, _key, out translation))
                    return translation;
            }

            return getEnglishVersion(_key);
        }

        private string getEnglishVersion(string _key)
        {
            switch (_key)
            {
                case loc_case_solve: return "Case Solved!";
                case loc_case_solve_time: return "In {1} hours.";
                case loc_case_solve_boat: return "You arrested {1} evil. But you let {2} evil escape!";
                case loc_case_solve_boat_none: return "You failed to arrest any evil role!";
                case loc_case_solve_boat_all: return "You arrested all evil roles!";
                case loc_case_lost_no_fuel: return "You run out of fuel!";
                case loc_case_solve_chips: return "With {1} chips remaining!";

                case loc_case_fail: return "You're Fired!";

                case loc_continue: return "Continue";
                case loc_back_to_editor: return "Back to Editor";
                case loc_try_again: return "Try Again";
                case loc_exit: return "Exit";

                // This key is its own English text.
                case loc_one_more: return loc_one_more;

                default: throw new System.ArgumentException("No english version set up for key " + _key);
            }
        }
    }
}
