/*
 * Keeps a single post-processing controller alive across scene loads, and at the end of its first
 * frame applies the saved film grain and chromatic aberration settings to a Volume profile. Each
 * setter switches its effect off for values of zero or below, and otherwise scales the value by a
 * static multiplier.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class GlobalVolumeHandler : MonoBehaviour {
    [Header("References")]
    [SerializeField] private Volume global_volume;

    static float film_grain_multi = 1.0f;
    /// <summary>
    /// A setting of 1.0 gives chromatic aberration intensity 0.08, while film grain passes through
    /// unchanged.
    /// </summary>
    static float chromatic_aberation_multi = 0.08f;

    public static GlobalVolumeHandler instance { get; private set; }

    void Awake () {
        // A later copy destroys itself, so only the first instance survives.
        if (instance != null && instance != this) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
            instance = this;

            StartCoroutine(startNextFrame ());
        }
    }

    System.Collections.IEnumerator startNextFrame () {
        // Defers applying settings until after this frame's Awake and Start calls.
        yield return new WaitForEndOfFrame();
        onStartup ();
    }

    void onStartup () {
        setFilmGrain(SettingsHandler.film_grain);
        setChromaticAberation(SettingsHandler.chromatic_aberation);
    }

    public void setFilmGrain (float _film_grain) {
        // If the profile lacks this effect, nothing changes; when deactivated, the previous
        // intensity is left as it was.
        if (global_volume.profile.TryGet(out FilmGrain film_grain)) {
            film_grain.active = _film_grain > 0.0f;

            if (film_grain.active) {
                film_grain.intensity.value = _film_grain * film_grain_multi;
            }
        }
    }

    public void setChromaticAberation (float _chromatic_aberation) {
        if (global_volume.profile.TryGet(out ChromaticAberration chromatic_aberation)) {
            chromatic_aberation.active = _chromatic_aberation > 0.0f;

            if (chromatic_aberation.active) {
                chromatic_aberation.intensity.value = _chromatic_aberation * chromatic_aberation_multi;
            }
        }
    }

    void Reset () {
        // The editor calls Reset when the component is added or reset, filling the reference from
        // the same GameObject.
        global_volume = GetComponent<Volume> ();
    }
}
