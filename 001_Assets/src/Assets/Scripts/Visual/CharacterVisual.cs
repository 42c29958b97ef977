/*
 * Draws one character card on the board and keeps it in step with that character's RoleData as new
 * case snapshots arrive through renew. renew reveals, obscures, kills, arrests or hides the card.
 * Pointer input goes to callbacks set by the owner: onPress knocks to investigate, arms an
 * ability, or starts an arrest. onButtonRelease fires an armed ability or the override callback.
 * After revealTruth the card enters a truth mode that shows the true role, and clicks then toggle
 * between the truth text and the text shown before. setUp must run before renew, and
 * setUpCallbacks before any input, because the callbacks are invoked directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Coroutines;
using BraleRo;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Unity;

namespace Visual
{
    public class CharacterVisual : MonoBehaviour, IAmLocalised
    {
        /// <summary>
        /// These parts only show once the card has been uncovered; the next header's parts are the
        /// closed door shown before that.
        /// </summary>
        [Header("References (Investigated)")]
        [SerializeField] private RectTransform jigglered;
        [SerializeField] private RectTransform icon_parent;
        [SerializeField] private RectTransform death_reference;
        [SerializeField] private RectTransform ability_reference;
        [SerializeField] private Image card_background;
        [SerializeField] private Image icon;
        [SerializeField] private TMP_Text character_address;
        [SerializeField] private TMP_Text character_name;
        [SerializeField] private KnockVisual knock_visual;
        [SerializeField] private List<Image> chains;
        [SerializeField] private TextBox text_box;
        [SerializeField] private GameObject obscured_image;
        [Header("References (Not Investigated)")]
        [SerializeField] private CanvasGroup door_group;
        [SerializeField] private Image door;
        [SerializeField] private TMP_Text door_address;
        [SerializeField] private Image ability_focus_image;
        [Header("References (Other)")]
        [SerializeField] private CanvasGroup visual_group;
        [SerializeField] private Image truth_switch_icon;
        [SerializeField] private CharacterSymbolController character_symbol_controller;
        [Header("Prefabs")]
        [SerializeField] private CharacterDeathAnimationController death_anim_prefab;
        [SerializeField] private CharacterAbilityVisual ability_visual_prefab;
        /// <summary>
        /// dead and arrested are only ever set to true here. truth_time is set only by revealTruth.
        /// investigated becomes true on the first uncover. as_investigated marks a card uncovered
        /// by an arrest reveal, so later renews still treat it as investigated.
        /// </summary>
        bool truth_time, showing_truth, dead, arrested, investigated, as_investigated, obscured, hidden,
            had_disguise, is_hovering;
        /// <summary>
        /// Text on the card just before the truth was revealed; it stays empty when there was none,
        /// and then truth-mode clicks do nothing.
        /// </summary>
        Maybe<string> pre_truth = new Maybe<string>();
        RoleData role_data;
        RoleVisualDataSO roles_visuals_so;
        /// <summary>
        /// The visual role seen on the previous renew, so a change of displayed role forces the
        /// card to be redrawn.
        /// </summary>
        Maybe<Roles> previous_visual_role = new Maybe<Roles>();
        int address;
        /// <summary>
        /// While set, a click goes only to this callback, and investigate, arrest and press
        /// handling all return early.
        /// </summary>
        Maybe<System.Action<RoleData, int>> override_click = new Maybe<System.Action<RoleData, int>>();
        System.Action<int> on_investigate, on_arrest;
        System.Action<RoleData, int> on_ability;
        System.Action<CharacterVisual, int> on_hover, stop_hover;
        System.Action<RoleData, bool> on_hover_truth, on_hover_truth_change;
        System.Action<RoleData> stop_hover_truth;
        System.Action<Vector2> create_ripple;
        /// <summary>
        /// One runner per animation channel, so each effect is driven by its own runner.
        /// truth_switch is not created in Awake, only in revealTruth.
        /// </summary>
        CoroutineRunner reveal_fill;
        MultiCoroutineRunner arrest_runner;
        CoroutineRunner arrest_bars_runner;
        CoroutineRunner jiggler_runner;
        CoroutineRunner background_darken_runner, focus_runner, focus_loop_runner, ability_focus_runner, truth_switch;
        MultiCoroutineRunner hide_runner;
        CoroutineRunner scale_runner;
        Maybe<CharacterSymbolController> m_symbol_controller = new Maybe<CharacterSymbolController>();
        bool button_pressed;
        /// <summary>
        /// Flags set on press and read later: attempting_ability is read on release, and
        /// attempting_investigation is read by the renew that the investigate callback leads to.
        /// </summary>
        bool attempting_ability, attempting_investigation;
        /// <summary>
        /// The last string sent to the text box (masked if obscured); used to skip rewriting the
        /// same text.
        /// </summary>
        string current_dialogue = "";
        /// <summary>
        /// The readable text behind the current masked dialogue, kept so the truth view can show it
        /// unmasked.
        /// </summary>
        Maybe<string> unobscured_text = new Maybe<string>();
        Maybe<CharacterDeathAnimationController> death_controller = new Maybe<CharacterDeathAnimationController>();
        Vector3 location_position, icon_position;
        Maybe<CharacterAbilityVisual> m_ability_visual = new Maybe<CharacterAbilityVisual>();
        /// <summary>
        /// Tests m_ability_visual first, so asking whether an ability is available never creates
        /// the ability visual.
        /// </summary>
        bool ability_available => m_ability_visual.is_some && ability_visual.available;
        /// <summary>
        /// The role the player is shown, which may differ from role_data itself (getVisualRole).
        /// </summary>
        RoleData visual_data => role_data.getVisualRole();

        /// <summary>
        /// Created on first read, as a child of the jiggled transform so it moves with the card.
        /// </summary>
        public CharacterSymbolController truth_symbol_controller
        {
            get
            {
                if (!m_symbol_controller.is_some)
                {
                    m_symbol_controller = Instantiate(character_symbol_controller, jigglered).maybe();
                }

                return m_symbol_controller.value;
            }
        }

        /// <summary>
        /// Reading this creates the ability prefab under ability_reference on first use;
        /// ability_available exists so checks avoid that side effect.
        /// </summary>
        CharacterAbilityVisual ability_visual
        {
            get
            {
                if (!m_ability_visual.is_some)
                {
                    m_ability_visual = Instantiate(ability_visual_prefab, ability_reference).maybe();
                }

                return m_ability_visual.value;
            }
        }

        /// <summary>
        /// Once arrested, the card reports the role it was revealed as on arrest instead of the
        /// visual role.
        /// </summary>
        public Roles visual_role => arrested ? role_data.reveal_as : visual_data.role;
        public bool is_investigated => role_data.getIsInvestigated();
        
        
        
        
        /// <summary>
        /// Runners need the MonoBehaviour to start coroutines, so they are built here before any
        /// setUp or input.
        /// </summary>
        void Awake()
        {
            jiggler_runner = new CoroutineRunner(this);
            reveal_fill = new CoroutineRunner(this);
            arrest_bars_runner = new CoroutineRunner(this);
            background_darken_runner = new CoroutineRunner(this);
            focus_runner = new CoroutineRunner(this);
            focus_loop_runner = new CoroutineRunner(this);
            ability_focus_runner = new CoroutineRunner(this);
            arrest_runner = new MultiCoroutineRunner(this);
            hide_runner = new MultiCoroutineRunner(this);
            scale_runner = new CoroutineRunner(this);
        }

        /// <summary>
        /// role_data is stored before renew, so renew's role comparison sees the same object and
        /// raises no refresh. Passing _set_up true makes any hiding instant and suppresses the
        /// death gunshot.
        /// </summary>
        public void setUp(RoleData _data, RoleVisualDataSO _role_visual_so, int _address, Vector3 _normal_position,
            CaseSnapshot _snap, System.Random _rng)
        {
            address = _address;
            character_address.text = address.ToString();
            door_address.text = _address.ToString();
            door.sprite = _role_visual_so.getRandomDoor(_rng);
            role_data = _data;
            roles_visuals_so = _role_visual_so;
            location_position = _normal_position;
            icon_position = icon_parent.localPosition;
            had_disguise = _data.getDisguise().is_some;
            renew(_data, _snap, true);
        }
        
        public void setUpCallbacks(System.Action<int> _investigate_callback, System.Action<int> _arrest_callback,
            System.Action<RoleData, int> _ability_callback, System.Action<CharacterVisual, int> _on_hover, 
            System.Action<CharacterVisual, int> _on_unhover, System.Action<RoleData, bool> _hover_truth, 
            System.Action<RoleData> _unhover_truth, System.Action<RoleData, bool> _change_end_hover_type,
            System.Action<Vector2> _create_ripple)
        {
            on_investigate = _investigate_callback;
            on_arrest = _arrest_callback;
            on_ability = _ability_callback;
            on_hover = _on_hover;
            stop_hover = _on_unhover;
            on_hover_truth = _hover_truth;
            on_hover_truth_change = _change_end_hover_type;
            stop_hover_truth = _unhover_truth;
            create_ripple = _create_ripple;
        }
        
        /// <summary>
        /// Stored as a Maybe so the input handlers can test is_some.
        /// </summary>
        public void setOverrideCallback(System.Action<RoleData, int> _override_click_callback)
        {
            override_click = _override_click_callback.maybe();
        }

        public void removeOverrideCallback()
        {
            override_click = new Maybe<System.Action<RoleData, int>>();
        }

        /// <summary>
        /// Slides the card to the position given in setUp, overshooting slightly with
        /// ease-out-back.
        /// </summary>
        public void moveToPosition()
        {
            Audio.AudioHelper.play(Audio.Sfx.CARD, .5f);
            CoroutineLibrary.start(CoroutineLibrary.moveTransform(transform, location_position, .7f,
                CoroutineExtensions.easeOutBackFunc), this);
        }

        /// <summary>
        /// Hidden cards ignore hover except in truth mode. In truth mode the switch icon pulses
        /// only when there is pre-truth text to toggle to. Outside truth mode, hover is reported
        /// only for a live, investigated, unobscured card.
        /// </summary>
        public void onHover()
        {
            if(!truth_time && hidden) return;
            jiggler_runner.run(Jiggler.jiggle(jigglered));
            Audio.AudioHelper.play(Audio.Sfx.CHARACTER_HOVER, .8f);
            is_hovering = true;
            if(truth_time)
            {
                // Relies on revealTruth having created truth_switch; truth_time is only set there.
                on_hover_truth(role_data, showing_truth);
                if (pre_truth.is_some)
                    truth_switch.run(CoroutineLibrary.fadeInOutContinuous(truth_switch_icon,
                        1, .7f, .5f, .5f, CoroutineExtensions.easeInOutFunc));
                return;
            }
            if (dead || !investigated || obscured)
                return;
            on_hover(this, address);
        }

        /// <summary>
        /// Unlike onHover, the stop callback is sent for any visible card, including dead or
        /// uninvestigated ones.
        /// </summary>
        public void onUnHover()
        {
            if(!truth_time && hidden) return;
            is_hovering = false;
            if (truth_time)
            {
                stop_hover_truth(role_data);
                if (pre_truth.is_some)
                    truth_switch.run(CoroutineLibrary.fade(truth_switch_icon, 0, .35f,
                        CoroutineExtensions.easeInOutFunc));
                return;
            }

            stop_hover(this, address);
        }

        /// <summary>
        /// Stops the focus loop first so its pulsing scale does not fight this one. Scaling up to
        /// 1.17 takes 0.5s; scaling back to 1 takes 0.15s.
        /// </summary>
        public void scaleVisual(bool _up)
        {
            focus_loop_runner.stop();
            scale_runner.run(CoroutineLibrary.scaleTransform(transform, _up ? 1.17f : 1, _up ? .5f : .15f,
                CoroutineExtensions.easeInOutFunc));
        }

        /// <summary>
        /// For an uninvestigated card it knocks, and the investigate callback fires only when the
        /// knock animation finishes. For an investigated card with an ability it only arms the
        /// ability, which onButtonRelease then fires. button_pressed blocks repeats until onLeave
        /// clears it.
        /// </summary>
        public void tryInvestigateOrAbility()
        {
            if(truth_time) return;
            if(hidden) return;
            if (button_pressed || dead) return;
            if (override_click.is_some) return;
            if (!investigated)
            {
                button_pressed = true;
                Audio.AudioHelper.play(Audio.Sfx.DOOR_KNOCK);
                knock_visual.animateKnock(() =>
                {
                    // Marks the attempt so the renew that follows can shake the card if it could
                    // not be investigated.
                    attempting_investigation = true;
                    on_investigate(address);
                });
                return;
            }

            if (ability_available)
            {
                button_pressed = true;
                attempting_ability = true;
            }
        }

        /// <summary>
        /// The arrest is reported from the completion callback of the 1-second icon scale to 1.1,
        /// after shakes of the card and icon that run alongside it.
        /// </summary>
        public void tryArrest()
        {
            if(truth_time) return;
            if(hidden) return;
            if (arrested || dead) return;
            if (button_pressed) return;
            if (override_click.is_some) return;
            button_pressed = true;
            Audio.AudioHelper.playAsSfx(Audio.Atmo.GATE_CLOSE, .85f);

            arrest_runner.run(
                CoroutineLibrary.shake(transform, 1, .1f, 10, CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.rotationShake(transform, 1, .1f, 5, CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.shake(icon_parent, 1, .1f, 10, CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.addCallback(
                    CoroutineLibrary.scaleTransform(icon_parent, 1.1f, 1, CoroutineExtensions.easeInOutFunc), ()=>
                    {
                        // The arrest is reported, then the icon scale and the card position are
                        // set back, and the closing-gate sound is swapped for its end sound.
                        on_arrest(address);
                        CoroutineLibrary.start(CoroutineLibrary.scaleTransform(icon_parent, 1, 1,
                            CoroutineExtensions.easeInOutFunc), this);
                        CoroutineLibrary.start(CoroutineLibrary.moveTransform(transform, location_position, .1f,
                            CoroutineExtensions.easeInOutFunc), this);
                        Audio.AudioHelper.stopIfPlaying(Audio.Atmo.GATE_CLOSE);
                        Audio.AudioHelper.play(Audio.Sfx.GATE_END, .85f);
                    })
            );
        }

        /// <summary>
        /// On Click, basically.
        /// </summary>
        /// <param name="_check_ab">Should we check for an ability use, or is it just a direct call for stopping the
        /// knock?</param>
        public void onButtonRelease(bool _check_ab = true)
        {
            // In truth mode a click only toggles the text. With an override set, the override
            // fires only when _check_ab is true. Otherwise onLeave clears the press state, and an
            // armed ability fires if it is still available.
            if (truth_time)
            {
                toggleTruthAndPre();
                return;
            }
            
            if (override_click.is_some)
            {
                if(_check_ab)
                    override_click.value(role_data, address);
                return;
            }
            onLeave();
            if (attempting_ability && ability_available)
            {
                attempting_ability = false;
                on_ability(role_data, address);
            }
        }
        
        /// <summary>
        /// Shift plus left click arrests, and a plain left click investigates or uses an ability. A
        /// right click arrests, and other buttons are ignored.
        /// </summary>
        public void onPress(PointerEventData _data)
        {
            if(truth_time) return;
            if(button_pressed) return;
            if (override_click.is_some) return;
            if(hidden) return;
            if (_data.button == PointerEventData.InputButton.Left)
            {
                if (GameHandler.UniversalInput.shift_down)
                {
                    tryArrest();
                    return;
                }
                tryInvestigateOrAbility();
                return;
            }

            if (_data.button == PointerEventData.InputButton.Right)
            {
                tryArrest();
            }
        }

        /// <summary>
        /// Clears button_pressed, ends a running knock, and if the arrest animation is still going,
        /// snaps the card and icon back to their setUp positions and runs an icon scale back to 1
        /// on the arrest runner.
        /// </summary>
        public void onLeave()
        {
            button_pressed = false;
            if (knock_visual.is_running)
            {
                knock_visual.endEarly();
            }

            if (arrest_runner.is_running)
            {
                Audio.AudioHelper.stopIfPlaying(Audio.Atmo.GATE_CLOSE);
                transform.localEulerAngles = Vector3.zero;
                transform.localPosition = location_position;
                icon_parent.localPosition = icon_position;

                arrest_runner.run(CoroutineLibrary.scaleTransform(icon_parent, 1, .35f,
                    CoroutineExtensions.easeInOutFunc));
            }
        }

        /// <summary>
        /// Only a left-button release may fire the override callback; an armed ability is still
        /// checked for any button.
        /// </summary>
        public void onRelease(PointerEventData _data)
        {
            onButtonRelease(_data.button == PointerEventData.InputButton.Left);
        }
        
        /// <summary>
        /// Brings the card in line with a new snapshot. Audio and hiding are always handled. Once
        /// dead, nothing else updates. Otherwise it decides whether to redraw, refreshes info and
        /// ability state, plays the failed-investigation shake, and applies a new death or arrest.
        /// </summary>
        public void renew(RoleData _data, CaseSnapshot _snap, bool _set_up = false)
        {
            checkRoleAudio(_data);
            checkRoleAnimation(_data);
            if (_data.getIsHidden() != hidden)
            {
                hide(_data.getIsHidden(), !_set_up);
            }

            // A dead card keeps its death visual; later snapshots cannot redraw it.
            if (dead) return;

            bool info_refresh = false;

            // The comparison must run before role_data is replaced below.
            if (role_data.role != _data.role)
            {
                info_refresh = true;
            }
            
            role_data = _data;
            
            // Redraw also when a disguise appears or goes, or when the shown role changes. For
            // example, if had_disguise was true and the new data has no disguise, info_refresh
            // becomes true and the card is uncovered again with the new visual role.
            info_refresh = info_refresh || had_disguise != _data.getDisguise().is_some ||
                           (previous_visual_role.is_some && !(visual_data.role == previous_visual_role.value));
            previous_visual_role = visual_data.role.maybe();
            had_disguise = _data.getDisguise().is_some;

            // as_investigated keeps a card revealed by arrest on this path even when its data says
            // it was never investigated.
            if (visual_data.getIsInvestigated() || _data.getIsInvestigated() || as_investigated)
            {
                // First reveal or a changed identity redraws everything, and re-sends hover so
                // listeners see the new role.
                if (!investigated || info_refresh)
                {
                    uncover(_snap);
                    if (is_hovering && !obscured)
                        on_hover(this, address);
                }
                else
                {
                    // Obscuring was lifted since the last draw: an arrested card is redrawn
                    // through the arrest reveal so it keeps its reveal role; any other card is
                    // uncovered normally.
                    if (obscured && !_data.getIsObscured())
                    {
                        if (arrested)
                        {
                            revealFromArrest(_snap);
                        }
                        else
                        {
                            uncover(_snap);
                            if (is_hovering)
                                on_hover(this, address);
                        }
                    }

                    if (!_data.getIsDead())
                    {
                        // The reverse case: the visual role is now obscured but the card is not,
                        // so uncover again to mask it.
                        if (!_data.getIsArrested() && visual_data.getIsObscured() && !obscured)
                        {
                            uncover(_snap);
                        }

                        // Info strings can depend on the snapshot, so they are rewritten each
                        // renew; tryWriteInfo skips unchanged text.
                        if (visual_data.hasInfo)
                        {
                            tryWriteInfo(visual_data.getInfoString(_snap));
                        }
                    }
                }

                // An ability shown as available but now gone or exhausted is marked used.
                if (ability_available)
                {
                    if (!visual_data.getHasAnyAbility() || visual_data.getIsAbilityExhausted())
                    {
                        ability_visual.onUseAbility();
                    }
                }

                // The opposite case: the ability came back, so the visual is restored from the
                // visual role.
                if (
                    visual_data.getHasAnyAbility() &&
                    !visual_data.getIsAbilityExhausted() &&
                    !ability_available
                )
                {
                    ability_visual.restoreAbility(visual_data);
                }
            }

            else if (attempting_investigation)
            {
                if (!(_data.canBeInvestigated(_snap.board) &&
                      _data.getVisualRole().canBeInvestigated(_snap.board)))
                {
                    CoroutineLibrary.start(CoroutineLibrary.shake(transform, .15f, 10), this);
                }
            }

            
            
            // Uses role_data, now the new data, against the old dead flag, so the death runs once.
            // No gunshot during setUp or while the card is hidden.
            if (!dead && role_data.getIsDead())
            {
                if (!_set_up && !_data.getIsHidden())
                {
                    Audio.AudioHandler.Sfx.Queuer.queueSfx(Audio.Sfx.GUNSHOT, .85f);
                }

                kill(_snap);
            }

            // Runs after kill; arrest still fills the chains on a dead card but skips the reveal.
            if (!arrested && role_data.getIsArrested())
            {
                arrest(_snap);
            }

            // The attempt only matters for the renew that directly follows it.
            attempting_investigation = false;
        }

        /// <summary>
        /// Plays a one-shot sound requested by the role, then clears the request so the next renew
        /// does not repeat it.
        /// </summary>
        void checkRoleAudio(RoleData _role)
        {
            if (_role is IHaveAudio _has_audio)
            {
                if (_has_audio.play_sfx_immidiate.is_some)
                {
                    Audio.AudioHandler.Sfx.playSfx(_has_audio.play_sfx_immidiate.value);
                    _has_audio.resetWantedSfx();
                }
            }
        }

        void checkRoleAnimation(RoleData _role)
        {
            
        }

        /// <summary>
        /// The animated path blocks input and scales and fades the card over about a second, with a
        /// ripple and sound. The instant path, used during setUp, sets the group state and scale
        /// directly. The z scale stays 1 either way.
        /// </summary>
        void hide(bool _true, bool _animate = true)
        {
            hidden = _true;
            if(_animate)
            {
                visual_group.interactable = !_true;
                visual_group.blocksRaycasts = !_true;
                
                hide_runner.run(CoroutineLibrary.scaleTransform(visual_group.transform, _true ? 0 : 1, 
                        .95f, CoroutineExtensions.easeOutBackFunc), 
                    CoroutineLibrary.fade(visual_group, _true ? 0 : 1, .65f, CoroutineExtensions.easeInOutFunc));
                create_ripple(transform.localPosition);
                Audio.AudioHandler.Sfx.Queuer.queueSfx(_true ? Audio.Sfx.EMBER_RIPPLE : Audio.Sfx.EMBER_RIPPLE_2);
            }
            else
            {
                visual_group.putOn(!_true);
                visual_group.transform.localScale = _true ? new Vector3(0, 0, 1) : new Vector3(1, 1, 1);
            }
        }

        /// <summary>
        /// Uncovers with the visual role, so a disguised character shows its disguise.
        /// </summary>
        public void uncover(CaseSnapshot _snap)
        {
            uncoverWithData(visual_data, _snap);
        }

        /// <summary>
        /// Reveals the data as its own role.
        /// </summary>
        void uncoverWithData(RoleData _data, CaseSnapshot _snap, bool _arrested = false, bool _check_true_evil = true)
        {
            uncoverWithData(_data, _snap, _data.role, _arrested, _check_true_evil);
        }
        
        /// <summary>
        /// _custom_reveal picks the icon, colour and name, and may differ from _data.role after an
        /// arrest reveal. When obscured and not arrested, the name becomes "?????" in black and the
        /// icon is hidden. When the reveal role differs from the data's role, the plain role name
        /// replaces the character name.
        /// </summary>
        void uncoverWithData(RoleData _data, CaseSnapshot _snap, Roles _custom_reveal, bool _arrested = false, bool _check_true_evil = true)
        {
            investigated = true;
            CoroutineLibrary.start(CoroutineLibrary.fade(door_group, 0, .15f, CoroutineExtensions.easeInOutFunc), this);
            // The earlier obscured state is needed below to notice a card that has just become
            // obscured.
            bool wasObscured = obscured;
            obscured = _data.getIsObscured();
            icon.sprite = roles_visuals_so[_custom_reveal];
            colourIcon(_data, _custom_reveal, _arrested && _check_true_evil);
            icon.gameObject.SetActive(!obscured);
            // Moving the icon to the first sibling draws it under the card's other UI elements.
            icon.transform.SetAsFirstSibling();

            character_name.text = obscured && !_arrested ? "?????"
                : (_data.role == _custom_reveal ? _data.name : _custom_reveal.toStringPlain());
            character_name.color = obscured && !_arrested
                ? Color.black
                : roles_visuals_so[_custom_reveal.getClassificationFromRoleType()].role_text_colour;
            // The data's own ability wins; an arrested card with no ability of its own falls back
            // to its visual role's ability.
            if (_data.getHasAnyAbility())
            {
                ability_visual.onInvestigate(_data);
            }
            else if (_arrested && visual_data.getHasAnyAbility())
            {
                ability_visual.onInvestigate(visual_data);
            }
            
            obscured_image.SetActive(obscured);
            // Text is chosen in priority order: the data's own info, then when arrested the visual
            // role's info, and otherwise, if the card has just become obscured, the current
            // dialogue again so it gets masked.
            if (_data.hasInfo)
            {
                tryWriteInfo(_data.getInfoString(_snap));
            }
            else if (_arrested && _data.getVisualRole().hasInfo)
            {
                tryWriteInfo(_data.getVisualRole().getInfoString(_snap));
            }
            else if (current_dialogue != "" && obscured && !wasObscured)
            {
                tryWriteInfo(current_dialogue);
            }
        }

        /// <summary>
        /// Three cases. If the arrest reveals the true role, the true data is shown with its true
        /// alignment tint. If it reveals the disguise, the card is only uncovered if it was never
        /// investigated, and without the alignment check. Otherwise the true data is drawn with the
        /// reveal_as icon and name.
        /// </summary>
        void revealFromArrest(CaseSnapshot _snap)
        {
            if (role_data.reveal_as == role_data.role)
            {
                if(!investigated)
                    as_investigated = true;
                uncoverWithData(role_data, _snap, true);
                return;
            }

            if (visual_data.role == role_data.reveal_as)
            {
                if (!investigated)
                {
                    uncoverWithData(visual_data, _snap, true, false);
                    as_investigated = true;
                }
                return;
            }
            
            uncoverWithData(role_data, _snap, role_data.reveal_as, true);
        }
        
        /// <summary>
        /// The chains fill even for a dead card, but the role reveal is skipped.
        /// </summary>
        public void arrest(CaseSnapshot _snap)
        {
            arrested = true;
            arrest_bars_runner.run(CoroutineLibrary.fill(chains, 1, .2f, CoroutineExtensions.easeInOutFunc));

            if (dead) return;
            revealFromArrest(_snap);
        }

        /// <summary>
        /// Latches dead, ends any reported hover, and spawns the death animation at
        /// death_reference. The address label moves to the last sibling so it draws above the
        /// animation, and the localised dead text is written.
        /// </summary>
        public void kill(CaseSnapshot _snap)
        {
            dead = true;
            if (is_hovering)
            {
                stop_hover(this, address);
            }

            CharacterDeathAnimationController controller = Instantiate(death_anim_prefab, transform);
            controller.kill(death_reference);
            death_controller = controller.maybe();
            character_address.transform.SetAsLastSibling();
            tryWriteInfo(Localisation.LocalisationHelper.checkTranslation(
                localisation_asset, loc_dead_key, englishDead));
        }

        /// <summary>
        /// When obscured, the readable text is kept in unobscured_text. Tags are replaced, rich
        /// text is stripped, and every character other than digits, space and the listed
        /// punctuation becomes a block at 85% size. For example, "Hi 3!" becomes two blocks, then "
        /// 3!".
        /// </summary>
        void tryWriteInfo(string _info)
        {
            if (obscured)
            {
                unobscured_text = _info.maybe();
                Regex to_block = new Regex("[^0-9.,!*?！。！， ]");
                _info = _info.replaceTags("<", ">", 
                    (_t, _m) => "A", ("sprite", ""));
                _info = _info.removeCommonRichTextTags();
                _info = to_block.Replace(_info, "<size=85%>■</size>");
            }
            else unobscured_text = new Maybe<string>();

            // Compared after masking, so an identical masked string is not rewritten.
            if (_info == current_dialogue) return;

            current_dialogue = _info;
            text_box.writeDialogue(_info);
        }

        /// <summary>
        /// A second call only rewrites the truth text. The first call unhides the card, shows the
        /// true role whatever the obscuring, clears the death animation and chains, and records the
        /// text shown before. It then writes the truth and, if the setting is on, shows the
        /// symbols.
        /// </summary>
        public void revealTruth()
        {
            if (truth_time)
            {
                showing_truth = true;
                text_box.writeDialogue(role_data.getTruthString());
                return;
            }

            if(hidden) hide(false);
            truth_switch = new CoroutineRunner(this);
            truth_time = true;
            showing_truth = true;
            door_group.alpha = 0;
            icon.sprite = roles_visuals_so[role_data.role];
            colourIcon(role_data, role_data.role, true);
            // The switch icon takes the icon's colour but starts fully transparent; hover fades it
            // in.
            truth_switch_icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);
            icon.transform.SetAsFirstSibling();
            icon.gameObject.SetActive(true);
            obscured_image.SetActive(false);
            character_name.text = role_data.name;
            character_name.color = roles_visuals_so[role_data.role.getClassificationFromRoleType()]
                .role_text_colour;
            if (role_data.getHasAnyAbility())
            {
                ability_visual.revealAbility();
            }

            if (death_controller.is_some)
            {
                death_controller.value.destroySelf();
                death_controller = new Maybe<CharacterDeathAnimationController>();
            }
            arrest_bars_runner.run(CoroutineLibrary.fill(chains, 0, .2f, CoroutineExtensions.easeInOutFunc));
            // Unmasked text is preferred over what the box shows, so the pre-truth view is
            // readable. An empty result is treated as no pre-truth text.
            pre_truth = unobscured_text.is_some ?
                unobscured_text : text_box.getWrittenText().maybe();
            if (pre_truth.value == "") pre_truth = new Maybe<string>();

            text_box.writeDialogue(role_data.getTruthString());
            if (SettingsHandler.show_truth_symbols)
                truth_symbol_controller.updateSymbols(
                    role_data.getIsArrested(),
                    role_data.getIsTainted(), 
                    role_data.getIsDead(), 
                    role_data.getIsObscured());
        }

        /// <summary>
        /// Swaps between truth and pre-truth text, jiggling the card unless a jiggle is already
        /// running, and tells the hover listener which view is now shown.
        /// </summary>
        public void toggleTruthAndPre()
        {
            if(!pre_truth.is_some) return;
            if(!jiggler_runner.is_running) jiggler_runner.run(Jiggler.jiggle(transform));
            if (showing_truth)
            {
                text_box.writeDialogue(pre_truth.value);
            }
            else
            {
                text_box.writeDialogue(role_data.getTruthString());
            }
            
            showing_truth = !showing_truth;
            
            on_hover_truth_change(role_data, showing_truth);
        }

        public void toggleTruthSymbols(bool _on)
        {
            if (!truth_time) return;
            // Avoids creating the symbol controller only to switch it off.
            if (!_on && !m_symbol_controller.is_some)
            {
                return;
            }
            truth_symbol_controller.gameObject.SetActive(_on);
        }

        /// <summary>
        /// When asked, and the reveal is the character's own role but its true alignment differs
        /// from that role's usual one, the icon takes the evil or good alignment colour. For
        /// example, a role that is normally good but is truly evil is tinted with the evil colour.
        /// Otherwise the role class colour is used.
        /// </summary>
        void colourIcon(RoleData _data, Roles _custom_reveal, bool _test_true_alignment)
        {
            if (_test_true_alignment && _custom_reveal == _data.role && _data.getTrueAlignment() != _data.role.getAlignmentFromRoleType())
            {
                icon.color = roles_visuals_so[_data.getTrueAlignment() == Alignments.EVIL ?
                    Alignments.EVIL : Alignments.GOOD];
            }
            else
            {
                icon.color = roles_visuals_so[_custom_reveal.getClassificationFromRoleType()].class_colour;
            }
        }

        /// <summary>
        /// Stops the hover scale so it cannot override this one. It greys the background to 0.7
        /// over 0.35s and shrinks the card to 0.98 on the same runner that focus uses for card
        /// scale.
        /// </summary>
        public void darken(bool _true = true)
        {
            scale_runner.stop();
            background_darken_runner.run(CoroutineLibrary.fadeToColour(card_background,
                _true ? new Color(.7f, .7f, .7f) : Color.white, .35f, CoroutineExtensions.easeInOutFunc));
            focus_loop_runner.run(CoroutineLibrary.scaleTransform(transform, _true ? .98f : 1,
                .3f, CoroutineExtensions.easeInOutFunc));
        }
        
        /// <summary>
        /// Always scales the background to 1.03 or back. With both flags set, the card pulses until
        /// stopped; otherwise its scale settles back to 1.
        /// </summary>
        public void focus(bool _true = true, bool _loop = false)
        {
            scale_runner.stop();
            focus_runner.run(CoroutineLibrary.scaleTransform(card_background.transform,
                _true ? 1.03f : 1, .35f, CoroutineExtensions.easeInOutFunc));
            if (_true & _loop)
            {
                focus_loop_runner.run(focusLoopAnimation());
                return;
            }
            focus_loop_runner.run(CoroutineLibrary.scaleTransform(transform, 1, .3f,
                CoroutineExtensions.easeInOutFunc));
        }

        /// <summary>
        /// Fades the ability highlight to 20% alpha when on, and to zero when off.
        /// </summary>
        public void abilityFocus(bool _true)
        {
            ability_focus_runner.run(CoroutineLibrary.fade(ability_focus_image, _true ? .2f : 0, .35f,
                CoroutineExtensions.easeInOutFunc));
        }

        public void undarkenAndUnfocus()
        {
            darken(false);
            focus(false, false);
        }

        /// <summary>
        /// Pulses without end: up to 1.03 over 0.65s, down to 1.02 over 0.6s, then a 0.6s pause; it
        /// stops only when its runner is stopped or given another routine.
        /// </summary>
        IEnumerator focusLoopAnimation()
        {
            while (true)
            {
                yield return CoroutineLibrary.scaleTransform(transform, 1.03f, .65f, CoroutineExtensions.easeInOutFunc);
                yield return CoroutineLibrary.scaleTransform(transform, 1.02f, .6f, CoroutineExtensions.easeInOutFunc);
                yield return CoroutineLibrary.wait(.6f);
            }
        }

        
        //LOCALISATION========================================================
        /***********************************************************************
         *
         *                          Localisation
         * 
         ***********************************************************************/
        string englishDead() => "*Dead*";
        BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.general_case_asset;
        
        string loc_dead_key => "Role [dead]";
    }
}
