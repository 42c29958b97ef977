/*
 * Makes a text range pulse in size. onUpdate advances a timer and derives one shared scale;
 * VertexOffset pushes every vertex away from its glyph's centre by that scale. The timer starts at
 * minus one duration, so the first cycle grows from no extra size, and after that it loops between
 * min and max.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Vector;
using GaldeRex.Generic;
using GaldeRex.TextAnimation;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Hover
{
    public class BobTextAnimationManager : TextAnimationManager
    {
        private float animation_time;
        private float duration;
        private MinMaxFloat target_scale;
        private float scale;

        private Dictionary<int, Vector2> center_pos = new Dictionary<int, Vector2>();
        private Dictionary<(int, int), (Vector2, Vector2)> verts_pos = new Dictionary<(int, int), (Vector2, Vector2)>();
        public BobTextAnimationManager(TMP_Text _text, MinMaxFloat _target_scale, float _duration, int _start_index = 0, int _end_index = -1) : base(_text, _start_index, _end_index)
        {
            // The negative start runs the intro phase once: C# % keeps the sign, so the time stays
            // negative until it passes 0, and later wraps land between 0 and 2*duration.
            animation_time = -_duration;
            duration = _duration;
            target_scale = _target_scale;
            scale = 0;
        }
        public override void onUpdate()
        {
            animation_time += Time.deltaTime;
            animation_time %= 2 * duration;
            // Phases: below 0, scale rises from 0 to max; from 0 to duration, it falls from max to
            // min; from duration to 2*duration, it rises from min back to max, each eased. E.g.
            // with duration 1, time 1.5 sits at the eased fraction of 0.5 between min and max.
            if (animation_time < 0)
            {
                scale = target_scale.max * ((duration + animation_time) / duration).easeInOutFunc();
            } else if(animation_time < duration)
            {
                scale = target_scale.max + (target_scale.min - target_scale.max) * (animation_time / duration).easeInOutFunc();
            } else
            {
                scale = target_scale.min + (target_scale.max - target_scale.min) * ((animation_time - duration) / duration).easeInOutFunc();
            }
        }
        /// <summary>
        /// result = origin + (origin - centre) * scale, so scale 0 leaves a vertex in place, and
        /// scale 0.2 moves a vertex 10 units from the centre to 12. The centre is the midpoint of
        /// the glyph quad's vertices 0 and 2. Both values are cached per character and vertex on
        /// first use and never cleared, so later layout changes keep the first values.
        /// </summary>
        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index)
        {
            if (!verts_pos.ContainsKey((_char_id, _vertex_index)))
            {
                Vector2 _difference;
                if (!center_pos.ContainsKey(_char_id))
                {
                    int _char_vert_start_index = text.textInfo.characterInfo[_char_id].vertexIndex;
                    Vector3[] _vertices = _mesh.vertices;
                    center_pos[_char_id] = (_vertices[_char_vert_start_index] + _vertices[_char_vert_start_index + 2]) / 2;
                }
                _difference = _vert_origin.addVector2(-center_pos[_char_id]);
                verts_pos[(_char_id, _vertex_index)] = (_vert_origin, _difference);
            }
            return verts_pos[(_char_id, _vertex_index)].Item1 + verts_pos[(_char_id, _vertex_index)].Item2 * scale;
        }
    }
}
