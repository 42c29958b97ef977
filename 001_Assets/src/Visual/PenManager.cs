/*
 * Runs the pen tool on the notes board. Selecting it turns on drawing through lr_brush and starts
 * a colour-change check; draw start and draw end animate the pen in and out of a drawing pose.
 * Colours move through pen_colours by input keys, taps or a colour wheel, and every change goes
 * through setColour. It also keeps one controller-made mark per suspect (cross-out, checkmark or
 * circle), which lr_brush reads through a getter set in Awake. pen_state tracks the selected,
 * drawing and colour-change phases, and setUpSave redraws saved lines and passes saved suspect
 * marks to load_suspect_lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using GaldeRex.Extensions.Collections;
using Visual.Drawing;

namespace Visual
{
    /// <summary>
    /// Controls full pen tool.
    /// </summary>
    public class PenManager : NotesToolManager
    {
        [Header("Pen References")]
        [SerializeField] private CanvasGroup drawing_group;
        [SerializeField] private LRBrush lr_brush;
        [SerializeField] private RTBrush brush;
        [SerializeField] private Image colour_indicator;
        [SerializeField] private RubberManager rubber_manager;
        [SerializeField] private ColourWheel colour_wheel;
        
        [Header("Settings")]
        [SerializeField] private List<Color> pen_colours;
        
        [Header("Callbacks")]
        [SerializeField] private UnityEvent<Dictionary<Roles, ControllerSuspectLineTypes>> load_suspect_lines;
        
        private int colour_index = 0;
        private CoroutineRunner pen_colour_runner;
        /// <summary>
        /// Holds at most one mark per suspect: the line currently drawn and its type. An entry's
        /// line is destroyed through lr_brush before the entry is replaced or removed, as
        /// toggleSuspectCross does.
        /// </summary>
        private Dictionary<SuspectVisual, (ModifiedUILineRenderer, ControllerSuspectLineTypes)> suspect_controller_lines = new Dictionary<SuspectVisual, (ModifiedUILineRenderer, ControllerSuspectLineTypes)>();

        /// <summary>
        /// Rest position of the pen, read in Awake and returned through starting_tool_position.
        /// </summary>
        private Vector3 starting_pen_position;

        private enum PenState
        {
            NONE,
            SELECTED,
            DRAWING,
            COLOUR_CHANGE
        }

        private PenState pen_state = PenState.NONE;

        protected override Vector3 starting_tool_position => starting_pen_position;

        /// <summary>
        /// The offset is zero while lr_brush reports a stroke in progress, and (5, 10) otherwise.
        /// </summary>
        protected override Vector2 tool_offset => lr_brush.drawing ? new Vector2(0, 0) : new Vector2(5, 10);

        protected override void Awake()
        {
            base.Awake();
            // Read after base.Awake has run.
            starting_pen_position = tool_trans.localPosition;
            pen_colour_runner = new CoroutineRunner(this);
            // Applies the first colour to the indicator and the brush, so pen_colours must not be
            // empty when Awake runs.
            setColour(0);
            // lr_brush gets a getter instead of the dictionary's contents, so it sees marks added
            // or removed later.
            lr_brush.setGetters(() => suspect_controller_lines);
        }

        public override void setUpReferences(Canvas _canvas, PlayerInput _player_input)
        {
            base.setUpReferences(_canvas, _player_input);
            lr_brush.setReferences(_canvas);
        }
        
        /// <summary>
        /// The pen cannot be selected while the rubber is selected.
        /// </summary>
        protected override bool canSelect() => !rubber_manager.tool_selected;

        protected override void onToolSelect()
        {
            drawing_group.blocksRaycasts = true;
            lr_brush.setCanDraw(true);
            pen_state = PenState.SELECTED;
            pen_colour_runner.run(checkColourChange());
        }

        protected override void onToolDeselect()
        {
            drawing_group.blocksRaycasts = false;
            lr_brush.setCanDraw(false);
            pen_state = PenState.NONE;
            colour_wheel.stopMousePosCheckAndClose();
        }

        public void onDrawStart()
        {
            if (!tool_selected) return;
            pen_state = PenState.DRAWING;
            // Moves to the active offset and rotates to -125 degrees over 0.35 seconds, using the
            // shared position and rotation runners.
            tool_position_runner.run(CoroutineLibrary.moveTransform(tool_trans, tool_active_offset, .35f, CoroutineExtensions.easeInOutFunc));
            tool_rotation_runner.run(CoroutineLibrary.rotateTransformSmart(tool_trans, -125f, .35f, CoroutineExtensions.easeInOutFunc));
        }

        public void onDrawEnd()
        {
            if (!tool_selected) return;
            pen_state = PenState.SELECTED;
            tool_position_runner.run(CoroutineLibrary.moveTransform(tool_trans, tool_inactive_offset, .35f, CoroutineExtensions.easeInOutFunc));
            tool_rotation_runner.run(CoroutineLibrary.rotateTransformDirection(tool_trans, 215f, .35f, true, CoroutineExtensions.easeInOutFunc));
        }

        public void onColourSelectStart()
        {
            // Mouse following stops so the pen stays put while the wheel is open;
            // onColourSelectEnd restarts it.
            tool_follow_runner.stop();

            colour_wheel.startMousePosCheck();
            // The picked colour is mapped back to the first index in pen_colours that holds an
            // equal colour.
            colour_wheel.setColoursAndOpen(pen_colours, transform.position, (_c) => setColour(pen_colours.FindIndex(0,_clr => (_clr == _c))));
            // A stroke in progress is ended before pen_state changes, so it is not left open while
            // drawing is disabled.
            if (pen_state == PenState.DRAWING) lr_brush.forceDrawEnd();
            pen_state = PenState.COLOUR_CHANGE;
            lr_brush.setCanDraw(false);
        }

        public void onColourSelectEnd()
        {
            if (!tool_selected) return;
            tool_follow_runner.run(followMouse());
            colour_wheel.stopMousePosCheckAndClose();
            pen_state = PenState.SELECTED;
            lr_brush.setCanDraw(true);
        }

        public void changePenColourLeft(InputAction.CallbackContext _context)
        {
            // Adding Count before the modulo keeps the operand non-negative. With 5 colours at
            // index 0, (0 + 5 - 1) % 5 = 4, which wraps to the last colour.
            if (_context.performed && tool_selected) setColour((colour_index + pen_colours.Count - 1) % pen_colours.Count);
        }

        public void changePenColourRight(InputAction.CallbackContext _context)
        {
            // With 5 colours at index 4, (4 + 1) % 5 = 0, which wraps to the first colour.
            if (_context.performed && tool_selected) setColour((colour_index + 1) % pen_colours.Count);
        }

        /// <summary>
        /// Same step as changePenColourRight, but it checks neither input phase nor selection.
        /// </summary>
        public void changePenColourFromTap() => setColour((colour_index + 1) % pen_colours.Count);

        /// <summary>
        /// Passes the base overload a callback and the colour count; each offset it reports is
        /// added to the current index and wrapped.
        /// </summary>
        private IEnumerator checkColourChange() => checkColourChange(_index =>
        {
            setColour((colour_index + _index) % pen_colours.Count);
        }, pen_colours.Count);

        /// <summary>
        /// Does no bounds check: callers must pass 0 to Count - 1. The indicator and the brush are
        /// updated together, so they always show the same colour.
        /// </summary>
        private void setColour(int _colour_index)
        {
            colour_index = _colour_index;
            colour_indicator.color = pen_colours[colour_index];
            lr_brush.changeColour(pen_colours[colour_index]);
        }

        public void clearAll() => lr_brush.clear();

        /// <summary>
        /// Steps a suspect through a cycle: none, cross-out, checkmark, circle, then none again.
        /// The last step happens because asking for CIRCLE when CIRCLE is already drawn removes it
        /// in toggleSuspectCross.
        /// </summary>
        public void cycleSuspectCross(SuspectVisual _visual)
        {
            if (!suspect_controller_lines.ContainsKey(_visual))
            {
                toggleSuspectCross(_visual, ControllerSuspectLineTypes.CROSS_OUT);
            }
            else if (suspect_controller_lines[_visual].Item2 == ControllerSuspectLineTypes.CROSS_OUT)
            {
                toggleSuspectCross(_visual, ControllerSuspectLineTypes.CHECKMARK);
            }
            else
            {
                toggleSuspectCross(_visual, ControllerSuspectLineTypes.CIRCLE);
            }
        }

        /// <summary>
        /// An existing line is always destroyed first. If the same type is asked for again, the
        /// entry is removed (toggled off); if a different type is asked for, a new line replaces
        /// it.
        /// </summary>
        public void toggleSuspectCross(SuspectVisual _suspect, ControllerSuspectLineTypes _wanted)
        {
            if (!suspect_controller_lines.ContainsKey(_suspect)) suspect_controller_lines[_suspect] = (makeLineOfType(_wanted, _suspect), _wanted);
            else
            {
                var tup = suspect_controller_lines[_suspect];
                lr_brush.destroyLine(tup.Item1);
                if (tup.Item2 == _wanted) suspect_controller_lines.Remove(_suspect);
                else suspect_controller_lines[_suspect] = (makeLineOfType(_wanted, _suspect), _wanted);
            }
        }

        private ModifiedUILineRenderer makeLineOfType(ControllerSuspectLineTypes _wanted, SuspectVisual _suspect)
        {
            // Any type without a case here throws ArgumentException.
            return _wanted switch
            {
                ControllerSuspectLineTypes.CROSS_OUT => makeCrossOutLine(_suspect),
                ControllerSuspectLineTypes.CHECKMARK => makeCheckpointLine(_suspect),
                ControllerSuspectLineTypes.CIRCLE => makeCircleLine(_suspect),
                _ => throw new ArgumentException($"No line of type {_wanted} set up!")
            };
        }

        private ModifiedUILineRenderer makeCrossOutLine(SuspectVisual _suspect)
        {
            // Converts the suspect's world position to screen space, then to canvas UI space.
            var pos = canvas.getPositionToUI(Camera.main.WorldToScreenPoint(_suspect.transform.position));
            var half_size = _suspect.rect_trans.sizeDelta * 0.5f;
            // Both points lie on the lower edge. For example, a 200x100 rect at (0,0) gives
            // (-100,-50) and (100,-50). The line uses colour index 2.
            var p1 = pos - new Vector2(half_size.x, half_size.y);
            var p2 = pos + new Vector2(half_size.x, -half_size.y);
            return lr_brush.drawLineAnimated(new List<Vector2>
            {
                p1,
                p2
            }, pen_colours[2]);
        }

        private ModifiedUILineRenderer makeCheckpointLine(SuspectVisual _suspect)
        {
            var pos = canvas.getPositionToUI(Camera.main.WorldToScreenPoint(_suspect.transform.position));
            var half_size = _suspect.rect_trans.sizeDelta * 0.5f;
            // Three points near the lower-right corner. With half size (100,50) at (0,0), these
            // are (40,-45), (55,-70) and (100,-5). The line uses colour index 1.
            var p1 = pos + new Vector2(half_size.x - 60, -half_size.y + 5);
            var p2 = pos + new Vector2(half_size.x - 45, -half_size.y - 20);
            var p3 = pos + new Vector2(half_size.x, -half_size.y + 45);
            return lr_brush.drawLineAnimated(new List<Vector2>
            {
                p1,
                p2,
                p3
            }, pen_colours[1]);
        }

        private ModifiedUILineRenderer makeCircleLine(SuspectVisual _suspect)
        {
            var pos = canvas.getPositionToUI(Camera.main.WorldToScreenPoint(_suspect.transform.position));
            var half_size = _suspect.rect_trans.sizeDelta * 0.5f;
            // The centre is 45 units left of and 3 units above the lower-right corner, and the
            // radius is 30.
            var center = pos + new Vector2(half_size.x - 45, -half_size.y + 3);
            float radius = 30;
            var points = new List<Vector2>();
            // 40 points 9 degrees apart cover 360 degrees. They start at the top, (sin 0, cos 0) =
            // (0,1), and go clockwise.
            for (int i = 0; i < 40; ++i)
            {
                points.Add(center + new Vector2(Mathf.Sin(Mathf.Deg2Rad * i * 9), Mathf.Cos(Mathf.Deg2Rad * i * 9)) * radius);
            }
            // Repeats the first point so the 41-point line closes. It uses colour index 4, so
            // pen_colours needs at least 5 entries.
            points.Add(center + new Vector2(Mathf.Sin(Mathf.Deg2Rad * 0), Mathf.Cos(Mathf.Deg2Rad * 0)) * radius);
            return lr_brush.drawLineAnimated(points, pen_colours[4]);  
        }
        
        public void addFullyDrawnLine(List<Vector2> _points) 
            => lr_brush.addNewFullyDrawnLine(_points);
        
        public bool hasAnyLine() => lr_brush.line_count > 0;
        
        /// <summary>
        /// lr_brush redraws the saved lines and hands the saved suspect mark types to
        /// load_suspect_lines.
        /// </summary>
        public void setUpSave() 
            => lr_brush.drawLinesFromSave(_s => load_suspect_lines.Invoke(_s));
    }
}
