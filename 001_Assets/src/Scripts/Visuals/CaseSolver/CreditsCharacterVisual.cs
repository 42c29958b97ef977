/*
 * Drives one character card: its door, icon, name, info text, arrest chains, death animation and
 * ability visual. setUp caches the data and calls renew. renew compares each new RoleData with the
 * card's cached flags (hidden, dead, investigated, obscured, arrested) to decide whether to hide,
 * uncover, reveal through arrest, kill or arrest. Pointer input goes from onPress to
 * tryInvestigateOrAbility or tryArrest, which are guarded by button_pressed until onLeave clears
 * it. The callbacks set by setUpCallbacks or setupCreditSoundCallbacks must be in place before
 * input, since knock and arrest invoke them with the card's address. After revealTruth the card is
 * in truth time, and a release toggles between the earlier text and the truth string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using BraleRo;
using Localisation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Audio;

namespace Visual {
    public class CreditCharacterVisual : MonoBehaviour, IAmLocalised {
        [Header("References (Investigated)")]
        [SerializeField] private RectTransform           jigglered;               // The rect transform of the character
        /// <summary>
        /// Shaken and scaled by the arrest animation; setUp caches its local position so onLeave
        /// can snap it back.
        /// </summary>
        [SerializeField] private RectTransform           icon_parent;             // The rect transform of the icon parent
        /// <summary>
        /// Passed to the death controller's kill call in kill().
        /// </summary>
        [SerializeField] private RectTransform           death_reference;         // Whee will the death anim start
        /// <summary>
        /// Parent of the lazily created ability visual.
        /// </summary>
        [SerializeField] private RectTransform           ability_reference;       // Where will the ability anim start
        [SerializeField] private Image                   card_background;         // The card's background graphic
        [SerializeField] private Image                   icon;                    // The character's icon
        [SerializeField] private TMP_Text                character_address;       // The address text on the character
        [SerializeField] private TMP_Text                character_name;          // The name text at the top of the character
        [SerializeField] private KnockVisual             knock_visual;            // The knock visual script
        /// <summary>
        /// Filled to 1 on arrest and back to 0 on revealTruth, both through arrest_bars_runner.
        /// </summary>
        [SerializeField] private List<Image>             chains;                  // The arrest chains
        [SerializeField] private TextBox                 text_box;                // The info text box
        /// <summary>
        /// Shown in place of the icon while the uncovered role is obscured.
        /// </summary>
        [SerializeField] private GameObject              obscured_image;          // The obscured image 

        [Header("References (Not Investigated)")]
        [SerializeField] private CanvasGroup             door_group;              // The canvas group of the door graphic and the door's text 
        [SerializeField] private Image                   door;                    // The door graphic 
        [SerializeField] private TMP_Text                door_address;            // The text inside the door
        [SerializeField] private Image                   ability_focus_image;     // The image faded in when the ability is focused

        [Header("References (Other)")]
        [SerializeField] private CanvasGroup             visual_group;            // The character's visuals, faded and scaled when hidden

        /// <summary>
        /// revealTruth gives it the icon's colour at zero alpha; hover pulses it only when
        /// pre-truth text exists.
        /// </summary>
        [SerializeField] private Image                   truth_switch_icon;       // The icon shown when you hover over a character (to indicate you can switch back and forth to the truth in truth time)
        /// <summary>
        /// Prefab that truth_symbol_controller instantiates on first access.
        /// </summary>
        [SerializeField] private CharacterSymbolController character_symbol_controller = default;

        [Header("Prefabs")]
        [SerializeField] private CharacterDeathAnimationController   death_anim_prefab;   // The death prefab
        [SerializeField] private CharacterAbilityVisual              ability_visual_prefab;   // The ability prefab

        /// <summary>
        /// Text box contents captured when the truth is revealed; left empty if that text was "",
        /// which disables toggling and the hover pulse.
        /// </summary>
        private Maybe<string> pre_truth = new Maybe<string>();
        /// <summary>
        /// Visual role seen at the previous renew; a change between renews counts as a new visual
        /// role and forces a re-uncover.
        /// </summary>
        private Maybe<Roles>  previous_visual_role = new Maybe<Roles>();
        /// <summary>
        /// While set, press, investigate and arrest do nothing, and a left-button release invokes
        /// it instead.
        /// </summary>
        private Maybe<Action<RoleData, int>> override_click = new Maybe<Action<RoleData, int>>();
        private Maybe<CharacterSymbolController> m_symbol_controller = new Maybe<CharacterSymbolController>();

        private  string              custom_name = "";

        /// <summary>
        /// Last info text written, reused by the knock and arrest callbacks; when obscured it holds
        /// the masked text.
        /// </summary>
        private  string              current_dialogue = "";
        /// <summary>
        /// Set only by revealTruth and not cleared in this class; it blocks input and turns a
        /// release into a truth toggle.
        /// </summary>
        private  bool                truth_time = false;
        private  bool                showing_truth = false;
        /// <summary>
        /// Once kill sets it, renew returns right after syncing hidden, and investigate and arrest
        /// are refused.
        /// </summary>
        private  bool                dead = false;
        private  bool                arrested = false;
        private  bool                investigated = false;
        /// <summary>
        /// Set when an arrest reveal happens on a card that was never investigated; renew then
        /// treats the card as investigated.
        /// </summary>
        private  bool                as_investigated = false;
        /// <summary>
        /// Copied from the uncovered data; it decides whether tryWriteInfo masks text and whether
        /// the icon shows.
        /// </summary>
        private  bool                obscured = false;
        private  bool                hidden = false;
        /// <summary>
        /// Whether the data had a disguise at the last setUp or renew; a change forces a
        /// re-uncover.
        /// </summary>
        private  bool                had_disguise = false;
        private  bool                is_hovering = false;

        private  RoleData            role_data;
        private  RoleVisualDataSO    roles_visuals_so;

        /// <summary>
        /// Shown on the card and the door, and passed to the investigate and arrest callbacks.
        /// </summary>
        private  int                 address;

        private  Action<int>         on_investigate;
        private  Action<int>         on_arrest;

        private  Maybe<CharacterDeathAnimationController> death_controller = new Maybe<CharacterDeathAnimationController>(); 
        private  Maybe<CharacterAbilityVisual>            m_ability_visual = new Maybe<CharacterAbilityVisual>();
        /// <summary>
        /// is_some is checked first, so reading availability never instantiates the ability prefab
        /// through the ability_visual getter.
        /// </summary>
        private  bool                                     ability_available => m_ability_visual.is_some && ability_visual.available;

        private  CoroutineRunner     reveal_fill;

        /// <summary>
        /// Runs the four parallel arrest tweens; onLeave checks whether it is still running to
        /// reset the pose.
        /// </summary>
        private  MultiCoroutineRunner  arrest_runner;
        private  CoroutineRunner       arrest_bars_runner;

        private  CoroutineRunner       jiggler_runner;

        private  CoroutineRunner       background_darken_runner;
        /// <summary>
        /// darken and focus both use focus_loop_runner for the whole card's scale, while this
        /// runner handles only the background scale.
        /// </summary>
        private  CoroutineRunner       focus_runner;

        private  CoroutineRunner       focus_loop_runner;
        private  CoroutineRunner       ability_focus_runner;

        /// <summary>
        /// Created only in revealTruth; the hover handlers use it only when truth_time is set, and
        /// that happens in the same call.
        /// </summary>
        private  CoroutineRunner       truth_switch;

        private  MultiCoroutineRunner  hide_runner;

        /// <summary>
        /// Set when a knock, an arrest or an ability press starts, and cleared only by onLeave,
        /// which onButtonRelease calls outside truth time and override mode.
        /// </summary>
        private  bool                  button_pressed = false;
        private  bool                  attempting_ability = false;
        /// <summary>
        /// True from the knock callback until the end of the next renew; if that renew finds
        /// nothing investigated, the card shakes.
        /// </summary>
        private  bool                  attempting_investigation = false;

        /// <summary>
        /// The role the player sees, which can differ from role_data when a disguise applies.
        /// </summary>
        private  RoleData              visual_data => role_data.getVisualRole();
        /// <summary>
        /// Instantiated under jigglered on first access; toggleTruthSymbols avoids creating it only
        /// to switch it off.
        /// </summary>
        public CharacterSymbolController truth_symbol_controller {
            get {
                if(!m_symbol_controller.is_some) {
                    m_symbol_controller = Instantiate(character_symbol_controller, jigglered).maybe();
                }
                return m_symbol_controller.value;
            }
        }
     
        /// <summary>
        /// Each read creates the ability visual under ability_reference if it is missing, so even a
        /// status check instantiates it.
        /// </summary>
        private CharacterAbilityVisual  ability_visual {
            get {
                if(!m_ability_visual.is_some) {
                    m_ability_visual = Instantiate(ability_visual_prefab, ability_reference).maybe();
                }
                return m_ability_visual.value;
            }
        }

        /// <summary>
        /// Before arrest this is the visual role; after arrest it is the role the data is revealed
        /// as.
        /// </summary>
        public Roles visual_role =>
            !arrested ? visual_data.role : role_data.reveal_as;

        public bool is_investigated =>
            role_data.getIsInvestigated();

        /// <summary>
        /// Home position: moveToPosition tweens to it, and the arrest end and onLeave snap back to
        /// it.
        /// </summary>
        private Vector3              location_position;
        private Vector3              icon_position;

        private BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.general_case_asset;
        /// <summary>
        /// Key for the localised dead text; englishDead is passed along with it in kill.
        /// </summary>
        private string loc_dead_key => "Role [dead]";


        /// <summary>
        /// Every runner except truth_switch is built here, so the other methods rely on Awake
        /// having run.
        /// </summary>
        private void Awake() {
            jiggler_runner = new CoroutineRunner(this);
            reveal_fill = new CoroutineRunner(this);
            arrest_bars_runner = new CoroutineRunner(this);
            background_darken_runner = new CoroutineRunner(this);
            focus_runner = new CoroutineRunner(this);
            focus_loop_runner = new CoroutineRunner(this);
            ability_focus_runner = new CoroutineRunner(this);
            arrest_runner = new MultiCoroutineRunner( this );
            hide_runner = new MultiCoroutineRunner(this);
        }

        // On initial creation, set the character to its base visual state
        public void setUp(RoleData _data, string _info, string _name, RoleVisualDataSO _role_visual_so, int _address, Vector3 _normal_position, System.Random _rng) {
            // setUp must run before renew or any input, because renew reads role_data and the
            // icons come from roles_visuals_so.
            address = _address;
            character_address.text = address.ToString();
            door_address.text = _address.ToString();

            door.sprite = _role_visual_so.getRandomDoor(_rng);

            // role_data is set to _data before renew, so renew's role comparison sees no change on
            // the first call.
            role_data = _data;
            roles_visuals_so = _role_visual_so;

            location_position = _normal_position;

            // Cached so onLeave can restore the icon after an interrupted arrest.
            icon_position = icon_parent.localPosition;

            // Seeded here so the first renew does not count an existing disguise as a change.
            had_disguise = _data.getDisguise().is_some;

            current_dialogue = _info;
            custom_name = _name;

            // Passing true makes renew hide without animation and skip the gunshot sound.
            renew(_data, _info, _name, true);
        }

        /// <summary>
        /// Stores the investigate and arrest callbacks that the knock and arrest animations invoke
        /// with this card's address.
        /// </summary>
        public void setUpCallbacks(Action<int> _investigate_callback, Action<int> _arrest_callback, Action<RoleData,int> _ability_callback,
        Action<int> _on_hover, Action<int> _on_unhover, Action<RoleData, bool> _hover_truth, Action<RoleData> _unhover_truth, Action<RoleData, bool> _change_end_hover_type,Action<Vector2> _create_ripple) {

            on_investigate = _investigate_callback;
            on_arrest = _arrest_callback;
        }
        /// <summary>
        /// Stores the same two callbacks as setUpCallbacks.
        /// </summary>
        public void setupCreditSoundCallbacks(Action<int> _investigate_callback, Action<int> _arrest_callback) {
            on_investigate = _investigate_callback;
            on_arrest = _arrest_callback;
        }
        public void setOverrideCallback(Action<RoleData,int> _override_click_callback) {
            override_click = _override_click_callback.maybe();
        }
        public void removeOverrideCallback() {
            override_click = new Maybe<Action<RoleData,int>>();
        }
        /// <summary>
        /// Tweens to the home position over 0.7 seconds with an ease-out-back curve.
        /// </summary>
        public void moveToPosition() {
            AudioHelper.play(Sfx.CARD, 0.5f);

            transform.moveTransform(location_position, 0.7f, CoroutineExtensions.easeOutBackFunc).start(this);
        }

        /// <summary>
        /// Hidden cards ignore hover except in truth time, and revealTruth unhides the card anyway.
        /// </summary>
        public void onHover() {
            if(!truth_time && hidden) {
                return;
            }
            jiggler_runner.run(jigglered.jiggle());
            AudioHelper.play(Sfx.CHARACTER_HOVER, 0.8f);
            is_hovering = true;

            // In truth time, hover only pulses the switch icon, and only when there is earlier
            // text to switch back to.
            if(truth_time) {

                if(pre_truth.is_some) {
                    truth_switch.run(truth_switch_icon.fadeInOutContinuous(1f, 0.7f, 0.5f, 0.5f, CoroutineExtensions.easeInOutFunc));
                }
                return;
            }
        }
        public void onUnHover() {
            if(!truth_time && hidden) {
                return;
            }

            is_hovering = false;

            // Fades the switch icon out over 0.35 seconds, matching the pulse started in onHover.
            if(truth_time) {

                if(pre_truth.is_some) {
                    truth_switch.run(truth_switch_icon.fade(0f, 0.35f, CoroutineExtensions.easeInOutFunc));
                }
                return;
            }
        }

        /// <summary>
        /// Guards run in order: truth time or hidden, then a press already in progress or death,
        /// then override mode. An uninvestigated card knocks; an investigated card with an
        /// available ability only records the attempt.
        /// </summary>
        public void tryInvestigateOrAbility() {

            if(truth_time || hidden) {
                return;
            }

            if(button_pressed || dead) {
                return;
            }
            if(override_click.is_some)
                return;

            if(!investigated) {
                
                button_pressed = true;

                AudioHelper.play(Sfx.DOOR_KNOCK, 1f);

                // The knock callback flags the attempt, reports the address and uncovers with the
                // stored dialogue and name.
                knock_visual.animateKnock(() => {
                    attempting_investigation = true;
                    on_investigate.Invoke(address);
                    uncover(current_dialogue, custom_name);
                });
            }
            else if(ability_available) {
                // Handled on release

                button_pressed = true;
                attempting_ability = true;
            }

        }

        /// <summary>
        /// An already arrested or dead card cannot be arrested, and a press already in progress or
        /// override mode blocks it too.
        /// </summary>
        public void tryArrest() {

            if(truth_time || hidden) {
                return;
            }

            if(arrested || dead) {
                return;
            }
            
            if(button_pressed)
                return;
            if(override_click.is_some)
                return;

            button_pressed = true;

            AudioHelper.playAsSfx(Atmo.GATE_CLOSE, 0.85f);
        
            // Shake, rotation shake and icon jitter run alongside a 1-second icon scale-up to 1.1,
            // and the arrest takes effect in the callback attached to that scale-up.
            arrest_runner.run(
                CoroutineLibrary.shake(transform,        1f, 0.1f, 10,  CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.rotationShake(transform, 1f, 0.1f, 5,   CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.shake(icon_parent,      1f, 0.1f, 10,  CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.scaleTransform(icon_parent, 1.1f, 1f, CoroutineExtensions.easeInOutFunc).addCallback(() => {
                    
                    // SET ARREST
                    

                    on_arrest.Invoke(address);

                    // Uses current_dialogue, which holds the masked text if the card was obscured
                    // when it was last written.
                    arrest(current_dialogue, custom_name);

                    // Afterwards the icon scales back to 1 and the card snaps home over 0.1
                    // seconds, while the gate sound is swapped for the end sound.
                    CoroutineLibrary.scaleTransform(icon_parent, 1f, 1f, CoroutineExtensions.easeInOutFunc).start(this);
                    CoroutineLibrary.moveTransform(transform, location_position, 0.1f, CoroutineExtensions.easeInOutFunc).start(this);

                    AudioHelper.stopIfPlaying(Atmo.GATE_CLOSE);
                    AudioHelper.play(Sfx.GATE_END, 0.85f);
                })
            );

        }
        /// <summary>
        /// Three modes: truth time toggles text; override mode invokes the override only when
        /// _check_ab is true, which onRelease passes for the left button; otherwise onLeave clears
        /// the press state.
        /// </summary>
        public void onButtonRelease(bool _check_ab = true) {
            if (truth_time) {
                toggleTruthAndPre();
            }
            else if (override_click.is_some) {
                if(_check_ab)
                    override_click.value.Invoke(role_data, address);
            }
            else {

                onLeave();

                if (attempting_ability && ability_available) {
                    attempting_ability = false;
                }
            }
        }

        /// <summary>
        /// Left click with shift arrests, left click alone investigates or uses the ability, right
        /// click arrests, and other buttons are ignored.
        /// </summary>
        public void onPress(PointerEventData _data) {
            if(truth_time) {
                return;
            }

            if(button_pressed)
                return;

            if(override_click.is_some)
                return;
            
            if(hidden) {
                return;
            }

            // Investigate or Ability
            if(_data.button == PointerEventData.InputButton.Left) {

                // If shifting...
                if(GameHandler.UniversalInput.shift_down) {
                    // Arrest
                    tryArrest();
                }
                else {
                    // Else, investigate the character.
                    tryInvestigateOrAbility();
                }
                

            }

            // Arrest
            else if(_data.button == PointerEventData.InputButton.Right) {
                
                // Try arrest
                tryArrest();
            }
        }

        /// <summary>
        /// Clears the press, ends a running knock early and, if the arrest tweens are still
        /// running, stops the gate sound, resets rotation and position, and runs a 0.35-second icon
        /// scale back to 1 on arrest_runner.
        /// </summary>
        public void onLeave() {
            button_pressed = false;

            if(knock_visual.is_running) {
                knock_visual.endEarly();
            }

            if(arrest_runner.is_running) {
                AudioHelper.stopIfPlaying(Atmo.GATE_CLOSE);

                transform.localEulerAngles = Vector3.zero;
                transform.localPosition = location_position;

                icon_parent.localPosition = icon_position;

                arrest_runner.run(
                    CoroutineLibrary.scaleTransform(icon_parent, 1f, 0.35f, CoroutineExtensions.easeInOutFunc)
                );
            }
        }

        public void onRelease(PointerEventData _data) {
            onButtonRelease(_data.button == PointerEventData.InputButton.Left);
        }

        /// <summary>
        /// Order matters: sound, hide sync, the dead early return, new-role detection, uncover
        /// logic, ability state, death, arrest, and finally the attempt flag is cleared.
        /// </summary>
        public void renew(RoleData _data, string _info, string _name, bool _set_up = false) {
            checkRoleAudio(_data);
            checkRoleAnimation(_data);

            // The hide is animated except during setUp.
            if(_data.getIsHidden() != hidden) {
                hide(_data.getIsHidden(), !_set_up);
            }

            // After death nothing else is refreshed, not even the arrest state.
            if(dead)
                return;

            bool new_visual_role = false;

            // Compared before role_data is overwritten below.
            if(role_data.role != _data.role) {
                new_visual_role = true;
            }

            role_data = _data;

            // For example, a card disguised at the last renew but not now has had_disguise true
            // against false, so it is re-uncovered and shows the underlying role.
            new_visual_role = new_visual_role || had_disguise != _data.getDisguise().is_some || 
                (previous_visual_role.is_some && !(visual_data.role == previous_visual_role.value));
            previous_visual_role = visual_data.role.maybe();
            had_disguise = _data.getDisguise().is_some;

            // Any of three signals counts as investigated: the visual data, the real data, or an
            // arrest reveal.
            if(visual_data.getIsInvestigated()
                || _data.getIsInvestigated()
                || as_investigated)
            {
                // A first uncover or a new visual role redraws the whole card; otherwise only the
                // changes below apply.
                if(!investigated || new_visual_role) {
                    uncover(_info, _name);
                }
                else {
                    // Update obscured visual state
                    if(obscured && !_data.getIsObscured()) {
                        if(arrested) {
                            // Reveal from arrest...
                            revealFromArrest(_info, _name);
                        }
                        else {
                            uncover(_info, _name);
                        }
                    }

                    // Data for current role is alive
                    if(!_data.getIsDead()) {

                        // The key for the role changed
                        if(!_data.getIsArrested() && visual_data.getIsObscured() && !obscured) {
                            uncover(_info, _name);
                        }

                        // It changed what info the role has
                        if(visual_data.hasInfo) {
                            tryWriteInfo(_info);
                        }
                    }
                }


                // It was changed from not being able to ability to being able to ability

                if(ability_available) {
                    if(!visual_data.getHasAnyAbility() || visual_data.getIsAbilityExhausted()) {
                        // They're alive, they dont have an ability or its exhausted.
                        ability_visual.onUseAbility();
                    }
                }
                // Restores the ability visual when the visual role has an unexhausted ability that
                // is not currently shown as available.
                if(visual_data.getHasAnyAbility() && !visual_data.getIsAbilityExhausted() && !ability_available) {
                    // They're alive, and they have a newly available ability.
                    ability_visual.restoreAbility(visual_data);
                }

            }
            else if(attempting_investigation) {
                CoroutineLibrary.shake(transform, 0.15f, 10f).start(this);
            }
            
            // Death is handled once; the gunshot is queued only outside setUp and when the card is
            // not hidden.
            if(!dead && role_data.getIsDead()) {
                if(!_set_up && !_data.getIsHidden()) {
                    AudioHandler.Sfx.Queuer.queueSfx(Sfx.GUNSHOT, 0.85f);
                }
                kill();
                
            }
            if(!arrested && role_data.getIsArrested()) {
                arrest(_info, _name);
            }


            // Cleared here, so only the renew right after a knock can shake the card.
            attempting_investigation = false;
        }

        /// <summary>
        /// Plays a sound the data asked for and resets the request, so the next renew does not
        /// replay it; data without IHaveAudio gives null and is skipped.
        /// </summary>
        private void checkRoleAudio(RoleData _role) {
            var _sound_data = _role as IHaveAudio;
            if(_sound_data is IHaveAudio && _sound_data.play_sfx_immidiate.is_some) {
                AudioHandler.Sfx.playSfx(_sound_data.play_sfx_immidiate.value, 1f);
                _sound_data.resetWantedSfx();
            }
        }
        private void checkRoleAnimation(RoleData _role) {
        }

        /// <summary>
        /// The animated path also toggles interaction and raycasts before scaling over 0.95 seconds
        /// and fading over 0.65 seconds; the instant path uses putOn and sets the scale directly.
        /// </summary>
        private void hide(bool _true, bool _animate = true) {
            hidden = _true;

            if(_animate) {
                visual_group.interactable = !_true;
                visual_group.blocksRaycasts = !_true;

                hide_runner.run(
                    visual_group.transform.scaleTransform(_true?0:1, 0.95f, CoroutineExtensions.easeOutBackFunc),
                    visual_group.fade(_true?0:1, 0.65f, CoroutineExtensions.easeInOutFunc)
                );
            }
            else {
                visual_group.putOn(!_true);
                visual_group.transform.localScale = _true ? new Vector3(0, 0, 1) : new Vector3(1,1,1);
            }
        }

        /// <summary>
        /// Uses the visual data, so a disguised character shows as its disguise.
        /// </summary>
        public void uncover(string _info, string _name) {
            uncoverWithData(visual_data, _info, _name);
        }


        /// <summary>
        /// Reveals the data as its own role.
        /// </summary>
        private void uncoverWithData(RoleData _data, string _info, string _name, bool _arrested = false, bool _check_true_evil = true) {
            uncoverWithData(_data, _info, _name, _data.role, _arrested, _check_true_evil);
        }
        /// <summary>
        /// The icon comes from the reveal role. The name shows "?????" in black when obscured and
        /// not arrested; otherwise it shows _name if the reveal role matches the data's role, or
        /// else the reveal role's plain name, coloured by that role's classification.
        /// </summary>
        private void uncoverWithData(RoleData _data, string _info, string _name, Roles _custom_reveal, bool _arrested = false, bool _check_true_evil = true) {
            investigated = true;

            door_group.fade(0.0f, 0.15f, CoroutineExtensions.easeInOutFunc).start(this);

            obscured = _data.getIsObscured();

            icon.sprite = roles_visuals_so[_custom_reveal];

            // Icon colouring tests the true alignment only for an arrest reveal when
            // _check_true_evil is set.
            colourIcon(_data, _custom_reveal, _arrested && _check_true_evil);

            icon.gameObject.SetActive(!obscured);
            icon.transform.SetAsFirstSibling();

            character_name.text = (obscured && !_arrested) ? "?????" : (_data.role == _custom_reveal ? _name : _custom_reveal.toStringPlain());

            character_name.color = (obscured && !_arrested) ? 
                Color.black : roles_visuals_so[CaseHelper.getClassificationFromRoleType(_custom_reveal)].role_text_colour;

            // If the role has an ability, then change them visually
            if(_data.getHasAnyAbility()) {
                ability_visual.onInvestigate(_data);
            }
            else if(_arrested && visual_data.getHasAnyAbility()) {
                ability_visual.onInvestigate(visual_data);
            }

            obscured_image.SetActive(obscured);

            tryWriteInfo(_info);
        }

        /// <summary>
        /// Three cases: the data is revealed as its own role; the visual role already equals the
        /// reveal role; or the reveal role differs from both.
        /// </summary>
        private void revealFromArrest(string _info, string _name) {
            // Revealing role immediately, and is not disguised
            if(role_data.reveal_as == role_data.role) {
                // They are trying to pretend they weren't found out
                if(!investigated) {
                    // Lets later renews treat the card as investigated even though it was never
                    // knocked.
                    as_investigated = true;
                }
                uncoverWithData(role_data, _info, _name, true);
            }
            // It's obscured, so it'll never reveal what we want it to so uncover normally
            else if(visual_data.role == role_data.reveal_as) {
                // Uncovers only if not yet investigated, and skips the true-alignment colouring.
                if(!investigated) {
                    uncoverWithData(visual_data, _info, _name, true, false);
                    as_investigated = true;
                }
            }
            // Different reveal as than what is actually shown
            else {
                // Shows the reveal role's icon and name over the real data.
                uncoverWithData(role_data, _info, _name, role_data.reveal_as, true);
            }
        }

        /// <summary>
        /// Chains fill even on a dead card, but a dead card is not revealed.
        /// </summary>
        public void arrest(string _info, string _name) {
            arrested = true;

            arrest_bars_runner.run(chains.fill(1f, 0.2f, CoroutineExtensions.easeInOutFunc));
            
            if(dead) {
                return;
            }
            
            revealFromArrest(_info, _name);
        }

        /// <summary>
        /// The controller is kept so revealTruth can destroy it, and the address is moved to the
        /// last sibling so it draws above the death animation.
        /// </summary>
        public void kill() {
            dead = true;

            var _death_anim = Instantiate(death_anim_prefab, transform).gameObject;
            _death_anim.GetComponent<CharacterDeathAnimationController>().kill(death_reference);

            death_controller = _death_anim.GetComponent<CharacterDeathAnimationController>().maybe();

            character_address.transform.SetAsLastSibling();

            // The dead text is looked up with the dead key, with englishDead passed along.
            tryWriteInfo(LocalisationHelper.checkTranslation(localisation_asset, loc_dead_key, englishDead, true));
        }

        /// <summary>
        /// When obscured, tags are processed first and then each character outside the kept set
        /// becomes a block at 85% size. Either way the written text becomes current_dialogue.
        /// </summary>
        private void tryWriteInfo(string _info) {
            if(obscured) {

                // Digits, the listed ASCII and full-width punctuation, and spaces are kept; for
                // example "Hi 42!" becomes two blocks, then " 42!".
                Regex _part_regex = new Regex("[^0-9.,!*?！。！， ]");
                
                _info = _info.replaceTags("<", ">", (_t, _m) => "A", ("sprite",""));
                _info = _info.removeCommonRichTextTags();

                _info = _part_regex.Replace(_info, "<size=85%>■</size>");
            }

            current_dialogue = _info;

            text_box.writeDialogue(_info);
        }

        /// <summary>
        /// A second call only rewrites the truth text. The first call unhides the card, creates
        /// truth_switch, shows the real role's icon and name even when obscured, removes the death
        /// animation, empties the chains and captures the current text as pre_truth.
        /// </summary>
        public void revealTruth() {

            if(truth_time) {
                showing_truth = true;
                text_box.writeDialogue(role_data.getTruthString());
                return;
            }

            if(hidden) {
                hide(false, true);
            }

            truth_switch = new CoroutineRunner(this);
            truth_time = true;
            showing_truth = true;

            door_group.alpha = 0;
           
            icon.sprite = roles_visuals_so[role_data.role];

            colourIcon(role_data, role_data.role, true);

            truth_switch_icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0f);
            
            icon.transform.SetAsFirstSibling();
            icon.gameObject.SetActive(true);
            
            obscured_image.SetActive(false);

            character_name.text = role_data.name;

            character_name.color = roles_visuals_so[CaseHelper.getClassificationFromRoleType(role_data.role)].role_text_colour;

            if(role_data.getHasAnyAbility()) {
                ability_visual.revealAbility();
            }

            if(death_controller.is_some) {
                death_controller.value.destroySelf();
                death_controller = new Maybe<CharacterDeathAnimationController>();
            }

            arrest_bars_runner.run(chains.fill(0f, 0.2f, CoroutineExtensions.easeInOutFunc));

            // Captured before the truth is written, since writing replaces the text box contents.
            pre_truth = text_box.getWrittenText().maybe();
            if(pre_truth.value == "") {
                pre_truth = new Maybe<string>();
            }
            
            text_box.writeDialogue(role_data.getTruthString());

            // Symbols are shown only if the setting is on, and the first update creates the
            // controller.
            if(SettingsHandler.show_truth_symbols) {
                truth_symbol_controller.updateSymbols(role_data.getIsArrested(), role_data.getIsTainted(), role_data.getIsDead(), role_data.getIsObscured());
            }
        }
        /// <summary>
        /// Does nothing without earlier text; otherwise it jiggles the card unless a jiggle is
        /// already running, writes the other text and flips showing_truth.
        /// </summary>
        public void toggleTruthAndPre() {
            if(!pre_truth.is_some) {
                return;
            }
            if(!jiggler_runner.is_running) {
                jiggler_runner.run(transform.jiggle());
            }

            if(showing_truth) {
                text_box.writeDialogue(pre_truth.value);
            }
            else {
                text_box.writeDialogue(role_data.getTruthString());
            }
            showing_truth = !showing_truth;
        }

        /// <summary>
        /// Ignored outside truth time, and switching off when no controller exists does not create
        /// one.
        /// </summary>
        public void toggleTruthSymbols(bool _on) {
            if(!truth_time) {
                return;
            }
            if(!_on && !m_symbol_controller.is_some) {
                return;
            }
            truth_symbol_controller.gameObject.SetActive(_on);
        }

        /// <summary>
        /// For example, with testing on, a role shown as itself whose true alignment differs from
        /// its type's alignment takes the EVIL colour if it is truly evil, or the GOOD colour
        /// otherwise; all other cases use the reveal role's classification colour.
        /// </summary>
        private void colourIcon(RoleData _data, Roles _custom_reveal, bool _test_true_alignment) {

            if(_test_true_alignment && _custom_reveal == _data.role && _data.getTrueAlignment() != CaseHelper.getAlignmentFromRoleType(_data.role)) {
                
                icon.color = roles_visuals_so[(_data.getTrueAlignment() == Alignments.EVIL ? Alignments.EVIL : Alignments.GOOD)];
            }
            else {
                icon.color = roles_visuals_so[CaseHelper.getClassificationFromRoleType(_custom_reveal)].class_colour;
            }
        }
        
        /// <summary>
        /// Darkens the background to 0.7 grey and shrinks the card to 0.98, or returns it to white
        /// and scale 1.
        /// </summary>
        public void darken(bool _true = true) {
            background_darken_runner.run(card_background.fadeToColour(_true ? new Color(0.7f, 0.7f, 0.7f) : Color.white, 0.35f, CoroutineExtensions.easeInOutFunc));
            focus_loop_runner.run(transform.scaleTransform(_true ? 0.98f : 1f, 0.3f, CoroutineExtensions.easeInOutFunc));
       
        }
        /// <summary>
        /// Scales the background to 1.03; with _loop it runs the pulse on the card, otherwise the
        /// card scale goes to 1, which also undoes the 0.98 scale from darken.
        /// </summary>
        public void focus(bool _true = true, bool _loop = false) {
            focus_runner.run(card_background.transform.scaleTransform(_true ? 1.03f : 1f, 0.35f, CoroutineExtensions.easeInOutFunc));

            if(_true && _loop) {
                focus_loop_runner.run(focusLoopAnimation());
            }
            else {
                focus_loop_runner.run(transform.scaleTransform(1f, 0.3f, CoroutineExtensions.easeInOutFunc));
            }
        }
        /// <summary>
        /// Fades the ability focus image to 0.2 alpha, or back to zero.
        /// </summary>
        public void abilityFocus(bool _true) {
            ability_focus_runner.run(ability_focus_image.fade(_true ? 0.2f : 0f, 0.35f, CoroutineExtensions.easeInOutFunc));
        }

        public void undarkenAndUnfocus() {
            darken(false);
            focus(false, false);
        }

        /// <summary>
        /// Never ends by itself: each cycle scales to 1.03 over 0.65 seconds and to 1.02 over 0.6
        /// seconds, then waits 0.6 seconds.
        /// </summary>
        IEnumerator focusLoopAnimation() {
            while(true) {
                yield return transform.scaleTransform(1.03f, 0.65f, CoroutineExtensions.easeInOutFunc);
                yield return transform.scaleTransform(1.02f, 0.6f, CoroutineExtensions.easeInOutFunc);
                yield return CoroutineLibrary.wait(0.6f);
            }
        }

        private string englishDead() {
            return "*Dead*";
        }
    }
}
