/*
 * Builds a thick UGUI polyline mesh in which each point becomes two vertices offset sideways by
 * half the line width, and each pair of neighbouring points is joined by two triangles. The
 * point-changing calls set vertices dirty, so Unity calls OnPopulateMesh to rebuild the mesh. A
 * set of invisible indices zeroes the alpha of chosen points, and two Images mark the start and
 * end. Optional gradient colouring and texture tiling scale with distance along the line. Lines
 * are saved to and loaded from LineSaveData, capped at max_points_save points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;
using Save;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(CanvasRenderer))]
public class ModifiedUILineRenderer : Graphic {
	// Main variables.
	[Header("Main")]
	[SerializeField] private Image dot_image;
	[SerializeField] private Image end_dot_image;
	[SerializeField] private float line_width = 1f;
	/// <summary>
	/// setPoints stores the caller's list by reference.
	/// </summary>
	[SerializeField] private List<Vector2> points;
	/// <summary>
	/// Indices whose vertices get zero alpha; entries are not remapped when points are trimmed.
	/// </summary>
	private HashSet<int> invisible_points = new HashSet<int>();
	
	// In-Game
	[Header("Gradient")]
	[SerializeField] private bool use_gradient;
	[SerializeField, ConditionalField("use_gradient")] private Gradient m_colour_gradient;
	public Gradient colour_gradient {
		get => m_colour_gradient;
		set {
			m_colour_gradient = value;
			SetVerticesDirty();
		}
	}

	// Texture Stuff
	public override Texture mainTexture => m_texture == null ? s_WhiteTexture : m_texture;
	[Header("Texture Settings")]
	[SerializeField] private Texture m_texture;
	[SerializeField, ConditionalField("m_texture")] private bool tile_texture;
	[Serializable] public class UILineRendererTextureTileSettings {
		[ConditionalField("force_tile_amount", false, false)] public bool force_y_uv_1;
		[ConditionalField("force_tile_amount")] public Vector2 tile_amount = Vector2.one;
		public bool force_tile_amount = false;
		/// <summary>
		/// Example: a 64x32 texture, width 8 and length 128 give (2, 0.25); with force_y_uv_1 set
		/// the result is (8, 1).
		/// </summary>
		public Vector2 getMaxUV(Texture _texture, float _total_distance, float _line_width) {
			if (force_tile_amount) {
				return tile_amount;
			}
			float x = force_y_uv_1 ? _texture.height / _line_width : 1f, y = force_y_uv_1 ? 1f : _line_width / _texture.height;
			return new Vector2(x * _total_distance / _texture.width, y);
		}
	}
	[SerializeField, MultiFieldConditional(new[] {"tile_texture", "m_texture"})] private UILineRendererTextureTileSettings tile_settings;
	protected bool try_tile => m_texture != null && tile_texture;
	public bool special_preset { get; private set; }

	// Main functions
	public void setLineWidth(float _width) {
		line_width = _width;
		SetVerticesDirty();
	}
	public void setDotImage(Vector2 _position, Color _colour) {
		dot_image.color = _colour;
		dot_image.transform.localPosition = _position;
		end_dot_image.color = _colour;
	}
	/// <summary>
	/// Expects a non-empty list because the end dot is moved to the last element.
	/// </summary>
	public void setPoints(List<Vector2> _points) {
		points = _points;
		end_dot_image.transform.localPosition = _points[_points.Count - 1];
		SetVerticesDirty();
	}
	public void setSpecialPreset() {
		special_preset = true;
	}

	// Point handling
	public void addPointWithIntermidiate(Vector2 _point, float _max_point_dist) {
		if (points.Count == 0) {
			addPoint(_point);
			return;
		}
		Vector2 last_point = points[points.Count - 1];
		Vector2 heading = _point - last_point;
		float distance = heading.magnitude;
		if (distance <= _max_point_dist) {
			addPoint(_point);
			return;
		}
		List<Vector2> intermidiate_points = new List<Vector2>();
		while (distance > _max_point_dist) {
			last_point += heading.normalized * _max_point_dist;
			intermidiate_points.Add(last_point);
			distance = (_point - last_point).magnitude;
		}
		intermidiate_points.Add(_point);
		addPoints(intermidiate_points);
	}
	public void addPoint(Vector2 _point) {
		points.Add(_point);
		end_dot_image.transform.localPosition = _point;
		SetVerticesDirty();
	}
	public void addPoints(List<Vector2> _points) {
		points.AddRange(_points);
		// Used solely for save optimisation.
		if (points.Count > LineSaveData.max_points_save) {
			int remove_amount = points.Count - LineSaveData.max_points_save;
			points.RemoveRange(0, remove_amount);
			dot_image.transform.localPosition = points[0];
		}
		end_dot_image.transform.localPosition = _points[_points.Count-1];
		SetVerticesDirty();
	}
	public List<Vector2> getPoints() { return points; }

	// Visibility points
	public void refreshVertices() {
		SetVerticesDirty();
	}
	/// <summary>
	/// Only indices 0 and the last index toggle a dot image.
	/// </summary>
	public void makePointVisible(int _point) {
		invisible_points.Remove(_point);
		if (_point == 0) {
			dot_image.enabled = true;
		}
		else if (_point == points.Count-1) {
			end_dot_image.enabled = true;
		}
		refreshVertices();
	}
	/// <summary>
	/// Does not mark vertices dirty; refreshVertices must be called for the mesh to change.
	/// </summary>
	public void makeAllPointsInvisible() {
		dot_image.enabled = false;
		end_dot_image.enabled = false;
		for (int i = 0; i < points.Count; i++) {
			invisible_points.add(i);
		}
	}
	public void setInvisiblePoints(int _point) {
		invisible_points.Add(_point);
		if (_point == 0) {
			dot_image.enabled = false;
		}
		else if (_point == points.Count-1) {
			end_dot_image.enabled = false;
		}
	}
	/// <summary>
	/// Compares counts only, so it assumes every stored index is within the point range.
	/// </summary>
	public bool isAllInvisible() { return invisible_points.Count == points.Count; }

	// Custom Mesh creation
	protected override void OnPopulateMesh(VertexHelper _vh) {
		// Clear the mesh.
		_vh.Clear();
		// Check for an array of points.
		if (points.Count == 0) {
			// Replaces an empty list with two placeholder points so a mesh can still be built.
			points = new List<Vector2> {Vector2.zero, Vector2.one};
		}
		// Collect the total distance over all points.
		float total_distance = points.Aggregate((_a: points[0], _d: 0f), (_a, _p) => (_p, _a._d + (_p - _a._a).magnitude))._d;
		float distance = 0f;
		// Collect texture tile amount.
		Vector2 max_uv = try_tile ? tile_settings.getMaxUV(mainTexture, total_distance, line_width) : Vector2.one;
		Vector2 uv_1 = new Vector2(0f, 0f), uv_2 = new Vector2(0f, max_uv.y);
		// Add initial points.
		int point_count = 0;
		// The first point takes its angle from the direction towards its neighbour.
		Vector2 upper = addPointVertices(points[0], new Maybe<Vector2>(), calculateAngle(points[Mathf.Min(1, points.Count - 1)], points[0]), _vh, uv_1, uv_2, getPointColour(0, 0f));
		for (int i = 1; i < points.Count; i++) {
			// Calculate UV points.
			distance += (points[i] - points[i - 1]).magnitude;
			// U grows with the fraction of the total length covered, so the texture stretches or
			// tiles along the line.
			uv_1 = new Vector2(distance / total_distance * max_uv.x, 0f);
			uv_2 = new Vector2(distance / total_distance * max_uv.x, max_uv.y);
			// Collect the proper angle for this point.
			if (i < points.Count - 1) calculateAngle(points[i], points[i + 1]);
			// Add current point's primitives.
			upper = addPointVertices(points[i], upper.maybe(), calculateAngle(points[i - 1], points[i]), _vh, uv_1, uv_2,
				getPointColour(i, distance / total_distance));
			// Add triangles.
			_vh.AddTriangle(point_count, point_count + 1, point_count + 2);
			// Each point adds two vertices, so these two triangles join the previous pair to the
			// current pair.
			_vh.AddTriangle(point_count + 2, point_count + 3, point_count + 1);
			point_count += 2;
		}
		// Refresh the mesh and continue.
		UpdateMaterial();
	}
	private Color getPointColour(int _point, float _t) {
		Color colour = use_gradient ? color * colour_gradient.Evaluate(_t) : color;
		if (!invisible_points.Contains(_point)) return colour;
		colour.a = 0f;
		return colour;
	}
	/// <summary>
	/// Direction from _me to _target in degrees plus 90, giving a perpendicular; target (1,0) from
	/// (0,0) gives 90, which rotates (w/2,0) to (0,w/2).
	/// </summary>
	private float calculateAngle(Vector2 _target, Vector2 _me) { return Mathf.Atan2(_target.y - _me.y, _target.x - _me.x) * Mathf.Rad2Deg + 90; }
	/// <summary>
	/// Returns the first vertex so the next call can choose its offset sign against it.
	/// </summary>
	private Vector2 addPointVertices(Vector2 _point, Maybe<Vector2> _previous_upper, float _angle_pre, VertexHelper _vh, Vector2 _uv_1, Vector2 _uv_2, Color _colour) {
		UIVertex temp_vertex = UIVertex.simpleVert;
		temp_vertex.color = _colour;
		// Upper Point.
		Vector2 upper = Quaternion.Euler(0, 0, _angle_pre) * new Vector2(line_width / 2, 0);
		if (_previous_upper.is_some) {
			// New check for angle change. This now accounts for both perspectives. whilst getting the correct maximum.
			float extrusion_point_proper_angle = (upper - (_previous_upper.value - _point)).magnitude;
			float extruison_point_bad_angle = (-upper - (_previous_upper.value - _point)).magnitude;
			if (extruison_point_bad_angle > extrusion_point_proper_angle) {
				upper = -upper;
			}
		}
		temp_vertex.position = _point - upper;
		temp_vertex.uv0 = _uv_1;
		_vh.AddVert(temp_vertex);

		// Lower Point
		Vector3 tempUpper = temp_vertex.position;
		temp_vertex.position = _point + upper;
		temp_vertex.uv0 = _uv_2;
		_vh.AddVert(temp_vertex);
		return tempUpper;
	}

	// Save functions
	public bool tryGetSaveData(out LineSaveData _data) {
		// Saves copies only when the line fits the cap; longer lines are logged and skipped.
		if (points.Count <= LineSaveData.max_points_save) {
			_data = new LineSaveData(points.copy(), invisible_points.toListSafe(), color);
			return true;
		}
		// A save file cannot possibly store this many points.
		Debug.Log($"Line was too big and will not be saved! (Line Points: {points.Count}!)");
		_data = default;
		return false;
	}
	public void setUpFromSave(LineSaveData _save_data) {
		// Copies the saved lists and expects at least one point for the dot positions.
		points = _save_data.points.copy();
		invisible_points = _save_data.invisible.toHashSet();
		// Visuals.
		setDotImage(points[0], _save_data.line_colour);
		end_dot_image.color = _save_data.line_colour;
		end_dot_image.transform.localPosition = points[points.Count-1];
		color = (_save_data.line_colour);
		SetVerticesDirty();
	}
}
