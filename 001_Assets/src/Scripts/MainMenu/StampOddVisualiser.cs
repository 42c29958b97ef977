/*
 * One row of a stamp weighting list: a dropdown picks a LeadEventType and an input field sets its
 * whole-number odd. setUp must be called first; it stores the owner's callbacks, fills the
 * dropdown and starts with the first option and an odd of 500. resetDropdownOptions rebuilds the
 * choices but keeps the current type as option 0. Type changes are reported to the owner. onRemove
 * asks the owner whether removal is allowed, then destroys the row if it is and shakes it if it is
 * not.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using Leads;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MainMenu
{
    public class StampOddVisualiser : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private TMP_Dropdown stamp_type_dropdown;
        [SerializeField]
        private TMP_InputField stamp_odd_input;

        /// <summary>
        /// Dropdown index n corresponds to entry n here, because both are built from this same list
        /// in order.
        /// </summary>
        private List<LeadEventType> dropdown_options = new List<LeadEventType>();


        System.Action<StampOddVisualiser> on_type_change;
        System.Func<StampOddVisualiser, bool> try_remove_self;

        private CoroutineRunner shake_runner;

        public RectTransform rect_trans => this.transform as RectTransform;
        public LeadEventBuilderData event_data { get; private set; }
        public int event_odd { get; private set; }
        public LeadEventType event_type => event_data.event_type;



        public void setUp(List<LeadEventType> _events, System.Action<StampOddVisualiser> _on_type_change, System.Func<StampOddVisualiser, bool> _remove)
        {
            this.shake_runner = new CoroutineRunner(this);
            this.on_type_change = _on_type_change;
            this.try_remove_self = _remove;
            setDropdownOptions(_events, new Maybe<LeadEventType>());
            // _events must contain at least one type, because the first one becomes the starting
            // type.
            this.event_data = new LeadEventBuilderData(this.dropdown_options[0]);
            this.event_odd = 500;
            this.stamp_odd_input.SetTextWithoutNotify(this.event_odd.ToString());
        }

        public void resetDropdownOptions(List<LeadEventType> _events)
        {
            // Get the current setting.
            var current = this.dropdown_options[this.stamp_type_dropdown.value].maybe();

            // Set the dropdown options.
            this.setDropdownOptions(_events, current);
        }

        private void setDropdownOptions(List<LeadEventType> _events, Maybe<LeadEventType> _current)
        {
            // Set the dropdown options.
            this.dropdown_options = new List<LeadEventType>().addIfSome(_current).addRange(_events);

            this.stamp_type_dropdown.ClearOptions();

            this.stamp_type_dropdown.AddOptions(this.dropdown_options.Select(_et => LeadEvent.createEmpty(_et).empty_name).ToList());

            // Setting the value to 0 keeps the displayed choice matching the current type that was
            // placed first.
            this.stamp_type_dropdown.SetValueWithoutNotify(0);
        }



        public void onDropdownChange(int _option)
        {
            this.event_data = new LeadEventBuilderData(this.dropdown_options[_option]);
            this.on_type_change.Invoke(this);
        }

        public void onInputChange(string _input)
        {
            try
            {
                // An empty field counts as 1. Text that is not an integer, such as "abc" or a
                // number too large for an int, is logged and resets both the odd and the field to
                // 500.
                if(_input == "")
                {
                    this.event_odd = 1;
                }
                else
                {
                    this.event_odd = int.Parse(_input);
                }
            }
            catch(System.Exception)
            {
                Debug.LogError($"Failed to parse event odd input {_input}!");
                this.event_odd = 500;
                this.stamp_odd_input.SetTextWithoutNotify(this.event_odd.ToString());
            }
        }

        public void onRemove()
        {
            // The owner decides the outcome; a true result means the row must destroy its own
            // object.
            if(this.try_remove_self.Invoke(this))
            {
                Destroy(this.gameObject);
            }
            else
            {
                // Play a shaking animation on this object.
                this.shake_runner.run(CoroutineLibrary.shake(this.transform, 0.25f, 2.5f));
            }
        }
    }
}
