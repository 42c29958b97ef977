/*
 * Shows dialogue in a fading box and types the text out with animations. Opening and closing fade
 * the canvas group, and menu_state moves through OPENING, OPEN, CLOSING and CLOSED as each fade
 * starts and completes. Writing first opens the box if needed and waits until it is open, then
 * bakes the text and hands it to DialogueTextWriter, optionally playing typewriter ticks while
 * characters appear. After writing, every character is made visible, events that were not reached
 * are fired and the audio loop is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Coroutines;
using GaldeRex.TextAnimation;
using GaldeRex.Menus;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using System.Collections;
using System.Collections.Generic;
using System;
using GaldeRex.Extensions.Vector;
using GaldeRex.UI;
using Audio;

namespace Visual {
    /// <summary>
    /// Shows a dialogue on screen.
    /// </summary>
    public class TextBox : MonoBehaviour {
        // References
        [Header("References")]
        [SerializeField] protected CanvasGroup         group;
        [SerializeField] protected TMP_Text            dialogue_text;
        // Settings
        [Header("Settings")]
        [SerializeField] protected float    writing_speed = 0.03f;
        /// <summary>
        /// Passed to TextHelper.bakeText in prepareText; the writer itself is always told not to
        /// bake.
        /// </summary>
        [SerializeField] protected bool     bake_text = true;
        [SerializeField] protected bool     audio_sfx;
        /// <summary>
        /// When set, the text is unbaked once writing ends.
        /// </summary>
        [SerializeField] protected bool     stop_all_after_text;
        // State
        protected CoroutineRunner   opening_runner;
        protected CoroutineRunner   dialogue_runner;
        protected CoroutineRunner   audio_runner;
        // Properties
        public RectTransform rect_trans    => this.transform as RectTransform;
        /// <summary>
        /// Virtual so subclasses can change the open fade length; the close length is fixed at 0.5
        /// seconds.
        /// </summary>
        protected virtual float open_duration => 0.35f;
        protected float close_duration => 0.5f;
        protected float write_speed    => this.writing_speed;
        /// <summary>
        /// Fixed at false, so every write asks the writer for no character fading.
        /// </summary>
        protected bool  fade_text      => false;
        protected float fade_speed     => 2.5f;
        public bool is_open => this.menu_state == MenuState.OPEN;
        public MenuState menu_state { get; private set; }
        /// <summary>
        /// True while a write coroutine runs, including its wait for the box to open.
        /// </summary>
        public bool     is_writing => this.dialogue_runner.is_running;

        protected virtual void Awake() {
            this.opening_runner  = new(this);
            this.dialogue_runner = new(this);
            this.audio_runner    = new(this);
        }
        // EDIT/UTILITY
        public void overrideTextFontMaterial(Material _material) {
            this.dialogue_text.fontMaterial = _material;
        }
        public void setWritingSpeed(float _speed) {
            this.writing_speed = _speed;
        }

            #region Open / Close
            public string getWrittenText() {
                return this.dialogue_text.text;
            }
            /// <summary>
            /// Stops typing and reveals the text at once. The steps after writing, such as firing
            /// late events and stopping the audio loop, do not run.
            /// </summary>
            public void forceEnd() {
                this.dialogue_runner.stop();
                this.dialogue_text.maxVisibleCharacters = this.dialogue_text.text.Length;
            }
            public virtual void open() {
                // Ignored while open or already opening, so repeated calls neither restart the
                // fade nor clear text partway through.
                if (this.is_open || this.menu_state == MenuState.OPENING) return;
                // The text is cleared before the fade so old dialogue does not show as the box
                // appears.
                this.dialogue_text.text = "";
                this.menu_state = MenuState.OPENING;
                opening_runner.run(
                    CoroutineLibrary.fade(this.group, 1, this.open_duration, CoroutineExtensions.easeInOutFunc)
                        .addCallback(() => { this.menu_state = MenuState.OPEN; })
                );
            }
            /// <summary>
            /// _callback runs only after the fade-in finishes; if the box is already open or
            /// opening, it is never called.
            /// </summary>
            public virtual void open(System.Action _callback) {
                if (this.is_open || this.menu_state == MenuState.OPENING) return;
                this.dialogue_text.text = "";
                this.menu_state = MenuState.OPENING;
                opening_runner.run(
                    CoroutineLibrary.fade(this.group, 1, this.open_duration, CoroutineExtensions.easeInOutFunc)
                        .addCallback(() => { this.menu_state = MenuState.OPEN; _callback(); })
                );
            }
            public virtual void close() {
                // Close can interrupt an opening fade, since only CLOSED and CLOSING are skipped.
                if (this.menu_state == MenuState.CLOSED || this.menu_state == MenuState.CLOSING) return;
                this.menu_state = MenuState.CLOSING;
                opening_runner.run(
                    CoroutineLibrary.fade(this.group, 0, this.close_duration, CoroutineExtensions.easeInOutFunc)
                        .addCallback(() => { this.menu_state = MenuState.CLOSED; })
                );
            }
            #endregion

            #region Set / Write Dialogue
            public void setDialogue(string _content) {
                this.dialogue_text.text = _content;
                // Shows the whole text at once, with no typing, audio or events.
                this.dialogue_text.maxVisibleCharacters = this.dialogue_text.textInfo.characterCount;
            }
            public void writeDialogue(string _content) {
                this.dialogue_runner.run(this.writeDialogueAnimation(_content));
            }
            public void writeDialogue(string _content, List<(int, Action)> _events) {
                this.dialogue_runner.run(this.writeDialogueAnimation(_content, _events));
            }
                /// <summary>
                /// Follows the same steps as the event overload below, without the events.
                /// </summary>
                private IEnumerator writeDialogueAnimation(string _content) {
                    yield return this.prepareText(_content);
                    if (this.audio_sfx) {
                        this.audio_runner.run(this.checkDialogueAudio());
                    }
                    // Baking has already happened in prepareText, so the writer is given false
                    // here.
                    yield return DialogueTextWriter.writeDialogueToText(
                        _body_text: this.dialogue_text,
                        _preset_animation_manager_getter: TextHelper.fetchAnimationFromLink,
                        _write_speed: this.write_speed,
                        _bake_text: false,
                        _fade: this.fade_text,
                        _fade_strength: this.fade_speed
                    );
                    // Makes every character visible even if the writer stopped short.
                    this.dialogue_text.maxVisibleCharacters = this.dialogue_text.textInfo.characterCount;
                    if (this.stop_all_after_text) {
                        this.dialogue_text.unbake();
                    }
                    if (this.audio_sfx) {
                        this.audio_runner.stop();
                    }
                }
                private IEnumerator writeDialogueAnimation(string _content, List<(int, Action)> _events) {
                    yield return this.prepareText(_content);
                    if (this.audio_sfx) {
                        this.audio_runner.run(this.checkDialogueAudio());
                    }
                    yield return DialogueTextWriter.writeDialogueToText(
                        _body_text: this.dialogue_text,
                        _events: _events,
                        _preset_animation_manager_getter: TextHelper.fetchAnimationFromLink,
                        _write_speed: this.write_speed,
                        _bake_text: false,
                        _fade: this.fade_text,
                        _fade_strength: this.fade_speed
                    );
                    // Events whose index is at or past the count visible when the writer returned
                    // fire now, in list order. For example, with 12 characters visible, events at
                    // 12 and 20 run here and an event at 5 does not.
                    _events.ForEach(_e => {
                        if (_e.Item1 >= this.dialogue_text.maxVisibleCharacters) { _e.Item2(); }
                    });
                    this.dialogue_text.maxVisibleCharacters = this.dialogue_text.textInfo.characterCount;
                    if (this.stop_all_after_text) {
                        this.dialogue_text.unbake();
                    }
                    if (this.audio_sfx) {
                        this.audio_runner.stop();
                    }

                }
                /// <summary>
                /// Polls every frame. When more characters are visible than at the last tick, it
                /// plays one tick and then waits 0.1 to 0.125 seconds, so fast typing gives one
                /// tick per pause rather than one per character. It loops until audio_runner is
                /// stopped.
                /// </summary>
                protected IEnumerator checkDialogueAudio() {
                    int last_max_characters = 0;
                    System.Random rng = RandomExtensions.freshRandom();
                    while (true) {
                        yield return null;
                        if (this.dialogue_text.maxVisibleCharacters > last_max_characters) {
                            last_max_characters = this.dialogue_text.maxVisibleCharacters;
                            AudioHandler.Sfx.playSfx(Sfx.TYPE_WRITER_TICK, 0.8f);
                            yield return CoroutineLibrary.wait(rng.nextFloat(0.1f, 0.125f));
                        }
                    }

                }
                /// <summary>
                /// Calls open while the box is closed, closing or still fading in, then waits frame
                /// by frame for OPEN before baking the text.
                /// </summary>
                private IEnumerator prepareText(string _content) {
                    if (!this.is_open || this.opening_runner.is_running) {
                        this.open();
                        while (!this.is_open) { yield return null; }
                    }
                    TextHelper.bakeText(this.dialogue_text, _content, this.bake_text);
                }
            #endregion
            private void Reset() {
                // An editor reset fills these references from this object and its children.
                this.group = this.GetComponent<CanvasGroup>();
                this.dialogue_text = this.GetComponentInChildren<TMP_Text>();
            }

    }
}
