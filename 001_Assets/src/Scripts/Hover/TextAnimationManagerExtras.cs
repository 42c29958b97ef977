/*
 * Eases text vertices away from where another animator put them. The first time each character and
 * vertex pair is seen, it asks the wrapped animator once and caches that offset together with its
 * gap to _vert_origin. Every call then returns offset + gap * e. The value is the animator's
 * result while e is 0 and _vert_origin when e is 1. onUpdate advances e by frame time through
 * easeInOutFunc until duration has passed.
 */
using GaldeRex.TextAnimation;
using TMPro;
using UnityEngine;
using static GaldeRex.Extensions.Unity.UnityExtensions;
using CharID_And_VertexOfset = System.ValueTuple<int, int>;
using VertexOriginOffset = System.ValueTuple<UnityEngine.Vector3, UnityEngine.Vector3>;
using GaldeRex;
using System;
using static GaldeRex.Maybe.MaybeExtensions;
using GaldeRex.Coroutines;

namespace Hover {
    public class ResetTextAnimationManager : TextAnimationManager {
        private float time = 0;
        private float e;
        private float duration;

        private TextAnimationManager text_animator;
        /// <summary>
        /// Keyed by (character index, vertex index). Because of this cache, the wrapped animator is
        /// queried only once per vertex, and its later changes are ignored.
        /// </summary>
        private System.Collections.Generic.Dictionary<CharID_And_VertexOfset, VertexOriginOffset> starting_pos
            = new System.Collections.Generic.Dictionary<CharID_And_VertexOfset, (Vector3, Vector3)>();

        public ResetTextAnimationManager(TextAnimationManager _animator, float _duration)
                : base(_animator.text, _animator.start_index, _animator.end_index) {

            this.text_animator = _animator;

            this.duration = _duration;
        }

        public override void onUpdate() {
            // After duration has passed, e stays at its last value.
            if (time > duration) {
                return;
            }

            this.time += Time.deltaTime;
            // For example, with duration 0.15 and time 0.075, e = easeInOutFunc(0.5). Before the
            // first onUpdate, e is 0, so the cached starting offset is returned.
            this.e = CoroutineExtensions.easeInOutFunc(this.time / duration);
        }

        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index) {
            CharID_And_VertexOfset info = new CharID_And_VertexOfset(_char_id, _vertex_index);
            if (!starting_pos.ContainsKey(info)) {
                Vector3 current_offset = text_animator.VertexOffset(_vert_origin, _mesh, _char_id, _vertex_index);

                starting_pos[info] = (current_offset, _vert_origin - current_offset);
            }

            (Vector3 offset, Vector3 divergence) = starting_pos[info];
            return offset + (divergence * e);
        }
    }
}
