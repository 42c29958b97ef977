/*
 * Sets the constant start colour, the alpha and the emission rate of a particle system. Each
 * setter copies a module's gradient or curve struct, changes it and assigns it back.
 */
using UnityEngine;

namespace GaldeRex.Extensions.Unity {
    public static class ParticleSystemExtensions {

        public static void setConstantStartColourAlpha(this ParticleSystem _system, float _alpha) {
            _system.setConstantStartColour(_system.main.startColor.color.setAlpha(_alpha));
        }
        public static void setConstantStartColour(this ParticleSystem _system, Color _colour) {
            // The module structs write through to the particle system, but MinMaxGradient and
            // MinMaxCurve are plain copies, so without the reassignment the change is lost.
            ParticleSystem.MainModule main = _system.main;
            ParticleSystem.MinMaxGradient m = main.startColor;
            m.color = _colour;
            main.startColor = m;
        }
        public static void setConstantRateOverTimeEmission(this ParticleSystem _system, float _rate) {
            var emission = _system.emission;
            var rate = emission.rateOverTime;
            rate.constant = _rate;
            emission.rateOverTime = rate;
        }
        public static void setConstantsRateOverTimeEmission(this ParticleSystem _system, float _min, float _max) {
            var emission = _system.emission;
            var rate = emission.rateOverTime;
            rate.constantMin = _min;
            rate.constantMax = _max;
            emission.rateOverTime = rate;
        }
    }
}
