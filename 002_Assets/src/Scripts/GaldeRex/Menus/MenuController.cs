using UnityEngine;

using GaldeRex.Coroutines;
using GaldeRex.Maybe;

namespace GaldeRex.Menus
{
    /// <summary>
    /// <para> The general menu class used for handeling most kinds of menus with the --> canvas group</para> 
    /// Please customize it as you see fit.
    /// </summary>
    [AddComponentMenu("GaldeRex/Menu/Menu Controller")]
    public class MenuController : BasicMenuController
    {
        /// <summary>
        /// Run when the menu reaches CLOSED; empty when no caller asked for one.
        /// </summary>
        protected Maybe<System.Action> on_close_callback = new Maybe<System.Action>();
        protected bool callback_is_unique = true;

        [SerializeField] private bool close_on_new;
        protected bool new_menu_opened = false;

        /// <param name="_is_unique"> if true this doesn't call the next time it closes and opens automatically, false = gets called over and over.</param>
        public void openMenu(System.Action _on_close_callback, bool _is_unique = true)
        {
            // Replaces any earlier callback even when openMenu then returns early because the menu
            // is already open.
            on_close_callback = _on_close_callback.maybe();
            callback_is_unique = _is_unique;

            openMenu();
        }

        public void openNewMenu(MenuController _menu)
        {
            // The parent is unfocused before the child opens; refocusMenu becomes the child's
            // one-shot close callback, so the parent returns when the child reaches CLOSED.
            unfocusMenu();

            _menu.openMenu(refocusMenu, true);
        }

        protected virtual void unfocusMenu()
        {
            if (close_on_new)
            {
                // This fade has no CLOSED callback, so the parent stays UNFOCUS_OPEN and its
                // GameObject stays active while faded out.
                menuing_anim.run(closingMenuAnimation());
            }

            current_state = MenuState.UNFOCUS_OPEN;
        }

        protected virtual void refocusMenu()
        {
            if (close_on_new)
            {
                menuing_anim.run(
                openingMenuAnimation()
                .addCallback(delegate {
                    current_state = MenuState.OPEN;
                }));
            }
            else
            {
                current_state = MenuState.OPEN;
            }
        }

        protected override void onMenuClosed()
        {
            base.onMenuClosed();

            if (on_close_callback.is_some)
            {
                // Runs after base.onMenuClosed, so the GameObject may already be inactive.
                on_close_callback.value();

                // A non-unique callback fires on every later close until another openMenu call
                // replaces it.
                if (callback_is_unique)
                {
                    on_close_callback = new Maybe<System.Action>();
                }
            }
        }

        public void quitGame()
        {
            Application.Quit();
        }

    }
}
