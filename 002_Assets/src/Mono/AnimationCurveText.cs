/*
 * Builds one curve-driven text animation from the inspector settings and hands it to the
 * TextAnimation base as a one-item list. The manager field is only assigned in Start. loop_time is
 * 2 when the curve's post-wrap mode is PingPong or Loop, and 1 otherwise.
 */
using System.Collections.Generic;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GaldeRex.TextAnimation {
    [AddComponentMenu("GaldeRex/TextAnimations/AnimationCurveText")]
    public class AnimationCurveText : TextAnimation {
        [SerializeField] private AnimationCurve curve;
        [SerializeField] private float speed = 0.1f;
        [SerializeField] private float scale = 3f;

        private int loop_time => curve.postWrapMode.equalToAny(WrapMode.PingPong, WrapMode.Loop) ? 2 : 1;

        private CurveTextAnimationManager manager;
        protected override List<TextAnimationManager> animation_manager => ((TextAnimationManager) manager).makeListFromItem();

        public void Start() {
            // The arguments come straight from the serialized fields, with loop_time computed from
            // the curve at the moment Start runs.
            manager = new CurveTextAnimationManager(text_base, curve, speed, scale, loop_time, 0, -1);
        }
    }
}
