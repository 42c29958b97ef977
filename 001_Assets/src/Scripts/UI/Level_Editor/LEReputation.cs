/*
 * Edits reputation for docks and office (ClockCase) cases with a slider. onSetUp puts the slider
 * at 5 for a new case or at the saved reputation. onInput rounds the value, shows it, and sends a
 * setter through the manager that chooses the case type when it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LevelEditor
{
    public class LEReputation : MonoBehaviour
    {
        #region References

        [SerializeField, Header("References")] private LevelEditorManager manager;
        [SerializeField] private Slider slider;
        [SerializeField] private TMP_Text slider_text;

        #endregion

        #region Set Up

        public void onSetUp(LevelEditorManager _manager, bool _save)
        {
            // A new case always starts at 5, whatever the case type.
            if(!_save)
            {
                slider.value = 5;
                return;
            }

            if (_manager.creating_case is DocksCase docks_case)
            {
                slider.value = docks_case.reputation;
                return;
            }
            if(_manager.creating_case is ClockCase office_case)
            {
                slider.value = office_case.reputation;
                return;
            }

            Debug.LogError("Trying to load reputation while not creating a docks or office case!");
        }

        #endregion

        #region Input

        public void onInput(float _value)
        {
            // The slider's float is rounded to a whole number, so 3.6 becomes 4 for both the label
            // and the case.
            int rep = Mathf.RoundToInt(_value);
            slider_text.text = rep.ToString();
            // Docks is tried before ClockCase; any other case type is only logged.
            manager.setSpecial((_m, _c) =>
            {
                if (_c is DocksCase docks_case)
                {
                    docks_case.setReputationFromLevelEditor(_m, rep);
                    return;
                }
                if (_c is ClockCase office_case)
                {
                    office_case.setReputationFromLevelEditor(_m, rep);
                    return;
                }
                Debug.LogError("Trying to set reputation while not creating a docks or office case!");
            });
        }

        #endregion
    }
}
