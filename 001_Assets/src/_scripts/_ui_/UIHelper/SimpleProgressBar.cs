/*
 * Animates the bar's maximum anchor to the target with ease-in-out over fill_duration seconds, 0.5
 * by default.
 */
using System.Collections;
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex.UI;

public class SimpleProgressBar : ProgressBarText
{
    [Header("Animation Settings")]
        [SerializeField] float fill_duration = 0.5f;


    // -- FUNCTIONS --
    protected override IEnumerator setProgressAnimation (RectTransform _bar, Vector2 _anchor_max)
    {
        yield return CoroutineLibrary.anchoredMaxScale(_bar, _anchor_max, fill_duration, CoroutineExtensions.easeInOutFunc);
    }
}
