/*
 * Fades a lever light in or out each time its on state flips, stepping the image alpha along an
 * animation curve over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GaldeRex.Extensions.Unity;
using GaldeRex.Coroutines;

public class LeverBlinkingLight : MonoBehaviour
{
    #region Variables
    private bool light_on;
    private CoroutineRunner flicker_runner;

    [SerializeField] private Image blinking_light = null;
    [SerializeField] AnimationCurve curve = null;
    #endregion

    #region Misc Methods
    private void Start()
    {
        flicker_runner = new(this);
    }

    public void toggleLightState()
    {
        light_on = !light_on;
        flicker_runner.run(doLightFlicker(light_on));
    }

    public void setLightState(bool _light_state)
    {
        // Equal states are skipped so a repeated call does not replay the fade.
        if (light_on == _light_state) { return; }

        toggleLightState();
    }

    #endregion

    #region Coroutines
    private IEnumerator doLightFlicker(bool flicker_off)
    {
        float e_time = 0;
        float duration = 1;
        while (e_time < duration) 
        {
            e_time += Time.deltaTime;
            // When the light is on, the curve is read forward from 0 to 1; when it is off, it is
            // read backward from 1 to 0.
            float target = flicker_off ? e_time : duration - e_time;
            blinking_light.color = blinking_light.color.setAlpha(curve.Evaluate(target));
            yield return null;
        }
        // The last frame can push e_time past 1, so the end alpha is pinned here.
        blinking_light.color = blinking_light.color.setAlpha(curve.Evaluate(flicker_off ? duration : 0));
    }
    #endregion
}
