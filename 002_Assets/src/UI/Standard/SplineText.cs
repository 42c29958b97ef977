/*
 * Bends TextMeshPro glyphs along a spline. Each visible character's horizontal position inside the
 * text bounds is mapped to a fraction of the spline's length, measured on a 100-sample polyline.
 * The glyph quad is then re-centred, rotated to that segment's direction and moved to the matching
 * point. A forward-only cursor (wanted_spline_index) walks the polyline, so later characters
 * continue from where earlier ones stopped. After all quads are changed, UpdateVertexData pushes
 * the vertices to the mesh.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Mono;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRex.UI {
    [RequireComponent(typeof(SplineHandler))]
    public class SplineText : CustomShapeText{
        [SerializeField] private SplineHandler spline;
        
        /// <summary>
        /// Sums the lengths between consecutive points. The seed's last point is points[0], so the
        /// first step adds zero. Example: (0,0),(3,4),(3,5) gives 0+5+1 = 6.
        /// </summary>
        private float getSplineDistance(List<Vector3> _points) {
            return _points.Aggregate((_dist: 0f, _last: _points[0]), (_a, _p) =>
                                         (_a._dist + (_a._last - _p).magnitude, _p))._dist;
        }
        
        protected override void warpText(TMP_TextInfo _text_info, float _scale) {
            int character_count = _text_info.characterCount;
            
            List<Vector3> points = spline.getCubicCurve(100);
            float spline_length = getSplineDistance(points);
            float total_checked_distance = 0;
            // Cursor state shared across characters: total_checked_distance is the length walked
            // so far, and max_t is the walked length at the start of the last segment added.
            int wanted_spline_index = 1;
            float max_t = 0;

            float min = text.bounds.min.x;
            float max = text.bounds.max.x;

            Vector3[] vertices;
            for (int i = 0; i < character_count; i++) {
                if(!_text_info.characterInfo[i].isVisible) continue;

                int v_index = _text_info.characterInfo[i].vertexIndex;
                int mesh_index = _text_info.characterInfo[i].materialReferenceIndex;

                vertices = _text_info.meshInfo[mesh_index].vertices;
                // Vertices 0 and 2 of a glyph quad are opposite corners, so this is the glyph's
                // horizontal centre taken at its baseline.
                Vector3 middle = new Vector2((vertices[v_index].x + vertices[v_index + 2].x) / 2, _text_info.characterInfo[i].baseLine);
                
                // Example: bounds from -5 to 5 and middle.x = 0 give 0.5, so the glyph is placed
                // halfway along the spline.
                float percentage = (middle.x - min) / (max - min);
                float wanted_distance = percentage * spline_length;

                // Advances until the walked length reaches the wanted distance. Because the
                // for-increment runs once more after the last segment is added, that segment is
                // points[index-2] to points[index-1].
                for (; total_checked_distance < wanted_distance && wanted_spline_index < points.Count; wanted_spline_index++) {
                    float dist = (points[wanted_spline_index - 1] - points[wanted_spline_index]).magnitude;
                    max_t = total_checked_distance;
                    total_checked_distance += dist;
                }

                // Only the spline points are scaled by _scale. The glyph geometry itself keeps its
                // size.
                Vector3 p1 = points[wanted_spline_index - 2] * _scale;
                Vector3 p2 = points[wanted_spline_index - 1] * _scale;

                // Fraction inside the current segment. Example: max_t 4, total 6, wanted 5 gives t
                // = 0.5, the segment's midpoint.
                float t = (wanted_distance - max_t) / (total_checked_distance - max_t);
                Vector3 p = p1 + (p2 - p1) * t;

                // Moves the quad so its centre-baseline sits at the origin, so the rotation below
                // pivots around the glyph rather than the text origin.
                vertices[v_index] -= middle;
                vertices[v_index + 1] -= middle;
                vertices[v_index + 2] -= middle;
                vertices[v_index + 3] -= middle;

                Vector3 start_dir = new Vector3(1, 0, 0);
                // Equals the counter-clockwise angle from +x to the segment direction. Example: a
                // direction of (0,1) gives 90 degrees.
                float angle = -Vector2.SignedAngle((Vector2)(p2 - p1).normalized, (Vector2)start_dir);

                Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(p.x, p.y, 0), Quaternion.Euler(0, 0, angle), Vector3.one);

                vertices[v_index] = matrix.MultiplyPoint3x4(vertices[v_index]);
                vertices[v_index + 1] = matrix.MultiplyPoint3x4(vertices[v_index + 1]);
                vertices[v_index + 2] = matrix.MultiplyPoint3x4(vertices[v_index + 2]);
                vertices[v_index + 3] = matrix.MultiplyPoint3x4(vertices[v_index + 3]);

                // The baseline height is added after the rotation and translation, so this offset
                // is not rotated with the glyph.
                vertices[v_index] += new Vector3(0, middle.y);
                vertices[v_index + 1] += new Vector3(0, middle.y);
                vertices[v_index + 2] += new Vector3(0, middle.y);
                vertices[v_index + 3] += new Vector3(0, middle.y);
            }

            text.UpdateVertexData();
        }

        /// <summary>
        /// Fills the spline reference with the SplineHandler that RequireComponent guarantees on
        /// the same object.
        /// </summary>
        protected override void Reset() {
            base.Reset();
            spline = GetComponent<SplineHandler>();
        }
    }
}
