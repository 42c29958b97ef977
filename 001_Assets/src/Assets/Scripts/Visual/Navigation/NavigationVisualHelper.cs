/*
 * Shows a hover tooltip with the estimated fuel cost for moving the boat to a slot. The text comes
 * from the BraleRo translation when one is needed and found, and from fixed English otherwise.
 * checkDestination opens the menu for the slot and fills in the text. On gamepad it eases the box
 * to the slot's position plus box_diff. It also starts a loop that snaps the box to the pointer
 * each frame whenever the gamepad is not in use, and onMenuClosed stops that loop.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Menus;
using BraleRo;
using System.Collections.Generic;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Visual
{
    public class NavigationVisualHelper : HoverMenu, IAmLocalised
    {
        [Header("Reference")]
        [SerializeField] private TMP_Text text;

        [Header("Settings")]
        [SerializeField] private Vector2 box_diff;

        private CoroutineRunner movement_runner;

        /// <summary>
        /// Translation key whose placeholder is filled with the bold fuel cost by
        /// translateAndReplace.
        /// </summary>
        private string key = "nav_helper [fuel_cost]";

        private CoroutineRunner follow_mouse_runner;

        /// <summary>
        /// Pointer position passed through getPositionToUI with a fixed 3840 by 2160 size;
        /// followMouse reads it every frame.
        /// </summary>
        public Vector2 mouse_pos => UnityExtensions.getPositionToUI(new Vector2(3840f, 2160f), Pointer.current.position.ReadValue());

        private void Start()
        {
            movement_runner = new CoroutineRunner(this);
            follow_mouse_runner = new CoroutineRunner(this);
        }

        /// <summary>
        /// Uses both runners, so it must not be called before Start has created them.
        /// </summary>
        public void checkDestination(EmptySlot _open, Vector2 _box_pos, int _fuel_cost)
        {
            tryOpen(_open);

            if (BraleRoHandler.needs_translation
                && BraleRoHandler.instance.translateAndReplace(localisation_asset, key, out string translation, $"<b>{_fuel_cost}</b>"))
            {
                text.text = translation;
            }
            else text.text = englishText($"<b>{_fuel_cost}</b>");

            if (GameHandler.instance.using_gamepad)
            {
                movement_runner.run(CoroutineLibrary.moveTransform(transform, _box_pos + box_diff, 0.25f, CoroutineExtensions.easeInOutFunc));
            }

            // The is_running check stops repeated hovers from stacking follow loops; the loop ends
            // only when onMenuClosed stops it.
            if(!follow_mouse_runner.is_running)
                follow_mouse_runner.run(followMouse());
        }

        private string englishText(string _data)
        {
            return $"Move boat here.\nEstimated Fuel cost: {_data}";
        }

        protected override void onMenuClosed()
        {
            base.onMenuClosed();
            follow_mouse_runner.stop();
        }

        private IEnumerator followMouse()
        {

            while (true)
            {
                if (!GameHandler.instance.using_gamepad)
                {
                    // Stopping the gamepad easing first keeps it from pulling the box back while
                    // it is being placed on the pointer.
                    movement_runner.stop();
                    transform.localPosition = mouse_pos;
                }
                yield return null;
            }
        }

        private AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
    }
}
