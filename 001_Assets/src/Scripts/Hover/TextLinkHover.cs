/*
 * Shows tooltip panels for keyword links in TMP text and for UI images, and lets one panel be held
 * open. Each LateUpdate, TextLinksHandler polls the registered texts for a link under the mouse.
 * It creates a TextLinkHover for links that TextHelper.isLinkHoverable accepts, and it tracks the
 * panel list, the current link and the locked panel. TextLinkHover fills and places its panel and
 * runs an endless per-frame animation on the hovered link's characters. On destroy, that animation
 * is replaced by a short one easing them back. An input action drives locking: started locks the
 * newest panel, and canceled unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex;
using GaldeRex.Maybe;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Extensions.String.StringExtensions;
using static GaldeRex.Extensions.Unity.UnityExtensions;
using System;
using GaldeRex.TextAnimation;
using GaldeRex.Coroutines;
using static GaldeRex.Maybe.MaybeExtensions;
using GaldeRex.Generic;
using GaldeRex.Extensions.Unity;
using static GaldeRex.Coroutines.CoroutineExtensions;
// TMP_Text := The Text component that has the info
// int := The index of the character that is the first characterIndex of the link
using LinkIDInfo = System.ValueTuple<TMPro.TMP_Text, int>;

namespace Hover {
    public class TextLinkHover : BaseHover {
        // Fields ---------------------

        private Maybe<(TMP_Text, int)> locked_on = new Maybe<(TMP_Text, int)>();
        /// <summary>
        /// True while locked_on holds the (text, link index) pair given to lockSelf.
        /// </summary>
        public override bool is_locked => locked_on.is_some;

        private CoroutineRunner text_bob_runner;
        private TextAnimationManager text_animator;
        /// <summary>
        /// Kept so resetTextVerticesPos can reach the text component after setUp.
        /// </summary>
        private TMP_LinkInfo link_info;

        // Unity Functions -------------

        protected override void Awake() {
            base.Awake();
            text_bob_runner = new CoroutineRunner(this);
        }

        // Set Up ---------------------

        public void setUp(TMP_LinkInfo _link_info, Camera _camera, Vector2 _canvas_size) {
            link_info = _link_info;

            // The title and description come from the keyword looked up by the link's ID.
            KeywordInfo k_info = TextHelper.getKeywordFromLink(_link_info.GetLinkID());
            text.text = k_info.toStringNoLinkTitle().sizeRelative(115).bold() + "\n" + k_info.description;
            rect_trans.anchoredPosition = getHoverPosition(_link_info, _camera, _canvas_size);

            fade_runner.run(fade(group, 1f, 0.3f, CoroutineExtensions.easeInOutFunc));

            // bobHoveredText never finishes on its own; it runs until text_bob_runner is stopped.
            text_bob_runner.run(bobHoveredText(_link_info));
        }

        // Position --------------

        private Vector2 getHoverPosition(TMP_LinkInfo _link, Camera _camera, Vector2 _canvas_size) {
            Vector2 link_text_bottom_left = _link.textComponent.textInfo.characterInfo[_link.linkTextfirstCharacterIndex].bottomLeft;
            // Position is the text component's canvas position plus the bottom-left corner of the
            // link's first character, lowered by 25. The clamping below matches ImageHover.
            Vector2 position = _canvas_size.getPositionToUI((Vector2)_camera.WorldToScreenPoint(_link.textComponent.rectTransform.position)) + link_text_bottom_left - new Vector2(0f, 25f);

            // Clamp position around borders
            if (position.x + rect_trans.sizeDelta.x > _canvas_size.x / 2f) {
                position.x = _canvas_size.x / 2f - rect_trans.sizeDelta.x - 5f;
            }
            if (position.y - rect_trans.sizeDelta.y < -_canvas_size.y / 2f) {
                position.y = rect_trans.sizeDelta.y - _canvas_size.y / 2f + 5f;
            }

            return position;
        }

        // Text Animation --------

        protected override void onDestroySelf() {
            // Stopping first ends the endless bob loop, so it no longer writes geometry while the
            // reset animation runs on the same runner.
            text_bob_runner.stop();
            resetText();
        }

        private IEnumerator bobHoveredText(TMP_LinkInfo _link_info) {
            // Bob Text Animation
            if (_link_info.linkTextLength > 3) {
                text_animator = new HoveringTextAnimationManager(_link_info.textComponent, 0.2f, 0.1f, 1f, _link_info.linkTextfirstCharacterIndex, _link_info.linkTextfirstCharacterIndex + _link_info.linkTextLength);
            } else {
                text_animator = new BobTextAnimationManager(_link_info.textComponent, new MinMaxFloat(0.2f, 0.3f), 1f, _link_info.linkTextfirstCharacterIndex, _link_info.linkTextfirstCharacterIndex + _link_info.linkTextLength);
            }

            while (true) {
                TextAnimationHelper.updateGeometry(_link_info.textComponent, text_animator);
                yield return null;
            }
        }

        private void resetText() {
            // Null when no bob animator was created, so there is nothing to ease back.
            if (text_animator == null) {
                return;
            }

            text_bob_runner.run(resetTextVerticesPos(0.15f));
        }

        private IEnumerator resetTextVerticesPos(float _duration) {
            // Wraps the bob animator so each vertex eases from its current bobbed offset.
            TextAnimationManager animator = new ResetTextAnimationManager(this.text_animator, _duration);

            // Runs for about _duration seconds (0.15 from resetText) and refreshes the link text's
            // geometry once per frame.
            for (float time = 0; time < _duration; time += Time.deltaTime) {
                TextAnimationHelper.updateGeometry(this.link_info.textComponent, animator);
                yield return null;
            }
        }

        // Lock System -----------------

        public void lockSelf((TMP_Text, int) _text) {
            locked_on = _text.maybe<(TMP_Text, int)>();
            displayLock();
        }

        public void unlockSelf() {
            locked_on = new Maybe<(TMP_Text, int)>();
            displayLock();
        }

        /// <summary>
        /// True only when locked onto the same text component and the same link index.
        /// </summary>
        public bool lockedOnto((TMP_Text, int) _text) => is_locked && locked_on.value.Item1 == _text.Item1 && locked_on.value.Item2 == _text.Item2;
    }

    public class TextLinksHandler : MonoBehaviour {
        // Prefabs --------------------
        [Header("Prefabs")]
        [SerializeField] private TextLinkHover link_hover_prefab;
        [SerializeField] private ImageHover image_hover_prefab;

        // References -----------------
        [Header("References")]
        [SerializeField] private Camera scene_camera;
        [SerializeField] private Canvas canvas;

        // Fields ---------------------
        private HashSet<TMP_Text> need_checking = new HashSet<TMP_Text>();
        private List<BaseHover> hoverers = new List<BaseHover>();

        /// <summary>
        /// The text and link index found under the mouse on the last successful check.
        /// </summary>
        private Maybe<LinkIDInfo> current_hover = new Maybe<LinkIDInfo>();
        /// <summary>
        /// Set by lockCurrent. clearTextHovers skips this panel, and clearHoverers re-adds it after
        /// clearing.
        /// </summary>
        private Maybe<BaseHover> locked_hover = new Maybe<BaseHover>();

        private bool needs_cleanup = false;

        // Mouse Hovering -------------

        private void Start() {
            GameHandler.instance.setLinksHandlerReference(this);
        }

        private void LateUpdate() {
            // While a gamepad is in use, mouse polling stops and selectKeyword and unselectAll
            // drive the panels.
            if (GameHandler.instance.using_gamepad) {
                return;
            }

            if (needs_cleanup) {
                need_checking.Remove(null);
                needs_cleanup = false;
            }

            // The current link is checked first, with its index passed as _selected_link. If the
            // mouse is still on link 2, the check returns true without link info, and the existing
            // panel stays. If the mouse has moved to link 3, that link's info comes back and a new
            // panel is built.
            if (current_hover.is_some && checkForLink(current_hover.value.Item1, current_hover.value.Item2)) {
                return;
            }

            // These calls pass -1. Since a -1 hit returns false before the comparison, any link
            // found here yields its link info.
            foreach (TMP_Text text in this.need_checking) {
                if (checkForLink(text)) {
                    return;
                }
            }

            // No link is under the mouse in any text, so text panels close except the locked one.
            // Image panels stay.
            current_hover = new Maybe<LinkIDInfo>();
            clearTextHovers();
        }

        private bool checkForLink(TMP_Text _text, int _selected_link = -1) {
            if (checkForMouseOverText(_text, out var info, _selected_link)) {
                current_hover = new LinkIDInfo(_text, info.index).maybe<LinkIDInfo>();
                if (info.link_info.is_some
                    && TextHelper.isLinkHoverable(info.link_info.value.GetLinkID())) {

                    setUpNewHoverer(info.link_info.value);
                } else {
                    if (info.index == -1) {
                        clearHoverers();
                    }
                }
                        
                return true;
            }

            return false;
        }

        /// <summary>
        /// On a true result, index is the link under the mouse. link_info is empty when that link
        /// equals _selected_link.
        /// </summary>
        private bool checkForMouseOverText(TMP_Text _text, out (Maybe<TMP_LinkInfo> link_info, int index) _result, int _selected_link = -2) {
            if (_text == null) {
                _result = (new Maybe<TMP_LinkInfo>(), -1);
                this.needs_cleanup = true;
                return false;
            }

            int overlap_link_index = TMP_TextUtilities.FindIntersectingLink(_text, Input.mousePosition, this.scene_camera);
            if (overlap_link_index == -1) {
                _result = (new Maybe<TMP_LinkInfo>(), -1);
                return false;
            }
            if (_selected_link == overlap_link_index) {
                _result = (new Maybe<TMP_LinkInfo>(), _selected_link);
                return true;
            }

            _result = (_text.textInfo.linkInfo[overlap_link_index].maybe(), overlap_link_index);
            return true;
        }

        public void startChecks(TMP_Text _text) {
            need_checking.Add(_text);
        }

        public void stopChecks(TMP_Text _text) {
            need_checking.Remove(_text);
            if (current_hover.is_some && current_hover.value.Item1 == _text) {
                current_hover = new Maybe<LinkIDInfo>();
                // Removing the text that holds the current link closes every panel except the
                // locked one.
                clearHoverers();
            }
        }

        // Hover Board ----------------

        private void clearTextHovers() {
            // Panels are collected and removed after the loop because List.ForEach throws if the
            // list changes during iteration.
            List<TextLinkHover> closed = new List<TextLinkHover>();
            hoverers.ForEach(_h => {
                if (_h is TextLinkHover hover) {
                    if (!locked_hover.is_some || locked_hover.value != _h) {
                        hover.destroySelf(false);
                        closed.Add(hover);
                    }
                }
            });
            hoverers.RemoveAll(_h => closed.Contains(_h));
        }

        private void clearHoverers() {
            // destroySelf(false) is called on every panel, the locked one included; afterwards the
            // list holds only the locked panel.
            hoverers.ForEach(_h => _h.destroySelf(false));
            hoverers.Clear();
            if (locked_hover.is_some) {
                hoverers.Add(locked_hover.value);
            }
        }

        // Locking System -------------

        public void onLock(UnityEngine.InputSystem.InputAction.CallbackContext _context) {
            // canceled is checked before started, so a release always unlocks.
            if (_context.canceled) {
                unlockCurrent();
                return;
            }

            if (_context.started) {
                lockCurrent();
            }
        }

        private void lockCurrent() {
            // The `is var current` test always matches, so the guard depends only on the panel
            // count and current.is_some.
            if (hoverers.Count == 0 || !(current_hover is var current) || !current.is_some) {
                return;
            }

            // The newest panel is the one locked. A text panel records the current (text, link)
            // pair so unlockCurrent can tell whether the mouse is still on it.
            locked_hover = this.hoverers.Last().maybe<BaseHover>();
            if (locked_hover.value is TextLinkHover text_hover) {
                text_hover.lockSelf(current_hover.value);
            } else if (locked_hover.value is ImageHover image_hover) {
                image_hover.lockSelf();
            }
        }

        private void unlockCurrent() {
            if (!(locked_hover is var tmp && tmp.is_some)) {
                return;
            }

            // For example, locked on (textA, 2) with the mouse still on (textA, 2) gives false, so
            // the panel stays open. An ImageHover, a different link or no current link gives true,
            // because `as` yields null and null == true is false.
            bool should_close = !current_hover.is_some || !((locked_hover.value as TextLinkHover)?.lockedOnto(current_hover.value) == true);

            if (locked_hover.value is TextLinkHover text_hover) {
                text_hover.unlockSelf();
            } else if (locked_hover.value is ImageHover image_hover) {
                image_hover.unlockSelf();
            }

            if (should_close) {
                hoverers.Remove(locked_hover.value);
                locked_hover.value.destroySelf();
            }

            locked_hover = new Maybe<BaseHover>();
        }

        // Hover Creation ---------

        private void setUpNewHoverer(TMP_LinkInfo _link) {
            // Only one unlocked panel exists at a time. The new panel is added after any locked
            // one, so lockCurrent's Last() picks it.
            clearHoverers();

            TextLinkHover hover = Instantiate(link_hover_prefab, this.transform);
            hover.setUp(_link, this.scene_camera, (canvas.transform as RectTransform).sizeDelta);

            hoverers.Add(hover);
        }

        // Image Hovers ---------
        public void createImageHover(Image _image, string _title, string _description) {
            clearHoverers();

            ImageHover hover = Instantiate(image_hover_prefab, this.transform);
            hover.setUp(_image, _title, _description, scene_camera, (canvas.transform as RectTransform).sizeDelta);

            hoverers.Add(hover);
        }

        public void deleteImageHover(Image _image) {
            // The matches are copied into a list first, so removal and destruction work on a fixed
            // set.
            var to_close = hoverers
                .Where(_h => _h is ImageHover _h2 && _h2.hovering_image.is_some && _h2.hovering_image.value == _image)
                .ToList();
            hoverers.RemoveAll(_h => to_close.Contains(_h));
            to_close.ForEach(_h => _h.destroySelf());
        }

        // Controller/Gamepad Functions --------

        public void selectKeyword(ControllerPageKeywords _keyword) {
            // Builds a panel straight from the keyword's link info, without any mouse check.
            setUpNewHoverer(_keyword.link_info);
        }

        public void unselectAll() {
            clearHoverers();
        }
    }
}
