/*
 * Shows one role's icon, name and classification as a selectable suspect entry and passes its
 * input on to callbacks supplied by the owner. setUp fills the display and the indent, and
 * setUpCallbacks and setUpCrossOutCallback must run before any hover, select or click handling,
 * because those handlers call the delegates directly. Hovering or selecting fades in the outline
 * and asks the shared explanation manager to show the role's name, class and case description.
 * Leaving or deselecting asks the manager to close after a delay. When an override callback is
 * set, it replaces the codex action and the explanation text is not shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.TextAnimation;
using GaldeRex.Extensions.Vector;
using GaldeRex.UI;
using UnityEngine.EventSystems;
using TMPro;
using GaldeRex.Maybe;
using Audio;


namespace Visual {
    /// <summary>
    /// Visual for a single RoleData.
    /// </summary>
    public class SuspectVisual : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        // References
        [Header("References")]
        [SerializeField] private RectTransform icon_background;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject from_object;
        [SerializeField] private TMP_Text character_name;
        [SerializeField] private TMP_Text character_class;
        [SerializeField] private Image selected_outline;
        [SerializeField] private AdvancedButton button;
        // State
        private SuspectExplanationManager explanation_manager;
        private RoleData        role;
        /// <summary>
        /// Created in Awake, and every outline fade goes through this runner.
        /// </summary>
        private CoroutineRunner explaining_role;
        /// <summary>
        /// Stays null unless the role implements IHaveAnimation, so checkRoleAnimation needs such a
        /// role.
        /// </summary>
        private CoroutineRunner role_animation_runner;
        private string classification_name;
        /// <summary>
        /// While it holds a value, clicks call it instead of try_open_codex, and explainRole shows
        /// no text.
        /// </summary>
        private Maybe<Action<Roles>> override_callback = new Maybe<Action<Roles>>();
        /// <summary>
        /// True while the pointer is over this visual, set by the pointer enter and exit handlers.
        /// </summary>
        private bool            in_range = false;
        /// <summary>
        /// Guards onSelect and onDeselect so that repeated events fire each callback only once per
        /// change.
        /// </summary>
        private bool            selected;
        private System.Action<SuspectVisual>            on_select;
        private System.Action<SuspectVisual>            on_deselect;
        private System.Action<Roles>                    try_open_codex;
        private System.Action<SuspectVisual>            cycle_cross_out;
        // Properties
        public RectTransform rect_trans  => transform as RectTransform;
        public int   visual_indent  { get; private set; }
        /// <summary>
        /// Set from setUp's indent argument; only a value of 1 changes the layout.
        /// </summary>
        public bool  indented       => visual_indent > 0;
        public Roles role_type      => role.role;

        public bool getInRange() { return this.in_range; }
        /// <summary>
        /// Called each time the description is built, so the text reflects the case snapshot at
        /// that moment.
        /// </summary>
        public System.Func<CaseSnapshot>                get_case_snap;

        #region Setup
        private void Awake() {
            this.explaining_role = new(this);
        }

        /// <param name="_indent">-1 for 'left', 0 for no indent, 1 for indent one</param>
        public void setUp(RoleData _role, RoleVisualDataSO _roles_visual_so, SuspectExplanationManager _exp_manager, int _indent, Func<CaseSnapshot> _get_snap) {
            if (_role is IHaveAnimation) { this.role_animation_runner = new(this); }
            this.role = _role;
            // Joins the classification text and the capitalised alignment text with " | " to form
            // the second line of the explanation.
            this.classification_name = TextHelper.toString(CaseHelper.getClassificationFromRoleType(this.role.role)) + " | " + 
                                        TextHelper.toStringCap(CaseHelper.getAlignmentFromRoleType(this.role.role));
            this.explanation_manager = _exp_manager;
            // set display stuff
            this.icon.sprite           = _roles_visual_so[_role.role];
            // The icon is tinted with its classification's colour, not a colour for the individual
            // role.
            this.icon.color            = _roles_visual_so[CaseHelper.getClassificationFromRoleType(_role.role)].class_colour;
            this.character_name.text   = _role.name;
            this.character_class.text  = TextHelper.toStringPlain(CaseHelper.getClassificationFromRoleType(_role.role));
            // set up so it can explain itself
            this.get_case_snap = _get_snap;
            // indent
            this.visual_indent = _indent;
            // An indent of 1 moves the icon 80 units right and the name 40 right, narrows the name
            // by 80 and shows from_object. Any other value, -1 included, leaves the layout
            // unchanged and hides from_object.
            if (_indent == 1) {
                this.icon_background.localPosition = this.icon_background.localPosition.addX(80);
                this.character_name.transform.localPosition = this.character_name.transform.localPosition.addX(40);
                this.character_name.rectTransform.sizeDelta = this.character_name.rectTransform.sizeDelta - new Vector2(80, 0);
                this.from_object.SetActive(true);
            } else {
                this.from_object.SetActive(false);
            }
        }
        public void setUpCrossOutCallback(Action<SuspectVisual> _cycle_lines) {
            this.cycle_cross_out = _cycle_lines;
        }

        public void setUpSize(float _size) {
            var r = this.rect_trans.sizeDelta;
            // Width and height scale together; for example, 300x100 with 1.5 becomes 450x150. Each
            // call compounds on the current size.
            this.rect_trans.sizeDelta = r * _size;
        }
        public void setUpFakeVisual(FakeSuspectVisual _fake) { _fake.setUp(this.character_name.text, this.icon, this.selected_outline); }
        public void setUpCallbacks(Action<SuspectVisual> _on_select, Action<SuspectVisual> _on_deselect, Action<Roles> _try_open_codex) {
            this.on_select = _on_select;
            this.on_deselect = _on_deselect;
            this.try_open_codex = _try_open_codex;
        }
        #endregion
        
        #region Gamepad Support
        public Selectable getSelectable() {
            return this.button;
        }
        public void setUpSelectables(Selectable _left, Selectable _up, Selectable _down) {
            // Navigation is a struct, so it is copied, edited and assigned back; changing the copy
            // alone would not affect the button.
            var n = this.button.navigation;
            n.selectOnLeft = _left;
            n.selectOnUp = _up;
            n.selectOnDown = _down;
            this.button.navigation = n;
        }
        public void onHover()  { 
            this.explainRole();
            AudioHandler.Sfx.playSfx(Sfx.SUSPECT_HOVER, 1f);
        }
        public void onUnhover() { 
            this.explanation_manager.tryCloseDelay(this);
            // If the role is still selected, the outline drops to half strength rather than
            // turning off.
            this.fadeSelectedOutline(_on: false);
        }
        public void onSelect()  { 
            // Repeated select events are ignored, so on_select and the sound run once per
            // selection.
            if (this.selected) { return; }
            this.on_select(this); 
            AudioHandler.Sfx.playSfx(Sfx.SUSPECT_HOVER, 0.75f);
            this.selected = true;
            this.explainRole();
        }        
        public void onDeselect() { 
            if (!this.selected) { return; }
            this.explanation_manager.tryCloseDelay(this);
            this.on_deselect(this);
            // Cleared before the fade so the outline goes to 0 instead of the 0.5 kept for
            // selected entries.
            this.selected = false;
            this.fadeSelectedOutline(_on: false);
        }
        private void explainRole() {
            // The outline still lights up when an override is set; only the text is skipped.
            this.fadeSelectedOutline(_on: true);
            if (this.override_callback.is_some) { return; }
            // The text is rich-text markup: an enlarged bold name, then the bold classification
            // line at 90%, then the description for the snapshot returned now.
            this.explanation_manager.explainText(this, 
            "<size=125%><b>" + this.role.name + "</b></size>\n" +
            "<size=90%><b>" + this.classification_name + "</b></size>\n" +
            this.role.getCaseDescription(this.get_case_snap())
            );
        }
        #endregion

        #region Mouse Support
        /// <summary>
        /// A left click opens the codex (or calls the override) and a right click cycles the cross
        /// out; other buttons do nothing.
        /// </summary>
        public void onPointerUp(PointerEventData _event_data) {
            switch (_event_data.button) {
                // on left click, pin the character to the codex
                case PointerEventData.InputButton.Left:
                    this.openCodexOfRole();
                    break;
                // on right click, cycle the cross out
                case PointerEventData.InputButton.Right:
                    this.cycleLines();
                    break;
            }
        }
        public void openCodexOfRole() {
            // An override takes precedence, and the normal codex call is skipped.
            if (this.override_callback.is_some) { this.override_callback.value(role_type); return; }

            this.try_open_codex(role_type);
        }
        public void cycleLines() {
            this.cycle_cross_out(this);
        }
        #endregion

        #region Visuals
        public void fadeSelectedOutline(bool _on = false) {
            // The target alpha is 1 when turning on; when turning off it is 0.5 for a selected
            // entry and 0 otherwise, eased over 0.35 seconds.
            this.explaining_role.run(CoroutineLibrary.fade(this.selected_outline, _on ? 1f : this.selected ? 0.5f : 0f, 0.35f, CoroutineExtensions.easeInOutFunc));
        }
        #endregion

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.in_range = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.in_range = false;
        }

        /// <summary>
        /// A judge shake request starts an endless icon shake. A stop request halts the shake and
        /// puts the icon back at anchored (0,0), undoing any offset the shake left. Play wins when
        /// both are set, and the request itself is not cleared here.
        /// </summary>
        public void checkRoleAnimation(IHaveAnimation _role_animation_data) {
            if (_role_animation_data.play_animation_immediate.is_some) {
                switch (_role_animation_data.play_animation_immediate.value) {
                    case IHaveAnimation.RoleAnimations.JUDGE_SUSPECT_SHAKE:
                        this.role_animation_runner.run(this.shakeContinuous());
                        break;
                }
            } else if (_role_animation_data.stop_animation_immediate) {
                this.role_animation_runner.stop();
                this.icon.rectTransform.anchoredPosition = new(0, 0);
            }
        }

        private IEnumerator shakeContinuous() {
            while (true) {
                yield return CoroutineLibrary.shake(this.icon.transform, 1, 1);
            }         
        }

        public void setUpOverrideCallback(Action<Roles> _over) {
            // Wrapping the delegate in a Maybe lets is_some switch the behaviour in explainRole
            // and openCodexOfRole.
            this.override_callback = _over.maybe();
        }

        public void resetCallback() {
            // An empty Maybe restores the codex callback and the explanation text.
            this.override_callback = new();
        }
    }
}
