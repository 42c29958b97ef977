/*
 * Shows one quirk option as an icon and formatted text. setUpChoice stores the quirk and a
 * callback and can open the menu, and onClick later hands that stored quirk back to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Maybe;
using GaldeRex.Coroutines;
using System;

namespace RegionEvents
{
    public class QuirkChoiceManager : MenuBase
    {
        [Header("Choice References")]
        [SerializeField] private Image quirk_icon;
        [SerializeField] private TMP_Text quirk_text;

        private CaseQuirks quirk;
        private Action<CaseQuirks> on_click; 
        public void setUpChoice(Sprite _icon, string _text, CaseQuirks _quirk, Action<CaseQuirks> _on_click, bool _open = true)
        {
            quirk_icon.sprite = _icon;
            quirk_text.text = _text;

            quirk = _quirk;
            on_click = _on_click;

            if(_open)
                openMenu();
        }

        public void onClick()
        {
            // setUpChoice must have run first, because invoking the on_click delegate while it is
            // still null throws.
            on_click(quirk);
        }
    }

}
