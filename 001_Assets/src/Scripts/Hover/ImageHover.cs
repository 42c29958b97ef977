/*
 * Shows a hover panel for a UI Image and can hold it open. setUp sets the panel text to an
 * enlarged bold title over the description, places the panel at the image's screen position pulled
 * back inside the canvas, and starts a fade on the group. lockSelf and unlockSelf set the flag
 * that is_locked reports, then call displayLock.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Coroutines;
using System;
using static GaldeRex.Maybe.MaybeExtensions;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Extensions.String.StringExtensions;
using static GaldeRex.Extensions.Unity.UnityExtensions;
using static GaldeRex.Coroutines.CoroutineExtensions;

namespace Hover {
    public class ImageHover : BaseHover {
        // Fields ---------------------

        public Maybe<Image> hovering_image { get; private set; } = new Maybe<Image>();

        private bool locked_onto_image = false;
        public override bool is_locked => locked_onto_image;

        // Set Up ---------------------

        public void setUp(Image _hovering, string _title, string _description, Camera _camera, Vector2 _canvas_size) {
            // Kept so TextLinksHandler.deleteImageHover can find the panels that belong to a given
            // image.
            hovering_image = _hovering.maybe<Image>();

            text.text = _title.sizeRelative(115).bold() + "\n" + _description;
            rect_trans.anchoredPosition = getHoverPosition(_hovering, _camera, _canvas_size);

            fade_runner.run(fade(group, 1f, 0.3f, CoroutineExtensions.easeInOutFunc));
        }

        private Vector2 getHoverPosition(Image _image, Camera _camera, Vector2 _canvas_size) {
            Vector2 position = _canvas_size.getPositionToUI((Vector2)_camera.WorldToScreenPoint(_image.rectTransform.position));

            // Clamp position around borders
            if (position.x + rect_trans.sizeDelta.x > _canvas_size.x / 2f) {
                position.x = _canvas_size.x / 2f - rect_trans.sizeDelta.x - 5f;
            }
            // With a 1080-high canvas (half 540) and a 200-high panel, y = -400 gives -600 < -540,
            // so y becomes 200 - 540 + 5 = -335.
            if (position.y - rect_trans.sizeDelta.y < -_canvas_size.y / 2f) {
                position.y = rect_trans.sizeDelta.y - _canvas_size.y / 2f + 5f;
            }

            return position;
        }

        // Lock System ---------------

        public void lockSelf() {
            locked_onto_image = true;
            displayLock();
        }

        public void unlockSelf() {
            locked_onto_image = false;
            displayLock();
        }
    }
}
