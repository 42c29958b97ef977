using System;
using System.Collections;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Visual;

/// <summary>
/// Base for a string drawn between two DragPins. A drag starts it, a coroutine follows the pointer,
/// and stopConnecting either attaches it to both pins and saves it, or retracts it.
/// </summary>
public abstract class ConnectionStringBase : MonoBehaviour {
	// Variables
	protected Maybe<DragPin>
		starting_pin = new Maybe<DragPin>(),
		ending_pin = new Maybe<DragPin>();
	protected bool is_base_string;
	protected CoroutineRunner connection_runner;
	protected int colour_index;
	protected Action<ConnectionStringBase> on_destroy;

	// Setup functions
	public abstract void setStringStartPosition(Vector2 _pos);
	public abstract void setStringEndPosition(Vector2 _pos);
	public abstract void setStringColour(int _colour_index, Color _colour);
	public abstract Color getStringColour();

	// Main components
	protected abstract void retractString(bool destroy = true);
	public abstract void recalculateString();
	protected virtual void startStringSimulation() {
		refreshSimulation();
	}

	// Simulation
	public virtual void refreshSimulation(float _sim_length = 5) { } // Used if the string mesh is simulated

	// Connection State Machine:
	// 1. Prepare Connecting.
	public virtual void setUp(bool _base = false) {
		is_base_string = _base;
		connection_runner = new CoroutineRunner(this);
	}
	/// <summary>
	/// Rebuilds a string from save data without setUp, so no drag coroutine runs. Its entry is
	/// re-added to strings_data, so each saved string should be set up only once per load.
	/// </summary>
	public virtual void setUpFromSave(DragPin _start, DragPin _end, Color _colour, int _colour_index, Action<ConnectionStringBase> _on_delete) {
		is_base_string = false;
		starting_pin = _start.maybe();
		ending_pin = _end.maybe();
		_start.addString(this);
		_end.addString(this);
		setStringStartPosition(_start.transform.localPosition);
		setStringColour(_colour_index, _colour);
		recalculateString();
		// A short simulation window lets loaded strings settle almost at once instead of swinging
		// for seconds.
		refreshSimulation(0.1f);
		GameHandler.State.getCaseNotes().strings_data.addString(toSave());
		on_destroy = _on_delete;
	}

	// Connection
	public virtual void baseConnecting(PinsController _pins_controller, Func<Vector2> _get_mouse_pos, float _snap_dist) {
		// Go through ur pins and get closest one within snap dist if pressed down.
		connection_runner.run(tryConnectToClosest(_pins_controller.getClosestPinWithinDist, _get_mouse_pos, _snap_dist));
	}

	// Distinction Point
	public virtual void startConnectingMouse(DragPin _pin, PinsController _pins_controller, Func<Vector2> _get_mouse_pos, float _snap_dist, Action<ConnectionStringBase> _on_delete) {
		// Must come first: setUp creates connection_runner, which the run call below uses.
		setUp(false);
		// Setup
		starting_pin = _pin.maybe();
		setStringStartPosition(_pin.transform.localPosition);
		setStringEndPosition(_pin.transform.localPosition);
		startStringSimulation();
		// Start the process.
		connection_runner.run(tryConnectToClosest(_pins_controller.getClosestPinWithinDist, _get_mouse_pos, _snap_dist));
		on_destroy = _on_delete;
	}
	public virtual void startConnectingController(DragPin _pin, PinsController _pins_controller, Func<Vector2> _get_controller_pos, Action<ConnectionStringBase> _on_delete) {
		setUp(false);
		// Setup
		starting_pin = _pin.maybe();
		setStringStartPosition(_pin.transform.localPosition);
		setStringEndPosition(_pin.transform.localPosition);
		startStringSimulation();
		// Start the process.
		connection_runner.run(followController(_pins_controller.getClosestPinWithinDist, _get_controller_pos, 5));
		on_destroy = _on_delete;
	}

	// 2. Connect and Update String
	private IEnumerator tryConnectToClosest(Func<Vector2, float, Maybe<DragPin>, Maybe<DragPin>> _get_closest_pin, Func<Vector2> _get_mouse_pos, float _snap_dist) {
		// Do along side the LineProcessor.
		Vector2 previous_mouse_pos = _get_mouse_pos();
		// This loop never ends by itself. stopConnecting or stopFollowingMouse stops it through
		// connection_runner.
		while (true) {
			// Check if mouse moved position, if so update that end position.
			Vector2 mouse_pos = _get_mouse_pos();
			if (mouse_pos != previous_mouse_pos) {
				previous_mouse_pos = mouse_pos;
				// Overwritten on every move, so ending_pin is Some only while the pointer is
				// within snap distance of a pin. Otherwise the end follows the raw pointer.
				ending_pin = _get_closest_pin(mouse_pos, _snap_dist, starting_pin);
				setStringEndPosition(ending_pin.is_some ? ending_pin.value.transform.localPosition : mouse_pos);
				refreshSimulation(5);
			}
			yield return null;
		}
	}
	private IEnumerator followController(Func<Vector2, float, Maybe<DragPin>, Maybe<DragPin>> _get_closest_pin, Func<Vector2> _controller_pos, float _snap_dist) {
		// Do along side the LineProcessor.
		Vector2 previous_pos = _controller_pos();
		Vector2 true_pos = previous_pos;
		CoroutineRunner string_runner = new CoroutineRunner(this);
		while (true) {
			// Check if controller moved position, if so update that end position.
			Vector2 current_pos = _controller_pos();
			if (current_pos != previous_pos) {
				previous_pos = current_pos;
				ending_pin = _get_closest_pin(current_pos, _snap_dist, starting_pin);
				// The end is tweened over 0.25s from where it is drawn now, not from the last
				// target. Example: true_pos (0,0), target (10,0); at _f = 0.5 the end is at (5,0).
				Vector2 initial_pos = true_pos;
				string_runner.run(CoroutineLibrary.doActionForTime((_f) => {
					true_pos = initial_pos + (current_pos - initial_pos) * _f;
					setStringEndPosition(true_pos);
				}, 0.25f).addCallback(() => {
					true_pos = current_pos;
				}));
				refreshSimulation(5);
			}
			yield return null;
		}
	}

	// 3. Connect or Destroy on End
	public bool isSame(DragPin _other) {
		return starting_pin.value == _other || (ending_pin.is_some && ending_pin.value == _other);
	}
	public bool isStartingPin(DragPin _other) { return starting_pin.value == _other; }
	public void stopFollowingMouse() {
		connection_runner.stop();
		retractString(false);
	}
	public void destroyStringWithScissors() {
		starting_pin.value.deatach(this);
		ending_pin.value.deatach(this);
		on_destroy(this);
		// Save entries are keyed by the pair of pin indices, so both pins must still be Some here.
		GameHandler.State.getCaseNotes().strings_data.removeString(starting_pin.value.pin_index, ending_pin.value.pin_index);
		retractString();
	}
	/// <summary>
	/// The _from pin is not detached here, only the opposite one.
	/// </summary>
	public void destroyString(DragPin _from) {
		if (starting_pin.value == _from) {
			ending_pin.value.deatach(this);
		}
		else {
			starting_pin.value.deatach(this);
		}
		on_destroy(this);
		GameHandler.State.getCaseNotes().strings_data.removeString(starting_pin.value.pin_index, ending_pin.value.pin_index);
		retractString();
	}
	public void destroyStringWithoutDetachment() {
		retractString();
	}
	/// <summary>
	/// Returns true when attached and saved. Returns false when there is no pin to attach to, in
	/// which case the string retracts and is destroyed. A pin hovered during the drag wins over
	/// _closest.
	/// </summary>
	public bool stopConnecting(Maybe<DragPin> _closest) {
		connection_runner.stop();
		if (!ending_pin.is_some) {
			ending_pin = _closest;
		}
		if (ending_pin.is_some) {
			setStringEndPosition(ending_pin.value.transform.localPosition);
			starting_pin.value.addString(this);
			ending_pin.value.addString(this);
			GameHandler.State.getCaseNotes().strings_data.addString(toSave());
			return true;
		}
		else {
			retractString();
			return false;
		}
	}

	// Line save
	public StringSaveData toSave() {
		return new StringSaveData(starting_pin.value.pin_index, ending_pin.value.pin_index, colour_index);
	}

	// Special getters
	public float getDistanceFromPoint(Vector2 _point) {
		Vector2 start = starting_pin.value.transform.localPosition;
		Vector2 end = ending_pin.value.transform.localPosition;

		// Return minimum distance between line segment vw and point p
		Vector2 v_w = end - start;
		float distance = v_w.sqrMagnitude; // i.e. |w-v|^2 -  avoid a sqrt
		if (distance == 0) return (_point - start).magnitude;   // v == w case
		// Consider the line extended infinitely,
		// project point onto that infinite line.
		// Consider the line extended infinitely, project point onto that infinite line.
		float       t = Mathf.Max(0, Mathf.Min(1, Vector2.Dot(_point - start, v_w) / distance));
		Vector2 projection = start + t * v_w;  // Projection falls on the segment
		return (_point - projection).magnitude;
	}
}
