/*
 * Keeps a hover menu open for as long as at least one live MonoBehaviour requests it, and runs the
 * subclass's opening or closing animation on each change. Callers add and remove themselves with
 * tryOpen and tryClose. checkState drops destroyed requesters, then opens the menu when any remain
 * and closes it otherwise. Every state change goes through current_state, whose setter runs the
 * matching hook only when the value actually changes. Each animation's completion callback moves
 * OPENING to OPEN or CLOSING to CLOSED.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GaldeRex.Coroutines;

namespace GaldeRex.Menus
{
    public abstract class HoverMenuBase : MonoBehaviour
    {

        protected CoroutineRunner menuing_runner;

        /// <summary>
        /// Starts UNSET, which counts as neither open nor closed, so the first open or close call
        /// always runs its animation.
        /// </summary>
        private MenuState m_current_state = MenuState.UNSET;

        /// <summary>
        /// A set, so a requester that calls tryOpen twice still needs only one tryClose to release
        /// it.
        /// </summary>
        protected HashSet<MonoBehaviour> want_open = new HashSet<MonoBehaviour>();

        public MenuState current_state
        {
            get
            {
                return m_current_state;
            }
            protected set
            {
                if(m_current_state == value)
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
            menuing_runner = new CoroutineRunner(this);
        }

        public void tryOpen(MonoBehaviour _opener)
        {
            want_open.Add(_opener);
            checkState();
        }

        public void tryClose(MonoBehaviour _closer)
        {
            want_open.Remove(_closer);
            checkState();
        }

        public bool isOpenWith(MonoBehaviour _mono)
        {
            // True when the set is non-empty and _mono is the element Last() yields, that is, the
            // last one in the set's enumeration order.
            return want_open.Count > 0 && want_open.Last() == _mono;
        }

        protected void checkState()
        {
            // Unity's == reports destroyed MonoBehaviours as null, so requesters destroyed without
            // calling tryClose are dropped here instead of holding the menu open.
            want_open.RemoveWhere(delegate (MonoBehaviour _m) {
                return _m == null;
            });

            if(want_open.Count > 0)
            {
                open();
            }
            else
            {
                close();
            }
        }

        public void forceCloseAndReset()
        {
            // Clearing the requesters first means a later checkState will not reopen the menu
            // until someone calls tryOpen again.
            want_open.Clear();
            close();
        }

        abstract protected IEnumerator openingAnimation();
        abstract protected IEnumerator closingAnimation();
        
        private void onChangedState()
        {
            switch (current_state)
            {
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
        }

        protected virtual void onMenuClosed()
        {
        }

        protected virtual void onMenuOpening()
        {
        }

        protected virtual void onMenuOpen()
        {
        }

        protected virtual void onUnfocus()
        {
        }

        protected void open()
        {
            // UNFOCUS_OPEN counts as already open, so opening never restarts from an unfocused
            // state.
            if (is_open || is_unfocused || current_state == MenuState.OPENING)
            {
                return;
            }

            current_state = MenuState.OPENING;

            menuing_runner.run(
                openingAnimation()
                .addCallback(delegate {
                    current_state = MenuState.OPEN;
                }));
        }

        protected void close()
        {
            if (is_closed || current_state == MenuState.CLOSING)
            {
                return;
            }

            current_state = MenuState.CLOSING;

            menuing_runner.run(
                closingAnimation()
                .addCallback(delegate {
                    current_state = MenuState.CLOSED;
                }));
        }
    }
}
