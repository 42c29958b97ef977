/*
 * A single icon cell in a codex grid, carrying an int payload. In browse mode, pressing it calls
 * callback with that int, but only if the cell is discovered. When a toggle function is supplied
 * through setUpAsSelection, pressing it flips the selected state instead. The flip happens only if
 * the cell is not locked and the function accepts the change. The int overloads of tryToggleRole
 * and tryToggleQuirk fit that toggle signature.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Maybe;
using Audio;

namespace Codex
{
    public class CodexSelection : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Image background;
        [SerializeField] private Image icon;
        [SerializeField] private Button button;

        [Header("Optional References")]
        [SerializeField] private GameObject selected_visual;
        [SerializeField] private GameObject lock_visual;

        private bool discovered;
        private int data;
        private Action<int> callback;
        private Maybe<Func<int, bool, bool>> on_selection = new();

        public bool selected { get; private set; }
        public bool locked { get; private set; }


        public Selectable getSelectable()
        {
            return button;
        }

        /// <summary>
        /// Selection cells are always treated as discovered. The selected and lock visuals are
        /// shown to match the initial state.
        /// </summary>
        public void setUpAsSelection(int _data, Color _colour, Sprite _sprite, Action<int> _callback, Func<int, bool, bool> _toggled, bool _selected, bool _locked, float _icon_scale = 1, bool _background = true)
        {
            on_selection = _toggled.maybe();
            selected = _selected;
            locked = _locked;
            setUp(_data, _colour, true, _sprite, _callback, _icon_scale, _background);
            selected_visual.gameObject.SetActive(_selected);
            lock_visual.gameObject.SetActive(_locked);
        }

        public void setUp(int _data, Color _colour, bool _discovered, Sprite _role_sprite, Action<int> _callback, float _icon_scale = 1, bool _background = true)
        {
            data = _data;
            callback = _callback;
            icon.color = _colour;
            icon.sprite = _role_sprite;
            discovered = _discovered;

            background.enabled = _background;

            // Scale is only written when it differs from 1, so a cell reused with a default scale
            // keeps any earlier scale.
            if (_icon_scale != 1)
                icon.transform.localScale = new Vector3(_icon_scale, _icon_scale, 1);
        }

        public void setUpNavigation(Selectable _up, Selectable _down, Selectable _left, Selectable _right)
        {
            // Navigation is a struct, so it is copied, edited and assigned back; editing the copy
            // alone would have no effect.
            var nav = button.navigation;
            nav.selectOnUp = _up;
            nav.selectOnDown = _down;
            nav.selectOnLeft = _left;
            nav.selectOnRight = _right;
            button.navigation = nav;
        }

        public void colourBackground(Sprite _sprite, Color _colour)
        {
            background.sprite = _sprite;
            background.color = _colour;
        }

        public void setSpecialRightNavigation(Selectable _right_selectable)
        {
            Navigation nav = button.navigation;
            nav.selectOnRight = _right_selectable;
            button.navigation = nav;
        }

        public void setSpecialDownNavigation(Selectable _down_selectable)
        {
            Navigation nav = button.navigation;
            nav.selectOnDown = _down_selectable;
            button.navigation = nav;
        }

        /// <summary>
        /// Selection mode takes precedence: when a toggle function exists, callback is never
        /// called.
        /// </summary>
        public void pressed()
        {
            if (on_selection.is_some)
                toggled();
            else if (discovered)
                callback(data);
        }

        public void toggled()
        {
            if (!on_selection.is_some || locked)
                return;

            var selected = !this.selected;

            // State and visual change only when the function returns true, so a refused toggle,
            // such as one at a count limit, leaves the cell unchanged.
            if (!on_selection.value(data, selected))
                return;

            this.selected = selected;
            selected_visual.SetActive(this.selected);
        }

        public void onHover()
        {
            AudioHandler.Sfx.playSfx(Audio.Sfx.SUSPECT_HOVER, 1f);
        }
    }
}
