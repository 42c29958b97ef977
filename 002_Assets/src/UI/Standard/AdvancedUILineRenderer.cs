using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRex.UI {

    /// <summary>
    /// A UI line through a list of points, each of which can be shown or hidden, so that a line can be
    /// drawn or wiped point by point. A segment is drawn when both of its ends are visible.
    /// </summary>
    [RequireComponent(typeof(CanvasRenderer)), AddComponentMenu("GaldeRex/UI/Advanced UI Line Renderer")]
    public class AdvancedUILineRenderer : MaskableGraphic {

        [SerializeField, Header("Line")] protected List<Vector2> points = new List<Vector2>();
        [SerializeField] protected float line_width = 5f;

        protected List<bool> visible_points = new List<bool>();

#region Points
        /// <summary> Sets the line's points, all visible. </summary>
        public virtual void setPoints(List<Vector2> _points) {
            points = new List<Vector2>(_points);
            visible_points = Enumerable.Repeat(true, points.Count).ToList();
            refreshVertices();
        }

        /// <summary> Hides every point, so that nothing of the line is drawn. </summary>
        public virtual void makeLineInvisible() {
            setAllVisible(false);
        }

        public virtual void addVisiblePoint(int _index) => setVisible(_index, true);
        public virtual void addInvisiblePoint(int _index) => setVisible(_index, false);

        public virtual void refreshVertices() {
            SetVerticesDirty();
        }

        protected void setVisible(int _index, bool _visible) {
            syncVisibility();
            if (_index < 0 || _index >= visible_points.Count || visible_points[_index] == _visible) return;

            visible_points[_index] = _visible;
            refreshVertices();
        }

        protected void setAllVisible(bool _visible) {
            syncVisibility();
            for (int i = 0; i < visible_points.Count; ++i) visible_points[i] = _visible;
            refreshVertices();
        }

        // points set in the inspector start visible
        private void syncVisibility() {
            while (visible_points.Count < points.Count) visible_points.Add(true);
            if (visible_points.Count > points.Count) visible_points.RemoveRange(points.Count, visible_points.Count - points.Count);
        }

        protected bool isVisible(int _index) => _index < visible_points.Count ? visible_points[_index] : true;
#endregion

#region Render
        protected override void OnPopulateMesh(VertexHelper _vh) {
            _vh.Clear();

            int vertex_count = 0;
            for (int i = 0; i + 1 < points.Count; ++i) {
                if (!isVisible(i) || !isVisible(i + 1)) continue;
                vertex_count = addSegment(_vh, vertex_count, points[i], points[i + 1]);
            }
        }

        /// <summary> Adds a quad of <see cref="line_width"/> from one point to the next; returns the new vertex count. </summary>
        protected int addSegment(VertexHelper _vh, int _start, Vector2 _from, Vector2 _to) {
            Vector2 dir = _to - _from;
            if (dir.sqrMagnitude <= 0f) return _start;

            Vector2 side = new Vector2(-dir.y, dir.x).normalized * (line_width / 2f);

            UIVertex vertex = UIVertex.simpleVert;
            vertex.color = color;

            vertex.position = _from - side; vertex.uv0 = new Vector2(0f, 0f); _vh.AddVert(vertex);
            vertex.position = _from + side; vertex.uv0 = new Vector2(0f, 1f); _vh.AddVert(vertex);
            vertex.position = _to + side;   vertex.uv0 = new Vector2(1f, 1f); _vh.AddVert(vertex);
            vertex.position = _to - side;   vertex.uv0 = new Vector2(1f, 0f); _vh.AddVert(vertex);

            _vh.AddTriangle(_start, _start + 1, _start + 2);
            _vh.AddTriangle(_start + 2, _start + 3, _start);
            return _start + 4;
        }
#endregion
    }
}
