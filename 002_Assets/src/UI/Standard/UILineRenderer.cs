/*
 * A uGUI Graphic that draws a list of 2D points as a strip of quads of constant width.
 * OnPopulateMesh measures the total length and emits two vertices per point, offset perpendicular
 * to the incoming segment. It joins each consecutive pair with two triangles. U runs along the
 * cumulative length and V across the width, with tiling from tile_settings when a texture and
 * tiling are both enabled. Colour is the base colour, optionally multiplied by a gradient sampled
 * at the length fraction. Each mutator marks the vertices dirty so the Graphic rebuild cycle
 * regenerates the mesh.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRex.UI {

    [RequireComponent(typeof(CanvasRenderer))]
    public class UILineRenderer : Graphic {
        
        [System.Serializable]
        public class UILineRendererTextureTileSettings {
            public bool force_tile_amount;
            [ConditionalField(nameof(force_tile_amount))]
            public Vector2 tile_amount = Vector2.one;
            [ConditionalField(nameof(force_tile_amount), false, false)] 
            public bool force_y_uv_1;

            /// <summary>
            /// Returns the UV extent (u along the line, v across it). Example: a 64x32 texture,
            /// length 320, width 16 gives (5, 0.5); with force_y_uv_1 it gives (2*320/64, 1) = (10,
            /// 1).
            /// </summary>
            public Vector2 getMaxUV(Texture _texture, float _total_distance, float _line_width) {
                if (force_tile_amount) return tile_amount;

                float y = force_y_uv_1 ? _texture.height / _line_width : 1;
                float x = force_y_uv_1 ? 1 : (_line_width / _texture.height);

                return new Vector2(y * _total_distance / _texture.width, x);
            }
        }
        
        [SerializeField] protected List<Vector2> points;
        [SerializeField, Header("Main")] protected float line_width = 1;

        [SerializeField, Header("Gradient")] protected bool use_gradient;
        [SerializeField, ConditionalField(nameof(use_gradient))] protected Gradient m_colour_gradient;
        
        [SerializeField, Header("Texture Settings")] protected Texture m_texture;
        [SerializeField, ConditionalField(nameof(m_texture))] protected bool tile_texture;
        [SerializeField, MultiFieldConditional(nameof(tile_texture), nameof(m_texture))] 
        protected UILineRendererTextureTileSettings tile_settings;

        /// <summary>
        /// Falls back to the white texture so a line without a texture still shows its vertex
        /// colours.
        /// </summary>
        public override Texture mainTexture => m_texture == null 
                                               ? s_WhiteTexture 
                                               : m_texture;
    

        /*
         * Gradient utilities
         */

        public Gradient colour_gradient {
            get => m_colour_gradient;
            set {
                m_colour_gradient = value;
                SetVerticesDirty();
            }
        }


#region CurveRenderInformation
        /// <summary>
        /// Tiling only applies when a texture is assigned, whatever the tile_texture flag says.
        /// </summary>
        protected bool try_tile => m_texture != null && tile_texture;

        public virtual void setLineWidth(float _width) {
            line_width = _width;
            SetVerticesDirty();
        }
        
        public virtual void setPoints(List<Vector2> _points) {
            // Stores the given list reference itself, so later edits to that list change the line
            // on the next rebuild.
            points = _points;
            SetVerticesDirty();
        }

        public virtual void addPoint(Vector2 _point) {
            points.Add(_point);
            SetVerticesDirty();
        }

        public virtual void addPoints(List<Vector2> _points) {
            points.AddRange(_points);
            SetVerticesDirty();
        }

        public virtual void refreshVertices() {
            SetVerticesDirty();
        }
#endregion 

#region RenderMethods
        protected override void OnPopulateMesh(VertexHelper _vh) {
            _vh.Clear();

            // An empty list is replaced by a default segment from (0,0) to (1,1). A single point
            // produces no mesh.
            if (points.Count == 0) points = new List<Vector2> { Vector2.zero, Vector2.one };
            if (points.Count < 2) return;

            // Same seeded sum as a path length: the first step adds zero. Example:
            // (0,0),(3,4),(6,8) gives 10.
            float total_distance = points.Aggregate((_p1: points[0], _dist: 0f), (_a, _p) =>
                                             (_p, _a._dist + (_p - _a._p1).magnitude))._dist;
            float distance_till_now = 0;

            Vector2 max_uv = try_tile ? tile_settings.getMaxUV(mainTexture, total_distance, line_width) : Vector2.one;

            Vector2 uv_vec_1 = new Vector2(0, 0);
            Vector2 uv_vec_2 = new Vector2(0, max_uv.y);

            int index = 0;
            
            // The first point has no neighbour before it, so it uses the first segment's direction
            // and skips the side check. Its u is 0.
            Vector2 upper_left = addPointVertices(points[0], new Maybe<Vector2>(), calculateAngle(points[1], points[0]), _vh, uv_vec_1, uv_vec_2, getPointColour(0, 0));
            
            for (int i = 1; i < points.Count; i++) {
                distance_till_now += (points[i] - points[i - 1]).magnitude;

                // Example: 5 of 10 units walked with max_uv.x = 5 gives u = 2.5.
                uv_vec_1 = new Vector2(distance_till_now / total_distance * max_uv.x, 0);
                uv_vec_2 = new Vector2(distance_till_now / total_distance * max_uv.x, max_uv.y);

                if(i != points.Count - 1) calculateAngle(points[i], points[i + 1]);

                // Uses the incoming segment's direction. The previous pair's first vertex is
                // passed in so this pair is oriented on the same side.
                upper_left = addPointVertices(points[i], upper_left.maybe(), calculateAngle(points[i - 1], points[i]), _vh, uv_vec_1, uv_vec_2, getPointColour(i ,distance_till_now / total_distance));

                // Vertices index and index+1 belong to the previous point, index+2 and index+3 to
                // this one. Each point adds two vertices, hence the step of 2.
                _vh.AddTriangle(index, index + 1, index + 2);
                _vh.AddTriangle(index + 2, index + 3, index + 1);
                index += 2;
            }

            UpdateMaterial();
        }

        protected virtual Color getPointColour(int _point, float _t) {
            if (!use_gradient) return color;

            return color * colour_gradient.Evaluate(_t);
        }

        /// <summary>
        /// Direction from _me to _target in degrees, plus 90 so that rotating a +x offset gives a
        /// perpendicular. Example: (0,0) to (1,0) gives 90, turning (w/2,0) into (0,w/2).
        /// </summary>
        protected float calculateAngle(Vector2 _target, Vector2 _me) {
            return Mathf.Atan2(_target.y - _me.y, _target.x - _me.x) * Mathf.Rad2Deg + 90;
        }
        protected Vector2 addPointVertices(Vector2 _point, Maybe<Vector2> _previous_upper, float _angle_pre, 
                                       VertexHelper _vh, Vector2 _uv_1, Vector2 _uv_2, Color _colour) {
            UIVertex vertex = UIVertex.simpleVert;
            vertex.color = _colour;
            
            Vector2 perpendicular = Quaternion.Euler(0, 0, _angle_pre) * new Vector2(line_width / 2, 0);

            // Flips the offset when +perpendicular lies closer to the previous first vertex. After
            // the flip, the first vertex (point - perpendicular) lands on the previous first
            // vertex's side, so the quad does not twist.
            if (_previous_upper.is_some) {
                float dist = (perpendicular - (_previous_upper.value - _point)).magnitude;

                if((-perpendicular - (_previous_upper.value - _point)).magnitude > dist) {
                    perpendicular = -perpendicular;
                }
            }
            
            vertex.position = (Vector3)(_point - perpendicular);
            vertex.uv0 = _uv_1;
            _vh.AddVert(vertex);

            // The first vertex of the pair is returned so the next point can match its side.
            Vector3 upper_left = vertex.position;

            vertex.position = (Vector3)(_point + perpendicular);
            vertex.uv0 = _uv_2;
            _vh.AddVert(vertex);

            return upper_left;
        }
#endregion
    }
}
