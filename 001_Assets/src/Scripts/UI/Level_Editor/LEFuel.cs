/*
 * Reads the boat fuel typed for a docks case, enforces a minimum that depends on board size, and
 * writes it to the case. onSetUp must run before input for the minimum to match the board, and it
 * loads the saved value when there is one. onInput cleans the number and sends a setter through
 * the manager's setSpecial.
 */
using System;
using TMPro;
using UnityEngine;

namespace LevelEditor
{
    public class LEFuel : MonoBehaviour
    {
        #region References

        [SerializeField, Header("References")] private LevelEditorManager manager;
        [SerializeField] private TMP_InputField input_field;

        #endregion

        #region Parameters

        /// <summary>
        /// Stays 3 until onSetUp computes it from a docks board.
        /// </summary>
        private int min_fuel = 3;

        #endregion

        #region Set Up

        public void onSetUp(LevelEditorManager _manager, bool _save)
        {            
            if (!(_manager.creating_case is DocksCase docks_case))
            {
                Debug.LogError("Cannot load fuel when not creating docks case!"); 
                return;
            }

            // The minimum is half the sum of the board sides, rounded up: a 5x4 board gives 9 / 2
            // = 4.5, which becomes 5.
            min_fuel = Mathf.CeilToInt((docks_case.board_size.x + docks_case.board_size.y) / 2f);

            // The minimum is worked out even when there is no save to load.
            if (!_save) return;
            input_field.SetTextWithoutNotify(docks_case.boat.fuel.ToString());
        }

        #endregion

        #region Input

        /// <summary>
        /// "-2" becomes 2 and then the minimum, 5 on a 5x4 board. Unparsable text becomes 10.
        /// Corrections are written back without notify to avoid a second onInput.
        /// </summary>
        public void onInput(string _text)
        {
            int fuel = 10;
            try
            {
                fuel = int.Parse(_text);
                if (fuel < 0)
                {
                    fuel = -fuel;
                    input_field.SetTextWithoutNotify(fuel.ToString());
                }
                if (fuel < min_fuel)
                {
                    fuel = min_fuel;
                    input_field.SetTextWithoutNotify(fuel.ToString());
                }
            }
            catch (Exception _e)
            {
                Debug.LogError("Input failed to parse! Setting fuel to default (10)\nError: " + _e)
;                fuel = 10;
                input_field.SetTextWithoutNotify(fuel.ToString());
            }

            // The setter checks that the case is a docks case when it runs and only logs if it is
            // not.
            manager.setSpecial((_m, _c) =>
            {
                if (!(_c is DocksCase docks_case))
                {
                    Debug.LogError("Trying to set fuel while not creating a docks case!");
                    return;
                }
                docks_case.setFuelFromLevelEditor(_m, fuel);
            });
        }

        #endregion
    }
}
