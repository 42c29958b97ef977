/*
 * Replaces the fixed fades of BasicMenuController with target alphas and durations set in the
 * inspector for opening and closing. BasicMenuController runs the returned enumerators before it
 * marks the menu OPEN or CLOSED, so these durations set how long each transition lasts.
 */
using System.Collections;
using UnityEngine;

using GaldeRex.Coroutines;

namespace GaldeRex.Menus
{
    [AddComponentMenu("GaldeRex/Menu/Menu Controller (Explicit Fade)")]
    public class ExplicitFadeMenuController : MenuController
    {   
        [SerializeField, Header("Animation Settings")] private bool unscaled_delta_time = true;
        [SerializeField, Range(0f, 1f)] private float open_alpha = 1;
        /// <summary>
        /// close_alpha defaults to 0, so by default closing fades the group to fully transparent,
        /// while open_alpha 1 makes it fully opaque.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float close_alpha;
        [SerializeField] private float open_anim_duration = 0.35f;
        [SerializeField] private float close_anim_duration = 0.35f;

        protected override IEnumerator openingMenuAnimation()
        {
            // The default true picks fadeRealTime; clearing it hands the same target, duration and
            // easing to fade instead.
            if (unscaled_delta_time)
            {
                return menu_group.fadeRealTime(open_alpha, open_anim_duration, CoroutineExtensions.easeInOutFunc);
            }

            return menu_group.fade(open_alpha, open_anim_duration, CoroutineExtensions.easeInOutFunc);
        }

        protected override IEnumerator closingMenuAnimation()
        {
            if (unscaled_delta_time)
            {
                return menu_group.fadeRealTime(close_alpha, close_anim_duration, CoroutineExtensions.easeInOutFunc);
            }

            return menu_group.fade(close_alpha, close_anim_duration, CoroutineExtensions.easeInOutFunc);
        }
    }
}
