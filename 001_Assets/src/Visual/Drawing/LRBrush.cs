/*
 * Lets the player draw freehand strokes as UI line objects, then erase them, recolour them
 * mid-stroke and persist them in the case save. A left press creates a line through makeNewLine
 * and starts the drawMousePosition coroutine, which extends current_line each frame the pointer
 * moves. stopDrawing ends the coroutine and moves current_line into lines, which is the list that
 * erasing, clearing and saving all work on. Saving only happens when GameHandler reports the scene
 * as "GameScene". Preset lines come from drawLineAnimated and are flagged as special so the eraser
 * leaves them alone, and the preset getter supplied through setGetters is read when the whole save
 * is rebuilt.
 */
using Audio;
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Unity;
using GaldeRex.Extensions.Vector;
using GaldeRex.Maybe;
using GaldeRex.Serializable;
using Save;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace Visual.Drawing
{
    public class LRBrush : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Header("References"), SerializeField] private Canvas canvas;
        [SerializeField] private RectTransform lines_parent;
        [SerializeField] private PenManager pen_manager;

        [Header("Prefabs"), SerializeField] private ModifiedUILineRenderer line_prefab;

        [Header("Events")]
        [SerializeField] private UnityEvent on_draw_start;
        [SerializeField] private UnityEvent on_draw_end, on_pen_end, on_colour_change_start, on_colour_change_end;

        /// <summary>
        /// Holds the stroke being drawn, or nothing when no stroke is active; a line sits here
        /// until stopDrawing or changeColour moves it into lines.
        /// </summary>
        private Maybe<ModifiedUILineRenderer> current_line = new Maybe<ModifiedUILineRenderer>();
        /// <summary>
        /// Committed lines only; eraseAtMousePos, clear and resetLineSaves operate on this list,
        /// not on the in-progress line.
        /// </summary>
        private List<ModifiedUILineRenderer> lines = new List<ModifiedUILineRenderer>();
        private bool can_draw;
        private Color32 brush_colour = Color.white;
        private bool drawing_with_touch = false;
        private Maybe<Vector2Int> previous_pos = new Maybe<Vector2Int>();
        private CoroutineRunner drawing_runner;
        /// <summary>
        /// Supplies the preset suspect lines for resetLineSaves; it must be set through setGetters
        /// before a save rebuild runs in "GameScene", because it is invoked without a null check.
        /// </summary>
        private Func<Dictionary<SuspectVisual, (ModifiedUILineRenderer, ControllerSuspectLineTypes)>> get_preset_lines;
        public int line_count { get { return lines.Count; } }
        /// <summary>
        /// Depends on drawing_runner, so it is only valid after Awake has run.
        /// </summary>
        public bool drawing => drawing_runner.is_running;
        public Vector2 mouse_pos
        {
            // Reads the first touch when the current stroke was started by touch, and the generic
            // pointer otherwise; either position is converted into canvas UI space.
            get
            {
                if (!drawing_with_touch)
                {
                    return canvas.getPositionToUI(Pointer.current.position.ReadValue());
                }

                return canvas.getPositionToUI(Touchscreen.current.touches[0].position.ReadValue());
            }
        }
           
        private void Awake()
        {
            drawing_runner = new CoroutineRunner(this);
        }

        public void setReferences(Canvas _canvas)
        {
            canvas = _canvas;
        }

        public void setGetters(Func<Dictionary<SuspectVisual, (ModifiedUILineRenderer, ControllerSuspectLineTypes)>> _preset_lines)
        {
            get_preset_lines = _preset_lines;
        }

        /// <summary>
        /// Toggling the flag during a stroke ends and commits that stroke, whichever value is
        /// passed.
        /// </summary>
        public void setCanDraw(bool _true = true)
        {
            can_draw = _true;
            if (drawing) stopDrawing();
        }

        /// <summary>
        /// With no stroke in progress this only stores the colour for the next line. Mid-stroke it
        /// commits the current segment and starts a new line seeded with two copies of the last
        /// point, so the running coroutine keeps extending the new line in the new colour without a
        /// visible gap. This path records the line in case notes but does not call saveGame.
        /// </summary>
        public void changeColour(Color _colour)
        {
            brush_colour = _colour;
            if (current_line.is_some)
            {
                Vector2 _last_pos;
                var _points = current_line.value.getPoints();
                _last_pos = _points[_points.Count - 1];

                lines.Add(current_line.value);
                if (GameHandler.instance.current_scene == "GameScene")
                    GameHandler.State.getCaseNotes().lines_data.tryAddLine(current_line.value);
                makeNewLine();
                current_line.value.setPoints(new List<Vector2>() { _last_pos, _last_pos});
                current_line.value.setDotImage(_last_pos, brush_colour);
            }
        }

        /// <summary>
        /// Destroys the committed lines through the destroyAll extension; the in-progress line is
        /// not in this list and the case save is not touched here.
        /// </summary>
        public void clear()
        {
            lines.destroyAll();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The middle button is reserved for the colour-change gesture and never starts a
            // stroke.
            if (eventData.button == PointerEventData.InputButton.Middle)
            {
                on_colour_change_start.Invoke();
                return;
            }

            if (eventData.button != PointerEventData.InputButton.Left) return;
            // A press during an active stroke never starts a second line; on a touchscreen, a
            // second finger held down while the stroke continues asks the pen manager to change
            // colour.
            if (drawing)
            {
                if (drawing_with_touch && Pointer.current == Touchscreen.current)
                {
                    if(Touchscreen.current.touches[1].isInProgress) 
                        pen_manager.changePenColourFromTap();
                }

                return;
            }
            // Recorded before the coroutine starts so that mouse_pos reads from the right device
            // for the whole stroke.
            drawing_with_touch = Pointer.current == Touchscreen.current;
            on_draw_start.Invoke();
            makeNewLine();
            drawing_runner.run(drawMousePosition());
        }

        private void makeNewLine()
        {
            // Overwrites current_line without committing it, so callers must store or drop the
            // previous line first.
            current_line = Instantiate(line_prefab, lines_parent).maybe();
            current_line.value.color = brush_colour;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // While the primary touch is still down, the release is ignored and the stroke
                // stays locked to that finger.
                if (drawing_with_touch)
                {
                    if (Touchscreen.current != null && Touchscreen.current.primaryTouch.ReadValue().isInProgress)
                    {
                        //Locks on one touch input
                        return;
                    }

                    drawing_with_touch = false;
                }

                stopDrawing();
                return;
            }

            if (eventData.button == PointerEventData.InputButton.Right)
            {
                // stopDrawing already commits the line and resets these fields; the explicit
                // resets also cover a right release made when no stroke is running.
                if (drawing) stopDrawing();
                current_line = new Maybe<ModifiedUILineRenderer>();
                previous_pos = new Maybe<Vector2Int>();
                on_pen_end.Invoke();
                return;
            }

            if (eventData.button == PointerEventData.InputButton.Middle)
            {
                on_colour_change_end.Invoke();
                return;
            }

        }

        public void forceDrawEnd()
        {
            stopDrawing();
        }

        /// <summary>
        /// Safe to call with no stroke active: the sound stops and on_draw_end fires, but nothing
        /// is committed. A committed line is written to case notes, and the game is saved only in
        /// "GameScene".
        /// </summary>
        private void stopDrawing()
        {
            AudioHandler.Atmo.stopAtmoIfPlaying(Atmo.PEN_SCRIBLLES);
            on_draw_end.Invoke();
            drawing_runner.stop();
            if (current_line.is_some)
            {
                lines.Add(current_line.value);

                if (GameHandler.instance.current_scene == "GameScene")
                {
                    GameHandler.State.getCaseNotes().lines_data.tryAddLine(current_line.value);
                    GameHandler.instance.saveGame();
                }
            }
            current_line = new Maybe<ModifiedUILineRenderer>();
            previous_pos = new Maybe<Vector2Int>();
        }

        /// <summary>
        /// Runs until drawing_runner.stop is called. The scribble sound plays only on frames where
        /// the pointer moved and stops on any still frame. The local previous_pos hides the field
        /// of the same name.
        /// </summary>
        private IEnumerator drawMousePosition()
        {
            startDrawLine(mouse_pos);
            Vector2 previous_pos = mouse_pos;

            while (true)
            {
                Vector2 mouse_position = mouse_pos;
                
                if (mouse_position != previous_pos)
                {
                    drawToRT(mouse_position);
                    previous_pos = mouse_position;
                    if(!AudioHandler.Atmo.isAtmoPlaying(Atmo.PEN_SCRIBLLES))
                            AudioHandler.Atmo.playAtmoAsSfx(Atmo.PEN_SCRIBLLES);
                }
                else
                    AudioHandler.Atmo.stopAtmoIfPlaying(Atmo.PEN_SCRIBLLES);
                yield return null;
            }
        }

        /// <summary>
        /// Seeds the line with two points one unit apart vertically, so that a single click still
        /// produces a segment of nonzero length. _force bypasses can_draw for scripted drawing.
        /// </summary>
        private void startDrawLine(Vector2 _mouse_pos, bool _force = false)
        {
            if (!can_draw && !_force) return;
            if (current_line.is_some)
            {
                current_line.value.setPoints(_mouse_pos.makeListFromItem().@add(_mouse_pos + new Vector2(0, 1), 1));
                current_line.value.setDotImage(_mouse_pos, brush_colour);
            }
        }

        private void drawToRT(Vector2 _mouse_pos, bool _force = false)
        {
            if (!can_draw && !_force) return;
            if (current_line.is_some)
            {
                current_line.value.addPointWithIntermidiate(_mouse_pos, 5f);
            }
        }

        /// <summary>
        /// Temporarily sets drawing_with_touch so that mouse_pos samples the right device, then
        /// clears it again. The probe is shifted into each line's local space by subtracting the
        /// line's anchoredPosition. ToList materialises the matches before removal so that lines is
        /// not modified while being enumerated. The method returns true if any point was hidden,
        /// even when no line ended up fully erased and destroyed.
        /// </summary>
        public bool eraseAtMousePos(float _rubber_radius, bool _with_touch)
        {
            drawing_with_touch = _with_touch;
            Vector2 erase_pos = mouse_pos;
            bool erased_something = false;

            lines.Where(_l => checkErase(_l, erase_pos - _l.rectTransform.anchoredPosition, _rubber_radius, () => { erased_something = true; }))
                       .ToList()
                       .ForEach(_l =>
                       {
                           Destroy(_l.gameObject);
                           lines.Remove(_l);
                       });
            drawing_with_touch = false;

            return erased_something;
        }

        /// <summary>
        /// Hides every point within the radius; for example, with a radius of 10 a point 8 units
        /// away is hidden and one 12 away is kept. Vertices are only rebuilt when something
        /// changed. The return value means the whole line is invisible, so a line that was already
        /// fully hidden also qualifies. Preset lines are never touched.
        /// </summary>
        private bool checkErase(ModifiedUILineRenderer _line, Vector2 _probe_pos, float _rubber_radius, Action _on_erase_part)
        {
            if (_line.special_preset) return false;
            var _points = _line.getPoints();
            bool _has_been_erased = false;
            for (int _i = 0; _i < _points.Count; _i++)
            {
                if (Vector2.Distance(_points[_i], _probe_pos) <= _rubber_radius)
                {
                    _line.setInvisiblePoints(_i);
                    _has_been_erased = true;
                }
            }

            if (_has_been_erased)
            {
                _line.refreshVertices();
                _on_erase_part();
            }

            return _line.isAllInvisible();
        }

        private bool pointInsideLine(List<Vector2> _points, Vector2 _probe_pos, float _rubber_radius)
        {
            for (int _i = 0; _i < _points.Count; _i++)
            {
                if (Vector2.Distance(_points[_i], _probe_pos) <= _rubber_radius)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the whole line save from the remaining lines rather than removing a single
        /// entry.
        /// </summary>
        public void destroyLine(ModifiedUILineRenderer _line)
        {
            lines.Remove(_line);
            Destroy(_line.gameObject);
            resetLineSaves();
        }


        /// <summary>
        /// Swaps brush_colour so that makeNewLine tints the line, and flags the line as a special
        /// preset so the eraser skips it. The line is returned immediately, while its reveal
        /// animation runs on a coroutine owned by the line.
        /// </summary>
        public ModifiedUILineRenderer drawLineAnimated(List<Vector2> _points, Color _colour)
        {
            var _prev_col = brush_colour;
            brush_colour = _colour;
            makeNewLine();
            var _line = current_line.value;
            _line.setSpecialPreset();
            CoroutineLibrary.start(drawLineAnimation(_line, _points, 0.15f, _prev_col), _line);
            return _line;
        }

        /// <summary>
        /// Builds the full geometry synchronously, then calls stopDrawing, which commits and saves
        /// the line and also stops any stroke the user had in progress. The reveal then works from
        /// the hidden line.
        /// </summary>
        private IEnumerator drawLineAnimation(ModifiedUILineRenderer _line, List<Vector2> _points, float _duration, Color _previous_colour)
        {
            startDrawLine(_points[0], true);
            for (int _i = 1; _i < _points.Count; _i++) drawToRT(_points[_i], true);
            stopDrawing();
            _line.makeAllPointsInvisible();
            brush_colour = _previous_colour;
            float _t = 0;
            int _total_points = _line.getPoints().Count;
            int _last_point = 0;
            while(_t < _duration)
            {
                // The visible count is the eased time fraction times the point count, rounded up;
                // with 40 points and an eased value of 0.5, points 0 to 19 become visible.
                int _new_last_point = Mathf.CeilToInt(_total_points * (_t / _duration).easeInOutFunc());

                for (int _i = _last_point; _i < _new_last_point; _i++) _line.makePointVisible(_i);

                _last_point = _new_last_point;
                _t += Time.deltaTime;
                yield return null;
            }
            // Time steps rarely land exactly on _duration, so any points still hidden when the
            // loop exits are shown here.
            for (int _i = _last_point; _i < _total_points; _i++) _line.makePointVisible(_i);
        }
       
        /// <summary>
        /// Draws a red line, whatever the brush colour, seeded from the first point with a one-unit
        /// horizontal offset; _points must hold at least one entry. The line is added to lines but
        /// is not written to the save here.
        /// </summary>
        public void addNewFullyDrawnLine(List<Vector2> _points)
        {
            var _new_line = Instantiate(line_prefab, lines_parent);
            _new_line.setPoints(new List<Vector2>() { _points[0], _points[0] + new Vector2(1, 0) });
            _new_line.color = Color.red;
            _new_line.setDotImage(_points[0], Color.red);
               
            for (int _i = 1; _i < _points.Count; _i++)
            {
                _new_line.addPointWithIntermidiate(_points[_i], 3f);
            }

            lines.Add(_new_line);
        }

        /// <summary>
        /// Replaces the stored line data with a fresh snapshot of every committed line plus the
        /// preset lines, then saves, and only in "GameScene".
        /// </summary>
        public void resetLineSaves()
        {
            if (GameHandler.instance.current_scene == "GameScene")
            {
                GameHandler.State.getCaseNotes().lines_data = new LinesSave(lines, get_preset_lines());
                GameHandler.instance.saveGame();
            }
        }

        /// <summary>
        /// Recreates each saved line under lines_parent and adds it to lines. Saved suspect lines,
        /// if any, are deserialised into a Roles-keyed map and handed to the caller rather than
        /// drawn here. Nothing happens when there are no case notes.
        /// </summary>
        public void drawLinesFromSave(Action<Dictionary<Roles, ControllerSuspectLineTypes>> _on_preset_save)
        {
            if (GameHandler.State.case_notes.is_some)
            {
                var _lines_data = GameHandler.State.getCaseNotes().lines_data;
                for (int _i = 0; _i < _lines_data.lines_data.Count; _i++)
                {
                    var _new_line = Instantiate(line_prefab, lines_parent);
                    _new_line.setUpFromSave(_lines_data.lines_data[_i]);
                    lines.Add(_new_line);
                }

                if (_lines_data.suspect_lines != null && _lines_data.suspect_lines.Count > 0)
                    _on_preset_save(_lines_data.suspect_lines.unserialize<Roles, ControllerSuspectLineTypes>());
            }
        }
    }
}
