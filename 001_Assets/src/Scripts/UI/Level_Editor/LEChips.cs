/*
 * Reads the starting chip count typed for a casino case and writes it back to the case. onSetUp
 * fills the field from the case being built when a save is loaded. onInput cleans the typed value
 * and hands a setter to the manager through setSpecial, which passes the setter the manager and
 * the case.
 */
using System;
using TMPro;
using UnityEngine;

namespace LevelEditor
{
    public class LEChips : MonoBehaviour
    {
        #region Static

        /// <summary>
        /// Lowest chip count accepted from the field.
        /// </summary>
        private const int min_chips = 10;

        #endregion

        #region References

        [SerializeField, Header("References")] private LevelEditorManager manager;
        [SerializeField] private TMP_InputField input_field;

        #endregion

        #region Set Up

        /// <summary>
        /// With no save to load, the field keeps whatever text it already has.
        /// </summary>
        public void onSetUp(LevelEditorManager _manager, bool _save)
        {
            if (!_save) return;
            if (!(_manager.creating_case is CasinoCase casino_case))
            {
                Debug.LogError("Cannot load chips when not creating casino case!"); 
                return;
            }
            input_field.SetTextWithoutNotify(casino_case.chips.ToString());
        }

        #endregion

        #region Input

        /// <summary>
        /// Negative input is made positive and then raised to the minimum, so "-7" becomes 7 and
        /// then 10. Text that won't parse, such as "abc", falls back to 50. Each correction is
        /// written back without notify, so it doesn't fire onInput again.
        /// </summary>
        public void onInput(string _text)
        {
            int chips = 50;
            try
            {
                chips = int.Parse(_text);
                if (chips < 0)
                {
                    chips = -chips;
                    input_field.SetTextWithoutNotify(chips.ToString());
                }
                if(chips < min_chips)
                {
                    chips = min_chips;
                    input_field.SetTextWithoutNotify(chips.ToString());
                }
            }
            catch (Exception _e)
            {
                Debug.LogError("Input failed to parse! Setting chips to default (50)\nError: " + _e)
;                chips = 50;
                input_field.SetTextWithoutNotify(chips.ToString());
            }

            // The value is captured in the closure and the case type is checked again when the
            // setter runs, so a non-casino case is only logged and left alone.
            manager.setSpecial((_m, _c) =>
            {
                if (!(_c is CasinoCase casino_case))
                {
                    Debug.LogError("Trying to set chips while not creating a casino case!");
                    return;
                }
                casino_case.setChipsFromLevelEditor(_m, chips);
            });
        }

        #endregion
    }
}
