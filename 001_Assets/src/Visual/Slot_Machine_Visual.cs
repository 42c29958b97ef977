/*
 * Shows a slot machine location with a cost label set once at setup and an info panel that fades
 * in when the machine's ability is first reported as exhausted. Both texts go through the
 * localisation handler when translation is needed and fall back to English when it is not or when
 * the lookup fails.
 */
using System;
using GaldeRex.Coroutines;
using BraleRo;
using Localisation;
using UnityEngine;

namespace Visual
{
    /// <summary>
    /// A Visual representation of the Slot Machine.
    /// </summary>
    public class SlotMachineVisual : LocationVisual, IAmLocalised
    {
        [Header("References")]
        [SerializeField] private TMPro.TMP_Text ability_cost_text;

        [SerializeField] private CanvasGroup info_group;
        [SerializeField] private TMPro.TMP_Text info_text;

        private CoroutineRunner info_group_runner;

        private bool info_state = false;

        /// <summary>
        /// Sets up the visual manager.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_use_ability"></param>
        public override void setUpLocation(LocationData _data, Action<LocationData> _use_ability)
        {
            base.setUpLocation(_data, _use_ability);

            // The info panel starts hidden, and its runner is made before the type check so renew
            // can still fade it even if setup logged a type error.
            info_group.alpha = 0f;
            info_group_runner = new CoroutineRunner(this);

            if (_data is not SlotMachine _slot_machine)
            {
                Debug.LogError($"Data is not of correct type! Expecting SlotMachine, recieved {_data.location_type}!");
                return;
            }

            // The value 15 is converted to a string and inserted into the cost text, translated or
            // English.
            ability_cost_text.text = getCostText(15.ToString());
        }
        /// <summary>
        /// Renews the state of the visual. Happens everytime the case updates.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_snap"></param>
        /// <param name="_replace_location"></param>
        public override void renew(LocationData _data, CaseSnapshot _snap, Action<LocationData, Vector3> _replace_location)
        {
            base.renew(_data, _snap, _replace_location);

            // The type is checked again here because renew can receive different data from what
            // setUpLocation saw.
            if (_data is not SlotMachine _slot_machine)
            {
                Debug.LogError($"Data is not of correct type! Expecting SlotMachine, recieved {_data.location_type}!");
                return;
            }

            // info_state latches after the first reveal, so later renewals leave the panel and its
            // text alone.
            if (!_slot_machine.abilityExhausted) { return; }
            if (info_state) { return; }

            // Must have stolen people if here
            info_state = true;

            // The text is set before the 0.4-second fade starts, so the panel never appears
            // showing stale text.
            info_text.text = _slot_machine.info;
            info_group_runner.run(CoroutineLibrary.fade(info_group, 1f, 0.4f, CoroutineExtensions.easeInOutFunc));
        }

        #region Localisation
        // LOCALISATION
        private AssetKey localisation_asset => LocalisationHelper.ui_asset;

        private string loc_cost_key => "SlotMachine [cost]";

        private string getCostText(string _data)
        {
            if (BraleRoHandler.needs_translation)
            {
                // The translated template has the value replaced in; a failed lookup falls through
                // to the English template.
                if (BraleRoHandler.instance.translateAndReplace(localisation_asset, loc_cost_key, out string _result, _data))
                {
                    return _result;
                }
            }

            return costEnglish(_data);
        }

        private string costEnglish(string _data)
        {
            return $"Check how many players I have had for {_data} chips!";
        }
        #endregion
    }
}
