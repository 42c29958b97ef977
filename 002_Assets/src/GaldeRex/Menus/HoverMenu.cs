/*
 * A hover menu that shows and hides by fading a CanvasGroup in real time, with easing, to alpha 1
 * on open and 0 on close. HoverMenuBase drives the state changes. The hooks here let the group
 * take input only once it is fully open and drop input as soon as closing starts.
 */
using System.Collections;
using UnityEngine;

using GaldeRex.Coroutines;

namespace GaldeRex.Menus
{
    public class HoverMenu : HoverMenuBase
    {
        [SerializeField, Header("Animation Settings")] protected float opening_duration = 0.6f;
        [SerializeField] protected float closing_duration = 0.6f;

        [SerializeField, Header("References")] protected CanvasGroup group;
        [SerializeField, Header("Misc Settings")] private bool change_interactable_state = true;

        protected override IEnumerator openingAnimation()
        {
            yield return CoroutineLibrary.fadeRealTime(group, 1, opening_duration, CoroutineExtensions.easeInOutFunc);
        }

        protected override IEnumerator closingAnimation()
        {
            yield return CoroutineLibrary.fadeRealTime(group, 0, closing_duration, CoroutineExtensions.easeInOutFunc);
        }

        protected override void onMenuOpen()
        {
            base.onMenuOpen();

            // With change_interactable_state cleared, the group's interactable and raycast flags
            // are left to other code.
            if (!change_interactable_state)
            {
                return;
            }

            group.interactable = true;
            group.blocksRaycasts = true;
        }

        protected override void onMenuClosing()
        {
            base.onMenuClosing();

            if (!change_interactable_state)
            {
                return;
            }

            group.interactable = false;
            group.blocksRaycasts = false;
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which fills group
        /// from a CanvasGroup on the same GameObject.
        /// </summary>
        private void Reset()
        {
            group = GetComponent<CanvasGroup>();
        }
    }
}
