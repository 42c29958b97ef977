/*
 * Drives a menu through a CanvasGroup. openMenu and closeMenu move current_state to OPENING or
 * CLOSING and run an eased real-time fade of 0.35. The fade's callback then sets OPEN or CLOSED.
 * Every change goes through the current_state setter, which runs the matching hook only when the
 * state actually changes. The hooks set the group's interactable and raycast flags and, with
 * toggle_gameobject, activate or deactivate the GameObject.
 */
using System.Collections;
using UnityEngine;

using GaldeRex.Coroutines;

namespace GaldeRex.Menus
{
    /// <summary>
    /// <para>A basic menu controller that can open and close menus with menu animations.</para>
    /// </summary>
    [AddComponentMenu("GaldeRex/Menu/Basic Menu Controller")]
    public class BasicMenuController : MonoBehaviour
    {
        [SerializeField, Header("References")] protected CanvasGroup menu_group;

        [SerializeField]
        private bool toggle_gameobject = true;

        [SerializeField, Header("Settings")] private bool start_open;

        protected CoroutineRunner menuing_anim;

        private MenuState m_current_state = MenuState.UNSET;

        public MenuState current_state
        {
            get
            {
                return m_current_state;
            }
            protected set
            {
                if (m_current_state == value)
                {
                    return;
                }

                m_current_state = value;
                onChangedState();
            }
        }

        public bool is_open
        {
            get
            {
                return current_state == MenuState.OPEN;
            }
        }

        public bool is_closed
        {
            get
            {
                return current_state == MenuState.CLOSED;
            }
        }

        public bool transitioning
        {
            get
            {
                return current_state == MenuState.CLOSING || current_state == MenuState.OPENING;
            }
        }

        public bool is_unfocused
        {
            get
            {
                return current_state == MenuState.UNFOCUS_OPEN;
            }
        }

        protected virtual void Awake()
        {
            menuing_anim = new CoroutineRunner(this);

            var starting_state = start_open ? MenuState.OPEN : MenuState.CLOSED;
            // Assigning the start state directly runs onMenuOpen or onMenuClosed without any fade.
            // A start-closed menu with toggle_gameobject therefore deactivates itself here, and
            // the group's alpha is not touched.
            current_state = starting_state;
        }

        public void openMenu()
        {
            // An unfocused menu counts as open, so openMenu does nothing until the menu is
            // refocused.
            if (is_open || is_unfocused || current_state == MenuState.OPENING)
            {
                return;
            }

            // The setter runs onMenuOpening here, before the animation is handed to menuing_anim,
            // so the GameObject is already active when the fade starts.
            current_state = MenuState.OPENING;

            menuing_anim.run(
                openingMenuAnimation()
                .addCallback(delegate {
                    current_state = MenuState.OPEN;
                }));
        }

        public void closeMenu()
        {
            // A menu that is OPENING can still be closed, which starts the closing fade from
            // there.
            if (is_closed || current_state == MenuState.CLOSING)
            {
                return;
            }

            current_state = MenuState.CLOSING;

            menuing_anim.run(
                closingMenuAnimation()
                .addCallback(delegate {
                    current_state = MenuState.CLOSED;
                }));
        }

        public void toggleMenu()
        {
            // Example: OPENING closes and CLOSING reopens. UNFOCUS_OPEN falls through to openMenu,
            // which returns early, so toggling an unfocused menu does nothing.
            if (is_open || current_state == MenuState.OPENING)
            {
                closeMenu();
                return;
            }

            openMenu();
        }

        private void onChangedState()
        {
            switch(current_state)
            {
                // UNSET runs no hook.
                default: break;
                case MenuState.CLOSING: onMenuClosing(); break;
                case MenuState.CLOSED: onMenuClosed(); break;
                case MenuState.OPENING: onMenuOpening(); break;
                case MenuState.OPEN: onMenuOpen(); break;
                case MenuState.UNFOCUS_OPEN: onUnfocus(); break;
            }
        }

        protected virtual void onMenuClosing()
        {
            // Input stops when closing starts, but raycasts stay blocked until onMenuClosed.
            menu_group.interactable = false;
        }

        protected virtual void onMenuClosed()
        {
            menu_group.interactable = false;
            menu_group.blocksRaycasts = false;

            if (toggle_gameobject)
            {
                gameObject.SetActive(false);
            }
        }
        
        protected virtual void onMenuOpening()
        {
            if (toggle_gameobject)
            {
                gameObject.SetActive(true);
            }

            // Raycasts are blocked from the start of opening, but interactable waits for
            // onMenuOpen.
            menu_group.blocksRaycasts = true;
        }

        protected virtual void onMenuOpen()
        {
            menu_group.interactable = true;
            menu_group.blocksRaycasts = true;
        }

        protected virtual void onUnfocus()
        {
            // Unfocusing keeps the menu visible and blocking raycasts, but turns its controls'
            // interaction off.
            menu_group.interactable = false;
        }

        protected virtual IEnumerator openingMenuAnimation()
        {
            return menu_group.fadeRealTime(1, 0.35f, CoroutineExtensions.easeInOutFunc);
        }

        protected virtual IEnumerator closingMenuAnimation()
        {
            return menu_group.fadeRealTime(0, 0.35f, CoroutineExtensions.easeInOutFunc);
        }
    }
}
