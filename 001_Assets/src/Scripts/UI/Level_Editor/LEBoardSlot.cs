/*
 * Represents one empty cell of the level editor board that takes clicks and shows a hover hint.
 * setUp must run first: it stores the grid position and the click callback and creates the
 * coroutine runner that onHover depends on. The hint text names the current bindings for adding a
 * role and a location, and onInputChange rebuilds it when the input device changes. Clicks pass
 * straight to the owner together with the pointer data.
 */
using System;
using BraleRo;
using Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using GaldeRex.Coroutines;

namespace LevelEditor
{
    public class LEBoardSlot : MonoBehaviour, IAmLocalised
    // Spot on the board that accepts input
    {
        #region Parameters

        public Vector2Int grid_position { get; private set; }

        #endregion

        #region References

        [SerializeField, Header("References")] private TMP_Text ref_pos_text;
        [SerializeField] private CanvasGroup hover_group;
        [SerializeField] private TMP_Text helper_text;
        [SerializeField] private InputAssetPerType role_input;
        [SerializeField] private InputAssetPerType location_input;
        private CoroutineRunner hover_runner;        
        private Action<LEBoardSlot, PointerEventData> on_click;

        #endregion

        #region Set Up

        /// <summary>
        /// For cell (2, 3) the position label reads "(2, 3)". The helper text is filled at once for
        /// the given input.
        /// </summary>
        public void setUp(Vector2Int _pos, Action<LEBoardSlot, PointerEventData> _on_click, PlayerInput _input)
        {
            hover_runner = new CoroutineRunner(this);
            grid_position = _pos;
            on_click = _on_click;
            ref_pos_text.text = string.Format("({0}, {1})", grid_position.x, grid_position.y);
            onInputChange(_input);
        }

        /// <summary>
        /// Takes the binding text for both actions from the current PlayerInput, so the hint
        /// follows a switch between keyboard and controller.
        /// </summary>
        public void onInputChange(PlayerInput _input) => helper_text.text = LocalisationHelper.checkTranslationWithData(localisation_asset, loc_input_key, englishInputHelper, role_input.getTextAsset(_input), location_input.getTextAsset(_input));

        /// <summary>
        /// English fallback, e.g. "[A] Add Role.\n[B] Add Location." with each binding's text in
        /// front.
        /// </summary>
        private string englishInputHelper(string _d1, string _d2) => _d1 + " Add Role.\n" + _d2 + " Add Location.";

        #endregion

        #region Interactions

        /// <summary>
        /// Passes this slot along so one handler can serve every cell and read grid_position.
        /// </summary>
        public void onClick(PointerEventData _data) => on_click(this, _data);

        /// <summary>
        /// Fades the hover group to fully visible on enter and to hidden on exit over 0.15 seconds.
        /// </summary>
        public void onHover(bool _start) => hover_runner.run(CoroutineLibrary.fade(hover_group, (_start ? 1f : 0f), 0.15f, CoroutineExtensions.easeInOutFunc));

        #endregion

        #region Localisation Handling

        private AssetKey localisation_asset => LocalisationHelper.misc_asset;
        private string loc_input_key => "LE_slot [input]";

        #endregion
    }
}
