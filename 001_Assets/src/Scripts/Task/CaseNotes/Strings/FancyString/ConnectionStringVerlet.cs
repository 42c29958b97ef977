/*
 * Simulates a hanging string as a chain of points moved by Verlet integration and draws it through
 * a UILineRenderer every frame. The base class state machine moves the two pinned ends through
 * setStringStartPosition and setStringEndPosition. refreshSimulation opens a timed window in which
 * FixedUpdate integrates the points and relaxes their spacing. setStringStartPosition must run
 * before the first physics step because it creates the point list that applyConstraints indexes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using GaldeRex.UI;
using UnityEngine;

public class ConnectionStringVerlet : ConnectionStringBase {
	/// <summary>
	/// Velocity is implicit as current minus old position, so a new point starts at rest.
	/// </summary>
	public struct StringSegmentStruct {
		public Vector2 current_pos, old_pos;
		public StringSegmentStruct(Vector2 _pos) {
			current_pos = _pos;
			old_pos = _pos;
		}
	}

	[Header("Physics")]
	[SerializeField] private Vector2 gravity_force = new Vector2(0f, -2.0f);
	/// <summary>
	/// Multiplies the implicit velocity each step, so 0.98 keeps 98% of the previous motion.
	/// </summary>
	[SerializeField] private float damping_factor = 0.98f;
	private List<StringSegmentStruct> string_segments = new List<StringSegmentStruct>();

	[Header("String Points")]
	[SerializeField] private Vector3 string_start_point = Vector3.zero;
	[SerializeField] private Vector3 string_end_point = Vector3.zero;
	/// <summary>
	/// Relaxation passes per fixed step; more passes make the string stiffer.
	/// </summary>
	[SerializeField] private int constraint_run_count = 50;
	[SerializeField] private int string_segment_count = 50;
	/// <summary>
	/// Rest distance between neighbours: 50 points give 49 gaps, so a natural length of 49 * 0.225
	/// = 11.025.
	/// </summary>
	[SerializeField] private float string_segment_length = 0.225f;
	
	// Variables
	private bool should_simulate, has_points, done_one_sim;
	private UILineRenderer line_renderer;
	private CoroutineRunner sim_runner;

	/// <summary>
	/// Moves both pins without creating points, so it relies on setStringStartPosition having
	/// filled string_segments.
	/// </summary>
	public void updateStringEndPoints(Vector2 _start, Vector2 _end) {
		string_start_point = _start;
		string_end_point = _end;
	}

	private void Awake() {
		line_renderer = GetComponent<UILineRenderer>();
		sim_runner = new CoroutineRunner(this);
	}

	public override void setUp(bool _base = false) {
		base.setUp(_base);
		// Clears drawn points; the next Update redraws from string_segments.
		line_renderer.setPoints(new List<Vector2>());
	}

	private void Update() {
		// Makes the line opaque only after at least one physics step has run.
		if (should_simulate && done_one_sim) line_renderer.color = line_renderer.color.setAlpha(1f);
		drawString();
	}
	private IEnumerator doSim(float _sim_length) {
		should_simulate = true;
		yield return CoroutineLibrary.wait(_sim_length);
		should_simulate = false;
	}
	/// <summary>
	/// Default arguments bind to the static type, so refreshSimulation() on a ConnectionStringBase
	/// reference passes 5, not 2.
	/// </summary>
	public override void refreshSimulation(float _sim_length = 2) {
		sim_runner.run(doSim(_sim_length));
	}
	private void FixedUpdate() {
		if (should_simulate) {
			simulate();
			for (int i = 0; i < constraint_run_count; i++) {
				applyConstraints();
			}
			done_one_sim = true;
		}
	}
	private void simulate() {
		// Sim whole string.
		for (int i = 0; i < string_segments.Count; i++) {
			StringSegmentStruct temp_string_seg = string_segments[i];
			// Example: current (1,0), old (0,0) gives velocity (0.98,0) and, with gravity at a
			// 0.02 s step, a new position of (1.98,-0.04).
			Vector2 velocity = (temp_string_seg.current_pos - temp_string_seg.old_pos) * damping_factor;
			temp_string_seg.old_pos = temp_string_seg.current_pos;
			temp_string_seg.current_pos += velocity;
			temp_string_seg.current_pos += gravity_force * Time.fixedDeltaTime;
			string_segments[i] = temp_string_seg;
		}
	}
	private void applyConstraints() {
		// Fixate points to pins.
		StringSegmentStruct temp_string_segment = string_segments[0];
		temp_string_segment.current_pos = string_start_point;
		string_segments[0] = temp_string_segment;
		StringSegmentStruct temp_end_segment = string_segments[string_segment_count-1];
		temp_end_segment.current_pos = string_end_point;
		string_segments[string_segment_count-1] = temp_end_segment;

		// Stop the rope from being stretched too far > start of forcing and use hookes law.
		for (int i = 0; i < string_segment_count - 1; ++i) {
			StringSegmentStruct temp_string_segment1 = string_segments[i];
			StringSegmentStruct temp_string_segment2 = string_segments[i + 1];
			// Positive when the pair is stretched and negative when compressed; a gap of 0.325
			// gives an error of 0.1.
			float error = (temp_string_segment1.current_pos - temp_string_segment2.current_pos).magnitude - string_segment_length;
			Vector2 changeDir = (temp_string_segment1.current_pos - temp_string_segment2.current_pos).normalized;
			Vector2 changeAmount = changeDir * error;
			
			// A pair that touches a pinned end moves only its free point, by the full correction.
			if (i == 0 || i == string_segment_count - 2) {
				if (i == string_segment_count - 2) {
					temp_string_segment1.current_pos -= changeAmount;
				} else {
					temp_string_segment2.current_pos += changeAmount;
				}
			} else {
				// Interior pairs split the correction evenly, moving each point half the error.
				temp_string_segment1.current_pos -= changeAmount * 0.5f;
				temp_string_segment2.current_pos += changeAmount * 0.5f;
			}
			string_segments[i] = temp_string_segment1;
			string_segments[i+1] = temp_string_segment2;
		}
	}

	private void drawString() {
		// Collect vectors from string simulation to give to UILineRenderer.
		Vector2[] current_positions = new Vector2[string_segment_count];
		for (int i = 0; i < string_segments.Count; i++) {
			current_positions[i] = string_segments[i].current_pos;
		}
		line_renderer.setPoints(current_positions.ToList());
	}

	public override void setStringStartPosition(Vector2 _pos) {
		string_start_point = _pos;
		// Creates necessary amount of points to simulate.
		if (!has_points) {
			// Setup points.
			line_renderer.addPoints(new List<Vector2>(string_segment_count));
			// Every point starts stacked on the start pin, and has_points makes this happen only
			// once.
			for (int i = 0; i < string_segment_count; ++i) { string_segments.Add(new StringSegmentStruct(string_start_point)); }
			has_points = true;
		}
	}
	public override void setStringEndPosition(Vector2 _pos) {
		string_end_point = _pos;
	}
	public override void setStringColour(int _colour_index, Color _colour) {
		this.colour_index = _colour_index;
		// Keeps the current alpha so a new colour does not undo the opacity set in Update.
		float current_alpha = line_renderer.color.a;
		line_renderer.color = _colour;
		line_renderer.color = line_renderer.color.setAlpha(current_alpha);
	}
	public override Color getStringColour() {
		return line_renderer.color;
	}
	/// <summary>
	/// Animates the end back to the start, then destroys the object only when _destroy is true.
	/// </summary>
	protected override void retractString(bool _destroy = true) {
		retract().addCallback(() => {
			if (_destroy) Destroy(gameObject);
		}).start(this);
	}
	private IEnumerator retract() {
		refreshSimulation(2);
		float _e = 0f, duration = 0.35f;
		Vector2 start = string_end_point, diff = string_start_point - string_end_point;
		while (_e < duration) {
			_e += CoroutineExtensions.getDeltaTime();
			// Eased interpolation over 0.35 s from the current end towards the start point.
			string_end_point = start + diff * (_e / duration).easeInOutFunc();
			yield return null;
		}
		// Snaps exactly to the start, since the last frame can stop short.
		string_end_point = string_start_point;
	}

	public override void recalculateString() {
		updateStringEndPoints(starting_pin.value.transform.localPosition, ending_pin.value.transform.localPosition);
	}
}
