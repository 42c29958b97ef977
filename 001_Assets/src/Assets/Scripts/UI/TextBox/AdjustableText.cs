/*
 * Registers itself with the TextSettingsHandler while enabled, and exposes its text and its
 * default font size range.
 */
using GaldeRex;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using TMPro;
using UnityEngine;

public class AdjustableText : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TMP_Text text;

    private Maybe<MinMaxFloat> m_font_size = new Maybe<MinMaxFloat>();
    public MinMaxFloat DefaultFontSize {
        get
        {
            // The range is captured on the first read and cached, so it does not follow later size
            // changes. With auto-sizing it holds the min and max; otherwise it holds the fixed
            // size twice.
            calculateDefaultFontSize();
            return m_font_size.value;
        }
    }

    public TMP_Text getText()
    {
        return text;
    }

    private void OnEnable() => TextSettingsHandler.instance.addText(this);
    private void OnDisable() => TextSettingsHandler.instance.removeText(this);

    private void calculateDefaultFontSize()
    {
        if (m_font_size.is_some)
            return;

        m_font_size = (text.enableAutoSizing ? new MinMaxFloat(text.fontSizeMin, text.fontSizeMax) : new MinMaxFloat(text.fontSize, text.fontSize)).maybe();
    }

    //On Reset
    private void Reset()
    {
        text = GetComponent<TMP_Text>();
    }
}
