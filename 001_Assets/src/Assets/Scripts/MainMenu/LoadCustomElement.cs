/*
 * A clickable row in the saved-lead list: setUp stores the file index, labels and callback,
 * checkAgainstSearch hides the row unless its name starts with the search text, and onClick sends
 * the stored index back.
 */
using GaldeRex;
using UnityEngine;
using TMPro;
using System;

namespace MainMenu
{
    public class LoadCustomElement : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private TMP_Text name_text;
        [SerializeField]
        private TMP_Text extra_text;


        private int file_number;
        private Action<int> callback;


        public void setUp(int _data, string _name, string _extra, Action<int> _callback)
        {
            this.file_number = _data;
            this.name_text.text = _name;
            this.extra_text.text = _extra;
            this.callback = _callback;
        }

        public void checkAgainstSearch(string _input)
        {
            // Both sides are lower-cased, so matching ignores case, and an empty search matches
            // every name.
            this.gameObject.SetActive(name_text.text.ToLower().StartsWith(_input.ToLower()));
        }

        public void onClick()
        {
            this.callback.Invoke(this.file_number);
        }
    }
}
