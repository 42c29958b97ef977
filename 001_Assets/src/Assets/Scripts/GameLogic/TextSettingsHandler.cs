/*
 * Keeps one persistent instance that shifts the font size of registered adjustable texts by an
 * offset derived from the size setting. Texts register and unregister through addText and
 * removeText. A new setting recomputes the shared offset and reapplies it to every registered
 * text, and texts added later get the current offset as they arrive. The first setting is read
 * from SettingsHandler at the end of the first frame after Awake.
 */
using System.Collections;
using System.Collections.Generic;

using GaldeRex.Generic;

using TMPro;

using UnityEngine;

public class TextSettingsHandler : MonoBehaviour {
    public static int default_size_setting = 30;
    public static float font_increase_per_setting = 0.2f;

    private HashSet<AdjustableText> scene_texts = new HashSet<AdjustableText>();
    /// <summary>
    /// Stays false while the offset equals its starting 0, so texts added before any real change
    /// keep their authored size.
    /// </summary>
    private bool font_diff_ever_changed = false;

    public static TextSettingsHandler instance { get; private set; }

    private void Awake() {
        // A duplicate destroys itself, so the first instance is the one that survives scene loads.
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        instance = this;

        StartCoroutine(startNextFrame());
    }

    public float current_font_size_diff { get; private set; }

    /* CO-ROUTINES */
    private IEnumerator startNextFrame() {
        yield return new WaitForEndOfFrame();
        onStartup();
    }

    private void onStartup() {
        setFontSize(SettingsHandler.font_size);
    }

    /* PUBLIC INTERFACE */
    public void addText(AdjustableText _text) {
        scene_texts.Add(_text);
        if (font_diff_ever_changed) {
            setTextFontSize(_text.getText(), _text.DefaultFontSize, current_font_size_diff);
        }
    }

    public void removeText(AdjustableText _text) {
        scene_texts.Remove(_text);
    }

    public void setFontSize(int _size_setting) {
        int setting_diff = _size_setting - default_size_setting;
        // Example: a setting of 35 gives 5 * 0.2 = 1 point larger, and 25 gives -1.
        float size_diff = font_increase_per_setting * setting_diff;

        // An unchanged offset skips the refresh of all texts.
        if (current_font_size_diff == size_diff) {
            return;
        }

        current_font_size_diff = size_diff;
        font_diff_ever_changed = true;
        updateAllTexts();
    }

    private void updateAllTexts() {
        foreach (AdjustableText text in scene_texts) {
            // Destroyed texts that never unregistered compare equal to null under Unity and are
            // skipped.
            if (text != null) {
                setTextFontSize(text.getText(), text.DefaultFontSize, current_font_size_diff);
            }
        }
    }

    private void setTextFontSize(TMP_Text _text, MinMaxFloat _default_size, float _diff) {
        if (_text.enableAutoSizing) {
            // The range is shifted by (0, diff), which moves the offset onto the upper bound.
            MinMaxFloat new_size = _default_size + new MinMaxFloat(0, _diff);

            _text.fontSizeMin = new_size.min;
            _text.fontSizeMax = new_size.max;
        }
        else {
            // Without auto sizing, the default range's min serves as the base size.
            _text.fontSize = _default_size.min + _diff;
        }
    }
}
