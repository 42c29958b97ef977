using System;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
    /// <summary>
    /// A standard visual representation of a LocationData object.
    /// </summary>
    public class LocationVisual : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private CanvasGroup group;
        [SerializeField] private CanvasGroup darken_group;
        [SerializeField] private Button location_button;
        [SerializeField] private TMPro.TMP_Text name_text;

        protected LocationData location_data = null;
        protected LocationTypes visual_location_type;
        protected Action<LocationData> try_use_ability = null;
        protected Maybe<Action<Vector2Int, LocationTypes>> override_click = new Maybe<Action<Vector2Int, LocationTypes>>();

        /// <summary>
        /// Focus and darken each get their own runner, so starting one animation never touches the
        /// other.
        /// </summary>
        private CoroutineRunner focus_runner;
        private CoroutineRunner darken_runner;

        protected virtual void Awake()
        {
            focus_runner = new CoroutineRunner(this);
            darken_runner = new CoroutineRunner(this);
        }

        /// <summary>
        /// Initialises and fades in the visual on the board.
        /// </summary>
        public void fadeIn(float _duration)
        {
            // Alpha is forced to zero first so the fade always starts from fully hidden, even on a
            // visual that is already showing.
            group.alpha = 0f;
            CoroutineLibrary.start(CoroutineLibrary.fade(group, 1f, _duration, CoroutineExtensions.easeInOutFunc), this);
        }

        /// <summary>
        /// Set up the location visual with the LocationData object.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_use_ability"></param>
        public virtual void setUpLocation(LocationData _data, Action<LocationData> _use_ability)
        {
            location_data = _data;
            visual_location_type = _data.visual_location.location_type;
            try_use_ability = _use_ability;
            name_text.text = _data.visual_location.name.ToUpper();
        }
        /// <summary>
        /// Passes the new LocationData object into the Visual to renew its state.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_snap"></param>
        public virtual void renew(LocationData _data, CaseSnapshot _snap, Action<LocationData, Vector3> _replace_location)
        {
            location_data = _data;

            // When the shown type changes, this visual hands its data and local position to the
            // callback and then destroys itself, so nothing after renew should use it.
            if (visual_location_type != _data.visual_location.location_type)
            {
                visual_location_type = _data.location_type;
                _replace_location(_data, transform.localPosition);
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Passes the override click callback down to the visual.
        /// </summary>
        /// <param name="_override"></param>
        public virtual void setOverrideClick(Action<Vector2Int, LocationTypes> _override)
        {
            override_click = _override.maybe();
        }
        /// <summary>
        /// Resets the override click callback back to null.
        /// </summary>
        public virtual void resetOverrideClick()
        {
            override_click = new Maybe<Action<Vector2Int, LocationTypes>>();
        }

        /// <summary>
        /// Resets the scale and darken overlay.
        /// </summary>
        public void resetFocusAndDarken()
        {
            focus(false);
            darken(false);
        }

        /// <summary>
        /// Focusses scales to a higher size or resets back to lower size.
        /// </summary>
        public virtual void focus(bool _true = true)
        {
            focus_runner.run(CoroutineLibrary.scaleTransform(transform, _true ? 1.05f : 1f, 0.35f, CoroutineExtensions.easeInOutFunc));
        }

        /// <summary>
        /// Darkens the screen or resets the alpha if the screen is already darkened.
        /// </summary>
        public virtual void darken(bool _true = true)
        {
            darken_runner.run(CoroutineLibrary.fade(darken_group, _true ? 1 : 0, 0.35f, CoroutineExtensions.easeInOutFunc));
        }

        /// <summary>
        /// Reveals the disguised location data == Replaces the visual_location with the actual_location. 
        ///     Returns true if revealed, false if not.
        /// </summary>
        /// <param name="_replace_location"></param>
        /// <returns></returns>
        public bool reveal(Action<LocationData, Vector3> _replace_location)
        {
            // Only a disguised location is replaced. Otherwise this visual stays in place and
            // false is returned.
            if (!location_data.is_location_disguised) { return false; }
            // The position is read before Destroy so the replacement lands where this visual was.
            _replace_location.Invoke(location_data, transform.localPosition);
            Destroy(gameObject);
            return true;
        }

        /// <summary>
        /// Try using the ability of the location.
        /// </summary>
        public virtual void tryAbility()
        {
            if (!location_data.has_ability)
            { 
                Debug.Log($"This location has no ability to use! {location_data.location_type}");
                return;
            }
            try_use_ability(location_data);
        }

        /// <summary>
        /// When the LocationVisual button is clicked.
        /// </summary>
        public void onClick()
        {
            // A set override takes the click and returns, so onClickPastOverride runs only when no
            // override is set.
            if (override_click.is_some) { override_click.value(location_data.getBoardPosition(), location_data.location_type); return; }
            onClickPastOverride();
        }
        /// <summary>
        /// Empty by default. Subclasses put their own click behaviour here.
        /// </summary>
        protected virtual void onClickPastOverride() { }

        /// <summary>
        /// Sets the visual as just a display. Doesn't include clicking and can't use ability.
        /// </summary>
        /// <param name="_data"></param>
        public void setAsDisplay(LocationData _data)
        {
            // A no-op ability callback means tryAbility can run without acting on anything.
            setUpLocation(_data, (_l) => { });
            // A no-op override swallows every click before onClickPastOverride.
            setOverrideClick((_p, _l) => { });

            // Disabling the Button component stops it from taking clicks at all.
            location_button.enabled=false;
        }
    }
}
