/*
 * Runs a bump along a text range. A point moves through the characters at char_count/_duration per
 * second and lifts each nearby character by a weight that falls linearly to 0 over breadth
 * characters. During the opening pass every character also grows toward init_scale. onUpdate
 * builds the per-character weights and VertexOffset applies them to each vertex.
 */
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Vector;
using GaldeRex.TextAnimation;
using TMPro;
using UnityEngine;

namespace Hover
{
    public class HoveringTextAnimationManager : TextAnimationManager
    {
        public float power;

        private float animation_time;
        private float speed;
        private int char_count;
        private float base_scale_up;
        private float init_scale_up;

        private Dictionary<int, Vector2> center_pos = new Dictionary<int, Vector2>();
        private Dictionary<(int, int), (Vector2, Vector2)> verts_pos = new Dictionary<(int, int), (Vector2, Vector2)>();
        private Dictionary<int, float> wave = new Dictionary<int, float>();

        private int breadth = 2;
        private bool animation_start = true;
        public HoveringTextAnimationManager(TMP_Text _text, float _init_scale, float _power, float _duration, int _start_index = 0, int _end_index = -1) : base(_text, _start_index, _end_index)
        {
            power = _power;
            init_scale_up = _init_scale;
            char_count = end_index - start_index;
            speed = char_count / _duration;
            // For an odd count, breadth is half the count rounded down; for an even count it is
            // one less than half, so 7 and 8 both give 3.
            breadth = char_count % 2 == 1 ? char_count / 2 : (char_count / 2) - 1;
            // The peak starts breadth characters before the first one so it slides in.
            animation_time -= breadth;
            animation_start = true;
        }
        public override void onUpdate()
        {
            wave.Clear();
            animation_time += Time.deltaTime * speed;
            animation_time %= char_count;
            if (animation_start)
            {
                // During the intro, base_scale_up ramps from 0 to 1 as time goes from -breadth to
                // breadth, e.g. 0.5 at time 0. The vertex cache is cleared each frame so cached
                // bases pick up the new value, and every character gets weight 0 so all of them
                // are scaled.
                base_scale_up = 1 - Mathf.Min((breadth - animation_time) / (2 * breadth), 1);
                verts_pos.Clear();
                for (int i = start_index; i < end_index; i++)
                {
                    wave[i] = 0;
                }
            }
            // The window runs from floor(t)-breadth (0 during the intro) to ceil(t)+breadth, and
            // indices past either end wrap around the range. Weights use the unwrapped index:
            // count 7, breadth 3 and t 1.5 give character 1 a weight of (3-0.5)/3 ≈ 0.83.
            int start = animation_start ? 0 : Mathf.FloorToInt(animation_time) - breadth;
            int end = Mathf.CeilToInt(animation_time) + breadth;
            for(int i = start; i <= end; ++i)
            {
                int _effective = (i < 0 ? i + char_count : i) % char_count;
                wave[start_index + _effective] = Mathf.Max((breadth - Mathf.Abs(animation_time - i)) / breadth, 0);
            }
            // The intro ends once the point passes breadth or the window reaches the end of the
            // range; from then on, weights are only written inside the window.
            if(animation_start && (animation_time > breadth || end >= char_count))
            {
                animation_start = false;
            }
        }
        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index)
        {
            // A character with no weight this frame is drawn at its original vertices.
            if(!wave.ContainsKey(_char_id))
            {
                return _vert_origin;
            }
            if(!verts_pos.ContainsKey((_char_id, _vertex_index)))
            {
                Vector2 _difference;
                if(!center_pos.ContainsKey(_char_id))
                {
                    int _char_vert_start_index = text.textInfo.characterInfo[_char_id].vertexIndex;
                    Vector3[] _vertices = _mesh.vertices;
                    center_pos[_char_id] = (_vertices[_char_vert_start_index] + _vertices[_char_vert_start_index + 2]) / 2;
                }
                _difference = _vert_origin.addVector2(-center_pos[_char_id]);
                // The cached base is the origin pushed out by base_scale_up*init_scale_up, and the
                // cached lift is offset*power. E.g. offset 10, scales 1 and 0.2, power 0.5 and
                // weight 0.83 put the vertex about 16.2 from the centre. power is read only when a
                // vertex is cached.
                verts_pos[(_char_id, _vertex_index)] = (_vert_origin.addVector2(_difference * base_scale_up * init_scale_up), _difference * power);
            }
            return verts_pos[(_char_id, _vertex_index)].Item1 + verts_pos[(_char_id, _vertex_index)].Item2 * wave[_char_id];
        }
    }
}
