/*
 * A button that slides its RectTransform between four configured anchored positions in response to
 * pointer events and public calls. Every change goes through moveToState. It ignores the request
 * while locked or when the tab is already in that state; otherwise it records the previous state,
 * stops any running move and starts an eased anchored move. Locking freezes the state until unlock
 * is called. The lock-setting calls move first and lock afterwards, so their own move still
 * happens.
 */
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using GaldeRex.Mono;
using GaldeRex.PropertyDrawers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GaldeRex.UI {

    [AddComponentMenu("GaldeRex/UI/Tab")]
    public class Tab : AdvancedButton {

        public enum TabState { CLOSED, OPEN, HOVERING, HIDDEN } 

        public RectTransform rect_trans { get { return transform as RectTransform; } }
        public TabState state { get; protected set; }
        public TabState previous_state { get; protected set; }

        public bool locked { get; protected set; }
        
        [SerializeField] private float state_change_duration = 0.4f; 

        [Header("Tab Settings")]
        [SerializeField] private TabState starting_state;
        [SerializeField] private bool lock_starting_state;
        [SerializeField] private bool open_on_click;
        [SerializeField, ConditionalField(nameof(open_on_click))] private bool lock_on_click = true;
        
        /// <summary>
        /// Holds the currently running move, if any, so a new state change can stop it first.
        /// </summary>
        protected Maybe<Coroutine> moving_coroutine = new Maybe<Coroutine>();

        [SerializeField] private Vector2 hover_pos;
        [SerializeField] private Vector2 selected_pos;
        [SerializeField] private Vector2 closed_pos;
        [SerializeField] private Vector2 hidden_pos;
        
        protected override void Start() {
            base.Start();

            // state starts at CLOSED, the first enum value, so a CLOSED starting state would make
            // moveToState return early. In that case the position is snapped directly instead.
            if(state == starting_state) rect_trans.anchoredPosition = getStatePosition(starting_state);
            moveToState(starting_state);
            // Set after the initial move, because locking first would make moveToState skip it.
            locked = lock_starting_state;
        }

        protected virtual void moveToState(TabState _state) {
            // Example: while locked, the hover() and close() calls made by pointer events do
            // nothing.
            if(locked || state == _state) return;

            previous_state = state;
            state = _state;
            
            // Stopping the old move before starting the new one leaves a single coroutine writing
            // anchoredPosition.
            moving_coroutine.stopCoroutineIfSome(this);
            moving_coroutine = CoroutineLibrary.start(moving_coroutine,
                                        CoroutineLibrary.anchoredMove(rect_trans, getStatePosition(_state),
                                                            state_change_duration, CoroutineExtensions.easeInOutFunc), 
                                        this);
        }

        /// <summary>
        /// The Vector2 fields widen to Vector3 with z = 0. Values outside the four enum members
        /// throw.
        /// </summary>
        protected virtual Vector3 getStatePosition(TabState _state) {
            switch (_state) {
                    
                case TabState.CLOSED:
                    return closed_pos;
                case TabState.HOVERING:
                    return hover_pos;
                case TabState.OPEN:
                    return selected_pos;
                case TabState.HIDDEN:
                    return hidden_pos;
                default:
                    throw new System.ArgumentException($"No position set for state {_state}!");
            }
        }
        
        
        /*
         * Setting state methods
         */
        
        public void hover() => moveToState(TabState.HOVERING);
        public void open() => moveToState(TabState.OPEN);
        public void close() => moveToState(TabState.CLOSED);
        public void hide() => moveToState(TabState.HIDDEN);
        /// <summary>
        /// Moves before locking; with the order reversed, the lock would block the move.
        /// </summary>
        public void openAndLock() {
            moveToState(TabState.OPEN);
            locked = true;
        }
        public void hideAndLock() {
            moveToState(TabState.HIDDEN);
            locked = true;
        }

        public void unlock() => locked = false;

        /// <summary>
        /// Unlocks first, because close() on a locked tab is ignored.
        /// </summary>
        public void unlockAndClose() {
            unlock();
            close();
        }

        public override void OnPointerEnter(PointerEventData eventData) {
            base.OnPointerEnter(eventData);
            hover();
        }

        /// <summary>
        /// Always requests CLOSED. A tab that is open and locked therefore stays open when the
        /// pointer leaves.
        /// </summary>
        public override void OnPointerExit(PointerEventData eventData) {
            base.OnPointerExit(eventData);
            close();
        }

        /// <summary>
        /// Acts on release only when open_on_click is set. lock_on_click decides whether the opened
        /// tab stays open until unlocked.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData) {
            base.OnPointerUp(eventData);
            
            if(!open_on_click) return;
            if (lock_on_click) openAndLock();
            else open();

        }
    }
}
