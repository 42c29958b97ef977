/*
 * Paints pointer strokes into a pixel buffer through RTDrawer. A left press starts a coroutine
 * that stamps a circle whenever the pointer moves. If the jump from the last stamped pixel exceeds
 * brush_radius times line_tolerance, a line stamp fills the gap. A left or right release stops the
 * coroutine and forgets the last pixel, so the next stroke does not join onto the previous one.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Unity;
using GaldeRex.Extensions.Vector;
using GaldeRex.Maybe;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace Visual.Drawing
{
    public class RTBrush : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Header("References"), SerializeField] private Canvas canvas;
        [SerializeField] private RTDrawer drawer;

        [Header("Settings"), SerializeField] private int brush_radius = 4;
        [SerializeField, Range(0, 2)] private float line_tolerance = 1f;

        [Header("Events"), SerializeField] private UnityEvent on_draw_start, on_draw_end, on_pen_end;

        private bool can_draw;
        private Color32 brush_colour = Color.white;
        /// <summary>
        /// The last pixel stamped in the current stroke, in texture coordinates; it is empty at the
        /// start of each stroke.
        /// </summary>
        private Maybe<Vector2Int> previous_pos = new Maybe<Vector2Int>();
        private CoroutineRunner drawing_runner;
        public bool drawing => drawing_runner.is_running;
        /// <summary>
        /// Always reads the generic pointer; unlike the line brush, it has no touch-specific path.
        /// </summary>
        public Vector2 mouse_pos => canvas.getPositionToUI(Pointer.current.position.ReadValue());

        private void Awake()
        {
            drawing_runner = new CoroutineRunner(this);
        }

        public void setCanDraw(bool _true = true)
        {
            can_draw = _true;
        }

        public void changeColour(Color _colour)
        {
            brush_colour = _colour;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            on_draw_start.Invoke();
            drawing_runner.run(drawMousePosition());
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                on_draw_end.Invoke();
                drawing_runner.stop();
                previous_pos = new Maybe<Vector2Int>();
                return;
            }

            if (eventData.button == PointerEventData.InputButton.Right)
            {
                drawing_runner.stop();
                previous_pos = new Maybe<Vector2Int>();
                on_pen_end.Invoke();
                return;
            }

        }

        /// <summary>
        /// Stamps once at the press position and then only on frames where the position changed, so
        /// holding still adds no work.
        /// </summary>
        private IEnumerator drawMousePosition()
        {
            drawToRT(mouse_pos);
            Vector2 previous_pos = mouse_pos;

            while (true)
            {
                Vector2 mouse_position = mouse_pos;

                if (mouse_position != previous_pos)
                {
                    drawToRT(mouse_position);
                    previous_pos = mouse_position;
                }

                yield return null;
            }
        }

        /// <summary>
        /// The UI position is shifted by a fixed offset into texture coordinates; for example, (10,
        /// -20) becomes pixel (1930, 1060). The circle is always stamped. The bridging line is only
        /// added when the gap exceeds brush_radius * line_tolerance: with radius 4 and tolerance 1,
        /// a 6-pixel jump is bridged but a 3-pixel jump is not.
        /// </summary>
        private void drawToRT(Vector2 _mouse_pos)
        {
            if (!can_draw) return;
            var _pix = _mouse_pos.toVector2Int() + new Vector2Int(1920, 1080);
            var _new_previous = _pix;

            drawer.stampCircleBrush(brush_radius, _pix, brush_colour);

            if (previous_pos.is_some)
            {
                if ((previous_pos.value - _pix).magnitude > brush_radius * line_tolerance)
                    drawer.stampLineBrush(previous_pos.value, _pix, brush_radius, brush_colour);
            }

            previous_pos = _new_previous.maybe();
        }
    }
}
