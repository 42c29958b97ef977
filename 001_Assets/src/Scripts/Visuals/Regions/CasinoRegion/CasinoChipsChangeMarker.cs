/*
 * Shows a floating label for a change in chips. setUpAndAnimate writes a signed amount followed by
 * a chip sprite in the gain or lose colour, then starts moveAndDestroy with a fresh random
 * generator. That coroutine moves the label up and to the left by steering a moving target. It
 * fades the label out over the last 0.4 seconds and destroys the object after 1.05 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using GaldeRex;
using static GaldeRex.Extensions.Random.RandomExtensions;
using static Audio.AudioHandler;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Coroutines.CoroutineExtensions;

namespace Visual
{
    public class CasinoChipsChangeMarker : MonoBehaviour
    {
        // references
        [Header("References")]
        [SerializeField] private CanvasGroup group;
        [SerializeField] private TMP_Text text;
        // settings
        [Header("Settings")]
        [SerializeField] private Color gain_colour;
        [SerializeField] private Color lose_colour;
        public void setUpAndAnimate(int _change)
        {
            // Zero counts as a gain, so a change of 0 reads "+0" in the gain colour; negative
            // values already carry their minus sign.
            text.text = (_change >= 0 ? "+" : "") + _change.ToString() + TextHelper.addColourToSpriteLinks(TextHelper.chips_sprite_link_white, _change >= 0 ? gain_colour : lose_colour);
            text.color = _change >= 0 ? gain_colour : lose_colour;
            start(moveAndDestroy(freshRandom()), this);
        }
        // ------------------
        public Color getColour() { return text.color; }
        // ------------------
        private IEnumerator moveAndDestroy(System.Random _rng)
        {
            // Next(0, 100) returns 0 to 99, so the target starts 100 to 199 units above the
            // current local position. The drift below then moves it 75 to 174 units left over the
            // duration.
            Vector2 start_target_pos = (Vector2)(transform.localPosition + new Vector3(0, 100 + _rng.Next(0, 100)));
            Vector2 target_pos = start_target_pos;
            Vector2 diff = new Vector2(-_rng.Next(75, 175), 0);
            float duration = 1.05f;
            start(moveTransformToMovingTarget(transform, () => target_pos, duration, easeOutFunc), this);
            // The fade begins at 0.65 s and lasts 0.4 s, so it ends when the movement ends.
            start(wait(duration - 0.4f, () => start(fade(group, 0, 0.4f), this)), this);
            float e = 0;
            while (e < duration)
            {
                e += Time.deltaTime;
                target_pos = start_target_pos + (e / duration) * diff;
                yield return null;
            }
            StopAllCoroutines();
            Destroy(gameObject);
        }
    }
}
