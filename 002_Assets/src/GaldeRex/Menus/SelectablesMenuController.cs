/*
 * A menu controller that keeps a Selectable selected. It selects initial_button when the menu
 * opens, remembers the selected Selectable when a child menu unfocuses this one, and restores it
 * on return. UsingSelectables decides whether selection applies at all, fed either by a
 * PlayerInput or by GALTERIOInputHandler. Cancel closes the menu while it is open or opening.
 */
using GaldeRex.Input;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace GaldeRex.Menus
{
    [AddComponentMenu("GaldeRex/Menu/Menu Controller (Selectables)")]
    public class SelectablesMenuController : MenuController, ISelectables
    {
        
        [Space]
        [SerializeField, Header("Selectables")] protected bool using_galterio_input;
        [SerializeField, GaldeRex.PropertyDrawers.ConditionalField("using_galterio_input", false, false)] protected PlayerInput input;
        [SerializeField] protected Selectable initial_button;
        [SerializeField] protected bool always_select;

        [SerializeField] protected bool close_on_cancel = true;

        protected Maybe.Maybe<Selectable> last_selectable = new Maybe.Maybe<Selectable>();

        protected virtual bool UsingSelectables
        {
            // always select the button when unfocuesed, controls regardless, etc.
            get
            {
                // always_select skips the input check. Otherwise, with using_galterio_input off,
                // input must be assigned because usingController is read from it.
                if (always_select)
                {
                    return true;
                }
 
                return !using_galterio_input ? input.usingController() : GALTERIOInputHandler.instance.useSelectables();
            }
        }

        protected virtual bool SetInitialButton
        {
            get
            {
                return initial_button != null && UsingSelectables;
            }
        }

        protected override void Awake()
        {
            // base.Awake sets the starting state first, so a start-open menu has already run
            // onMenuOpen before the handler registration and the selection below.
            base.Awake();

            if (using_galterio_input)
            {
                GALTERIOInputHandler.instance.addSelectable(this);
            }

            if (is_open && SetInitialButton) 
            {
                initial_button.Select();
            }
        }

        protected override void onMenuOpen()
        {
            base.onMenuOpen();

            // A remembered selection wins over initial_button and is consumed, so the next open
            // falls back to initial_button.
            if (last_selectable.is_some && UsingSelectables)
            {
                last_selectable.value.Select();
                last_selectable = new Maybe.Maybe<Selectable>();
                return;
            }

            if (SetInitialButton)
            {
                initial_button.Select();
            }
        }

        protected override void unfocusMenu()
        {
            base.unfocusMenu();

            // Runs after base.unfocusMenu has set UNFOCUS_OPEN. Only a GameObject carrying a
            // Selectable is remembered; any other selected object leaves last_selectable
            // unchanged.
            if (UsingSelectables && EventSystem.current.currentSelectedGameObject != null)
            {
                var s = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
                if(s != null)
                {
                    last_selectable = s.maybe();
                }
            }
        }

        protected override void refocusMenu()
        {
            base.refocusMenu();

            // When base.refocusMenu sets OPEN directly, onMenuOpen has already restored and
            // cleared last_selectable. With close_on_new, the restore happens when the opening
            // animation's callback sets OPEN.
            if (is_open && UsingSelectables && last_selectable.is_some)
            {
                last_selectable.value.Select();
                last_selectable = new Maybe.Maybe<Selectable>();
            }
        }

        // selectables setup

        public void selectInitialButton()
        {
            if(!is_open || !SetInitialButton)
            {
                return;
            }

            initial_button.Select();
        }

        public void onControlsChange(string _controls)
        {
            // An existing selection is left alone, so a control-scheme change only fills in a
            // selection when none exists.
            if (!is_open || !SetInitialButton || EventSystem.current.currentSelectedGameObject != null)
            {
                return;
            }

            initial_button.Select();
        }

        public virtual void Cancel()
        {
            // OPENING also counts, so cancel can close a menu partway through its fade;
            // new_menu_opened blocks it.
            if ((!is_open && current_state != MenuState.OPENING) || new_menu_opened)
            {
                return;
            }

            if (close_on_cancel)
            {
                closeMenu();
            }
        }
    }
}
