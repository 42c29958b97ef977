using TMPro;
using UnityEngine;

namespace GaldeRex.UI {

    /// <summary>
    /// Bends its text along an arc of a circle, its middle on top: the bigger the curve scale, the rounder the arc
    /// (the scale is the arc's angle in degrees, up to a full circle).
    /// </summary>
    [AddComponentMenu("GaldeRex/UI/CurveText")]
    public class CurveText : CustomShapeText {

        protected override void warpText(TMP_TextInfo _text_info, float _scale) {
            int character_count = _text_info.characterCount;

            float min = text.bounds.min.x;
            float max = text.bounds.max.x;
            float width = max - min;
            if (width <= 0f) return;

            float arc = Mathf.Clamp(_scale, 0.01f, 359f) * Mathf.Deg2Rad;
            float radius = width / arc;
            float centre = (min + max) / 2f;

            Vector3[] vertices;
            for (int i = 0; i < character_count; i++) {
                if (!_text_info.characterInfo[i].isVisible) continue;

                int v_index = _text_info.characterInfo[i].vertexIndex;
                int mesh_index = _text_info.characterInfo[i].materialReferenceIndex;

                vertices = _text_info.meshInfo[mesh_index].vertices;
                Vector3 middle = new Vector2((vertices[v_index].x + vertices[v_index + 2].x) / 2, _text_info.characterInfo[i].baseLine);

                // the character's angle on the circle, and its place there
                float angle = (middle.x - centre) / radius;
                Vector3 p = new Vector3(centre + radius * Mathf.Sin(angle), middle.y + radius * (Mathf.Cos(angle) - 1f), 0f);

                Matrix4x4 matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, -angle * Mathf.Rad2Deg), Vector3.one);

                for (int v = v_index; v < v_index + 4; v++) {
                    vertices[v] = matrix.MultiplyPoint3x4(vertices[v] - middle);
                }
            }

            text.UpdateVertexData();
        }
    }
}
