/*
 * Lets a gamepad move a highlight between the hoverable links of a set of TMP texts.
 * setUpPageKeywordsLinks turns each hoverable link into a ControllerPageKeywords box in canvas
 * space. It chains the boxes left and right in reading order, then links them up and down by
 * nearest position on the neighbouring line, and selects the first one. Stick input in move walks
 * those links. Each selection tweens the selector image onto the link and keeps the background
 * shader's _Position and _Size in step with the selector every frame.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Unity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Hover
{
    public class ControllerKeySearchHandler : MenuBase
    {
        /// <summary>
        /// selector is the highlight that is moved and resized over the chosen link; the
        /// background's material receives the selector's local position and size as shader vectors.
        /// </summary>
        [Header("References")]
        [SerializeField]
        private Image selector;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Camera scene_camera;
        /// <summary>
        /// Reference resolution handed to getPositionToUI when a text's screen point is mapped into
        /// selector space.
        /// </summary>
        [Header("Settings")]
        [SerializeField]
        private Vector2 canvas_size = new Vector2(3840, 2160);

        /// <summary>
        /// Every keyword from the last setup, text by text in reading order; cleared and rebuilt on
        /// each setUpPageKeywordsLinks call.
        /// </summary>
        private List<ControllerPageKeywords> existing_keywords = new List<ControllerPageKeywords>();

        /// <summary>
        /// Current focus; the go* methods read its neighbour links, so a keyword must be selected
        /// before any move is handled.
        /// </summary>
        public ControllerPageKeywords selected_keyword;

        /// <summary>
        /// selector_runner drives the move, resize and material-sync coroutines together;
        /// background_opening_runner only drives the alpha fade.
        /// </summary>
        private MultiCoroutineRunner selector_runner;
        private CoroutineRunner background_opening_runner;

        private bool has_moved; //hack (need button press down sequence)

        protected override void Awake()
        {
            selector_runner = new MultiCoroutineRunner(this);
            background_opening_runner = new CoroutineRunner(this);
            base.Awake();
        }

        #region Position Calculations
        /// <summary>
        /// The last keyword built so far becomes the left neighbour of the next text's first
        /// keyword, so left and right links form one chain across all texts; e.g. texts with 2 and
        /// 3 links give a five-keyword chain. Up and down links are added next, then the first
        /// keyword, if there is one, is selected. If no text has a hoverable link, the selection is
        /// left as it was.
        /// </summary>
        public void setUpPageKeywordsLinks(List<TMP_Text> _texts)
        {
            List<List<ControllerPageKeywords>> _keywords_by_text = new List<List<ControllerPageKeywords>>();
            existing_keywords.Clear();
            for (int i = 0; i < _texts.Count; i++)
            {
                List<ControllerPageKeywords> _keywords = getTextKeywords(_texts[i], existing_keywords.Count == 0 ? null : existing_keywords[existing_keywords.Count - 1]);
                _keywords_by_text.Add(_keywords);
                existing_keywords.addRange(_keywords);
            }
            setUpAdditionalNavigation(_keywords_by_text);
            if (existing_keywords.Count > 0)
            {
                selectKeyword(existing_keywords[0]);
            }
        }

        private List<ControllerPageKeywords> getTextKeywords(TMP_Text _text, ControllerPageKeywords _previous)
        {
            List<ControllerPageKeywords> _link_keywords = new List<ControllerPageKeywords>();
            // Only links that pass TextHelper.isLinkHoverable become keywords; each is chained to
            // the one before it, which may come from an earlier text.
            foreach(TMP_LinkInfo _link_info in _text.textInfo.linkInfo)
            {
                if(TextHelper.isLinkHoverable(_link_info.GetLinkID()))
                {
                    (Vector2, Vector2) _limits = getLinkTextLimits(_link_info.textComponent.textInfo, _link_info.linkTextfirstCharacterIndex, _link_info.linkTextLength);
                    // The text's pivot is projected to the screen by scene_camera and mapped into
                    // canvas space, then the link's lower-left corner in text-local units is
                    // added.
                    Vector2 _position = canvas_size.getPositionToUI(scene_camera.WorldToScreenPoint(_link_info.textComponent.rectTransform.position)) + _limits.Item1;
                    // Pads the box by 30 in each axis; selectKeyword takes half of that (15) off
                    // again when centring the selector.
                    Vector2 _size = _limits.Item2 - _limits.Item1 + new Vector2(30f, 30f);
                    ControllerPageKeywords _new_keyword = new ControllerPageKeywords(_text, _link_info, _position, _size);
                    if (_previous != null)
                    {
                        _new_keyword.addLeft(_previous);
                        _previous.addRight(_new_keyword);
                    }
                    _previous = _new_keyword;
                    _link_keywords.Add(_new_keyword);
                }
            }
            return _link_keywords;
        }
        /// <summary>
        /// x bounds come from the first character's left edge and the last character's right edge.
        /// y is widened to the lowest bottom and highest top of any character in the range, so tall
        /// or low glyphs in the middle count. _length must be at least 1, or the top-right index
        /// falls before the start.
        /// </summary>
        private (Vector2, Vector2) getLinkTextLimits(TMP_TextInfo _textInfo, int _starting_index, int _length)
        {
            Vector2 _bottom_left = _textInfo.characterInfo[_starting_index].bottomLeft;
            Vector2 _top_right = _textInfo.characterInfo[_starting_index + _length -1].topRight;
            for (int i = _starting_index; i < _starting_index + _length; i++)
            {
                Vector3 _investigate_bottom_left = _textInfo.characterInfo[i].bottomLeft;
                Vector3 _investigate_top_right = _textInfo.characterInfo[i].topRight;
                if(_bottom_left.y > _investigate_bottom_left.y)
                {
                    _bottom_left.y = _investigate_bottom_left.y;
                }
                if (_top_right.y < _investigate_top_right.y)
                {
                    _top_right.y = _investigate_top_right.y;
                }
            }
            return (_bottom_left, _top_right);
        }
        #endregion
        #region Additional Navigation
        private void setUpAdditionalNavigation(List<List<ControllerPageKeywords>> _keywords_by_text)
        {
            //First, separate all of the lines with their keyword
            //For each text
            //  Go through all of the keywords, attributing them to the different lines
            //Once all keywords are split by lines
            //Establish left and right relationships for those lines
            //Each keyword will find who is up and down them in the other lines
            //  They'll find the one in the line closest to their x position
            List<ControllerPageKeywords> _previous_line = new List<ControllerPageKeywords>();
            List<ControllerPageKeywords> current_line = new List<ControllerPageKeywords>();

            // Both line lists outlive the per-text loop, so the last line of one text and the
            // first line of the next are linked up and down like any two lines.
            for (int i = 0; i < _keywords_by_text.Count; i++)
            {
                float _current_y = -100000;
                for (int j = 0; j < _keywords_by_text[i].Count; j++)
                {
                    ControllerPageKeywords _key = _keywords_by_text[i][j];
                    float _position_y = _key.position.y;
                    // A keyword starts a new line when its y differs from the first keyword of the
                    // current line by more than half the font size; e.g. fontSize 40 gives a
                    // 20-unit band.
                    if (_current_y == -1000000 || Mathf.Abs(_position_y - _current_y) > _key.link_info.textComponent.fontSize / 2)
                    {
                        // Closing a line gives every keyword of the line above it a down link to
                        // the nearest keyword of the line just finished.
                        if(current_line.Count > 0)
                        {
                            _previous_line.ForEach(_k => _k.addDown(getClosestWord(_k, current_line)));
                        }
                        _previous_line = current_line.copy();
                        current_line = new List<ControllerPageKeywords>();
                        _current_y = _position_y;
                    }
                    current_line.Add(_key);
                    // Each keyword gets its up link as it joins a line, to the nearest keyword of
                    // the line above; up and down links need not mirror each other.
                    if (_previous_line.Count > 0)
                    {
                        _key.addUp(getClosestWord(_key, _previous_line));
                    }
                }
            }
            // Gives the second-to-last line its down links into the last line; keywords on the
            // last line keep no down link.
            if(current_line.Count > 0)
            {
                _previous_line.ForEach(_k => _k.addDown(getClosestWord(_k, current_line)));
            }
        }

        /// <summary>
        /// Nearest means straight-line distance between lower-left positions, so vertical gap
        /// counts as well as x offset. -1 marks "none yet" because distances are never negative. On
        /// a tie the earlier keyword is kept, and an empty list returns null.
        /// </summary>
        private ControllerPageKeywords getClosestWord(ControllerPageKeywords _keyword, List<ControllerPageKeywords> _to_check)
        {
            ControllerPageKeywords _closest = null;
            float _best_value = -1;
            foreach(ControllerPageKeywords _check in _to_check)
            {
                float _diff = (_keyword.position - _check.position).magnitude;
                if(_best_value == -1 || _diff < _best_value)
                {
                    _best_value = _diff;
                    _closest = _check;
                }
            }
            return _closest;
        }
        #endregion
        #region Keyword Selection
        private void selectKeyword(ControllerPageKeywords _keyword)
        {
            selected_keyword = _keyword;
            GameHandler.Links.selectKeyword(_keyword);
            // Centre of the unpadded link box: position + (size - 30)/2 equals position + size/2 -
            // 15; e.g. position (100, 200) and size (130, 60) give (150, 215).
            Vector2 _target_position = _keyword.position + _keyword.size / 2 - new Vector2(15f, 15f);

            // Three coroutines run side by side over 0.25 s: a move, a resize with no easing, and
            // a per-frame material sync. Each tween's callback writes its final value once the
            // tween ends.
            selector_runner.run(CoroutineLibrary.moveTransform(selector.rectTransform, _target_position, 0.25f).addCallback(() => { 
                background.material.SetVector("_Position", selector.rectTransform.localPosition);
            }),
                CoroutineLibrary.expandSizeDelta(selector.rectTransform, _keyword.size, 0.25f, CoroutineExtensions.noEaseFunc).addCallback(() => {
                    background.material.SetVector("_Size", selector.rectTransform.sizeDelta);
                }),
                updateMaterial());
        }
        /// <summary>
        /// Copies the selector's local position and size into the background shader every frame, so
        /// the shader follows the tweens while they run; the loop has no exit of its own.
        /// </summary>
        private IEnumerator updateMaterial()
        {
            while(true)
            {
                background.material.SetVector("_Position", selector.rectTransform.localPosition);
                background.material.SetVector("_Size", selector.rectTransform.sizeDelta);
                yield return null;
            }
        }
        #endregion
        #region BaseMenu Override
        protected override void onMenuOpening()
        {
            base.onMenuOpening();
            // Fades the background's _Alpha to 0.27 over 0.25 s; closing uses the same runner to
            // fade it back to 0.
            background_opening_runner.run(CoroutineLibrary.lerpMaterialProperty(background.material, "_Alpha", 0.27f, 0.25f));
        }
        protected override void onMenuClosing()
        {
            base.onMenuClosing();
            GameHandler.Links.unselectAll();
            background_opening_runner.run(CoroutineLibrary.lerpMaterialProperty(background.material, "_Alpha", 0f, 0.25f));
        }
        /// <summary>
        /// Switching away from a gamepad closes the menu if it is open.
        /// </summary>
        public override void onDeviceChange(PlayerInput _input)
        {
            if(is_open && !_input.isUsingGamepad())
            {
                closeMenu();
            }
        }
        #endregion
        #region Controller Input
        /// <summary>
        /// Ignored while the menu is closed. After a step fires, further input is dropped until the
        /// action's canceled phase, so each stick push gives one step. The larger axis wins and
        /// needs a magnitude of at least 0.5; equal axes count as vertical. E.g. (0.3, -0.8) calls
        /// goDown, and (0.4, 0.4) does nothing.
        /// </summary>
        public void move(InputAction.CallbackContext _context)
        {
            if(!is_open)
            {
                return;
            }
            if(has_moved)
            {
                if(_context.canceled)
                {
                    has_moved = false;
                }
                return;
            }
            if(!_context.performed)
            {
                return;
            }
            Vector2 _input = _context.ReadValue<Vector2>();
            Vector2 _abs = new Vector2(Mathf.Abs(_input.x), Mathf.Abs(_input.y));
            if (_abs.x > _abs.y)
            {
                if(_abs.x < 0.5f)
                {
                    return;
                }
                if (_input.x > 0)
                {
                    goRight();
                } else
                {
                    goLeft();
                }
                has_moved = true;
            } else
            {
                if (_abs.y < 0.5f)
                {
                    return;
                }
                if (_input.y > 0)
                {
                    goUp();
                } else
                {
                    goDown();
                }
                has_moved = true;
            }
        }
        /// <summary>
        /// Each go* method moves only when that neighbour exists, clearing all link highlights
        /// before selecting it; at the end of a chain the selection stays put.
        /// </summary>
        public void goRight()
        {
            if (selected_keyword.right_keyword != null)
            {
                GameHandler.Links.unselectAll();
                selectKeyword(selected_keyword.right_keyword);
            }
        }
        public void goDown()
        {
            if (selected_keyword.down_keyword != null)
            {
                GameHandler.Links.unselectAll();
                selectKeyword(selected_keyword.down_keyword);
            }
        }
        public void goLeft()
        {
            if (selected_keyword.left_keyword != null)
            {
                GameHandler.Links.unselectAll();
                selectKeyword(selected_keyword.left_keyword);
            }
        }
        public void goUp()
        {
            if (selected_keyword.up_keyword != null)
            {
                GameHandler.Links.unselectAll();
                selectKeyword(selected_keyword.up_keyword);
            }
        }
        #endregion
    }
}
