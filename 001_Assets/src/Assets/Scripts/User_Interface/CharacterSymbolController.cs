/*
 * Shows or hides four status symbols on a character, and shrinks all four to 82% of their authored
 * size when all are shown at once.
 */
using UnityEngine;

public class CharacterSymbolController : MonoBehaviour {
    [SerializeField] private RectTransform arrested_symbol;
    [SerializeField] private RectTransform tainted_symbol;
    [SerializeField] private RectTransform dead_symbol;
    [SerializeField] private RectTransform obscured_symbol;

    private bool sizes_captured;
    private Vector2 arrested_size, tainted_size, dead_size, obscured_size;

    /* PUBLIC INTERFACE */
    public void updateSymbols(bool _arrested, bool _tainted, bool _dead, bool _obscured) {
        // Sizes are captured on the first call, before any scaling. Later calls then scale from
        // the authored size instead of compounding.
        if (!sizes_captured) {
            arrested_size = arrested_symbol.sizeDelta;
            tainted_size = tainted_symbol.sizeDelta;
            dead_size = dead_symbol.sizeDelta;
            obscured_size = obscured_symbol.sizeDelta;
            sizes_captured = true;
        }

        arrested_symbol.gameObject.SetActive(_arrested);
        tainted_symbol.gameObject.SetActive(_tainted);
        dead_symbol.gameObject.SetActive(_dead);
        obscured_symbol.gameObject.SetActive(_obscured);

        // Example: a 40x40 symbol becomes 32.8x32.8 only when every flag is true, and returns to
        // 40x40 otherwise.
        float scale = (_arrested && _tainted && _dead && _obscured) ? 0.82f : 1f;
        arrested_symbol.sizeDelta = arrested_size * scale;
        tainted_symbol.sizeDelta = tainted_size * scale;
        dead_symbol.sizeDelta = dead_size * scale;
        obscured_symbol.sizeDelta = obscured_size * scale;
    }
}
