/*
 * A grid cell that forwards UI and controller events to handlers supplied by its owner, passing
 * itself and its grid position with each call. setUp stores the base handlers for selection, the
 * south and west presses and the left-start input. setUpOverride adds optional hover, unhover and
 * click handlers on top of these, and resetOverride clears them. While a click override is
 * present, it takes over the south button. The navigation helpers edit the Unity Navigation struct
 * of the wrapped button.
 */
using UnityEngine;
using System;
using GaldeRex.UI;
using GaldeRex.Maybe;
using UnityEngine.UI;

namespace Visual
{
    public class EmptySlot : MonoBehaviour
    {
        [HeaderAttribute("References")]
        [SerializeField]
        private AdvancedButton button = null;

        /// <summary>
        /// The grid coordinate is passed back to every handler so callers can tell slots apart.
        /// </summary>
        public Vector2Int grid_pos { get; private set; }
        /// <summary>
        /// Set by onHover and onUnhover whether or not a hover handler exists.
        /// </summary>
        public bool is_hovering { get; private set; }

        private Action<EmptySlot, Vector2Int> on_select = null;
        private Action<EmptySlot, Vector2Int> on_deselect = null;

        private Action<EmptySlot, Vector2Int> on_south_down = null;
        private Action<EmptySlot, Vector2Int> on_south_up = null;

        private Action<EmptySlot, Vector2Int> on_west_down = null;
        private Action<EmptySlot, Vector2Int> on_west_up = null;

        private Action<EmptySlot, Vector2Int> on_left_start = null;

        /// <summary>
        /// These handlers are optional; an empty Maybe means the event is ignored.
        /// </summary>
        private Maybe<Action<EmptySlot, Vector2Int>> on_hover = new Maybe<Action<EmptySlot, Vector2Int>>();
        private Maybe<Action<EmptySlot, Vector2Int>> on_unhover = new Maybe<Action<EmptySlot, Vector2Int>>();

        /// <summary>
        /// When present, this replaces the base south-button handlers in onControllerSouth.
        /// </summary>
        private Maybe<Action<EmptySlot, Vector2Int>> override_click = new Maybe<Action<EmptySlot, Vector2Int>>();

        /// <summary>
        /// Must run before any selection or controller event arrives, because those handlers are
        /// invoked without a presence check.
        /// </summary>
        public void setUp(  Vector2Int _grid_pos, 
                            Action<EmptySlot, Vector2Int> _on_select, 
                            Action<EmptySlot, Vector2Int> _on_deselect,
                            Action<EmptySlot, Vector2Int> _on_south_down,
                            Action<EmptySlot, Vector2Int> _on_south_up,
                            Action<EmptySlot, Vector2Int> _on_west_down,
                            Action<EmptySlot, Vector2Int> _on_west_up,
                            Action<EmptySlot, Vector2Int> _on_left_start)
        {
            grid_pos = _grid_pos;
            on_select = _on_select;
            on_deselect = _on_deselect;

            on_south_down = _on_south_down;
            on_south_up = _on_south_up;

            on_west_down = _on_west_down;
            on_west_up = _on_west_up;

            on_left_start = _on_left_start;
        }

        public void setUpOverride(Action<EmptySlot, Vector2Int> _on_hover, Action<EmptySlot, Vector2Int> _on_unhover, Action<EmptySlot, Vector2Int> _override_click)
        {
            // All three handlers are wrapped and assigned together, so a later call replaces every
            // one of them at once.
            Maybe<Action<EmptySlot, Vector2Int>> hover = _on_hover.maybe();
            Maybe<Action<EmptySlot, Vector2Int>> unhover = _on_unhover.maybe();
            Maybe<Action<EmptySlot, Vector2Int>> click = _override_click.maybe();

            on_hover = hover;
            on_unhover = unhover;
            override_click = click;
        }

        public void resetOverride()
        {
            // Fresh empty Maybes switch off the hover callbacks and return the south button to its
            // base handlers.
            Maybe<Action<EmptySlot, Vector2Int>> hover = new Maybe<Action<EmptySlot, Vector2Int>>();
            Maybe<Action<EmptySlot, Vector2Int>> unhover = new Maybe<Action<EmptySlot, Vector2Int>>();
            Maybe<Action<EmptySlot, Vector2Int>> click = new Maybe<Action<EmptySlot, Vector2Int>>();

            on_hover = hover;
            on_unhover = unhover;
            override_click = click;
        }

        public void onHover()
        {
            // The flag is updated before the early return, so it tracks hover state even when no
            // handler is set.
            is_hovering = true;

            if(on_hover.is_some == false)
            {
                return;
            }

            on_hover.value.Invoke(this, grid_pos);
        }

        public void onUnhover()
        {
            is_hovering = false;

            if(on_unhover.is_some == false)
            {
                return;
            }

            on_unhover.value.Invoke(this, grid_pos);
        }

        public void onClick()
        {
            if(override_click.is_some == false)
            {
                return;
            }

            override_click.value.Invoke(this, grid_pos);
        }

        #region Controller Logic

        public Selectable getSelectable()
        {
            return button;
        }

        public void setUpNavigation(Selectable _left, Selectable _right, Selectable _up, Selectable _down, bool _override_down = true)
        {
            // Navigation is a struct, so it is copied, edited and written back; editing the copy
            // alone would not change the button.
            Navigation navigation = button.navigation;

            navigation.selectOnLeft = _left;
            navigation.selectOnRight = _right;
            navigation.selectOnUp = _up;
            // With _override_down true, the down target is always replaced, even by null. With it
            // false, a null _down keeps the current target. Example: setUpNavigation(a, b, c,
            // null, false) sets left, right and up but leaves down as it was.
            navigation.selectOnDown = _override_down || (_down != null) ? _down : navigation.selectOnDown;

            button.navigation = navigation;
        }

        public void setUpDownNavigation(Selectable _down)
        {
            Navigation navigation = button.navigation;

            navigation.selectOnDown = _down;

            button.navigation = navigation;
        }

        public void setUpLeftNavigation(Selectable _left)
        {
            Navigation navigation = button.navigation;

            navigation.selectOnLeft = _left;

            button.navigation = navigation;
        }

        public void forceSelect()
        {
            button.Select();
        }

        public void onSelect()
        {
            on_select.Invoke(this, grid_pos);
        }

        public void onDeselect()
        {
            on_deselect.Invoke(this, grid_pos);
        }

        /// <summary>
        /// A click override takes priority over the press state: onClick runs on both press and
        /// release, and the base south handlers are skipped.
        /// </summary>
        public void onControllerSouth(bool _down)
        {
            if(override_click.is_some)
            {
                onClick();
                return;
            }


            if(_down)
            {
                controllerSouthDownWithSlot();
                return;
            }

            controllerSouthUpWithSlot();
        }

        private void controllerSouthDownWithSlot()
        {
            on_south_down.Invoke(this, grid_pos);
        }

        private void controllerSouthUpWithSlot()
        {
            on_south_up.Invoke(this, grid_pos);
        }



        /// <summary>
        /// West presses have no override and always go to the base handlers stored by setUp.
        /// </summary>
        public void onControllerWest(bool _down)
        {
            if(_down)
            {
                controllerWestDownWithSlot();
                return;
            }

            controllerWestUpWithSlot();
        }

        private void controllerWestDownWithSlot()
        {
            on_west_down.Invoke(this, grid_pos);
        }

        private void controllerWestUpWithSlot()
        {
            on_west_up.Invoke(this, grid_pos);
        }



        /// <summary>
        /// Forwards directly, so it relies on setUp having supplied this handler.
        /// </summary>
        public void onControllerLeftStart()
        {
            on_left_start.Invoke(this, grid_pos);
        }

        #endregion
    }
}
