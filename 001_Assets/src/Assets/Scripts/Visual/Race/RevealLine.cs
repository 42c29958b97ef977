/*
 * Draws an animated line between two UI points, with an arrowhead that fades in and rides the tip.
 * makeLine builds the points and hides them, then reveals them along an eased 0.35 s pass. When
 * the ends share an x or a y the points form a straight run; otherwise they follow a quadratic
 * Bezier bent through the corner (from.x, to.y). destroyLine hides the points back toward the
 * start over 0.15 s, fades the arrowhead, and then destroys the object.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Bezier;
using GaldeRex.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
    public class RevealLine : AdvancedUILineRenderer
    {
        [Header("Reveal Line Settings")]
        [SerializeField] private Image arrow_point;

        private CoroutineRunner line_runner;
        private CoroutineRunner arrowhead_runner;

        /// <summary>
        /// The runners are created here, so destroyLine must not be called before makeLine.
        /// </summary>
        public void makeLine(Vector2 _from, Vector2 _to, Color _colour)
        {
            line_runner = new CoroutineRunner(this);
            arrowhead_runner = new CoroutineRunner(this);

            color = _colour;
            // The arrowhead takes the line colour with alpha 0 and is faded to full over 0.15 s.
            arrow_point.color = new Color(_colour.r, _colour.g, _colour.b, 0f);

            // When x or y match, the corner control point would land on an endpoint, so a straight
            // interpolation is used instead.
            if (_from.x == _to.x || _from.y == _to.y)
            {
                setPoints(getStraightLinePoints(_from, _to, 100));
            }
            else
            {
                setPoints(BezierCurve.Bezier2D(100, _from, new Vector2(_from.x, _to.y), _to)
                .Select(_v => new Vector2(_v.x, _v.y)).ToList());
            }

            makeLineInvisible();
            arrowhead_runner.run(arrow_point.fade(1f, 0.15f, CoroutineExtensions.easeInOutFunc));
            line_runner.run(drawLine(0.35f));
        }

        private List<Vector2> getStraightLinePoints(Vector2 _start, Vector2 _end, int _precision)
        {
            List<Vector2> line_points = new List<Vector2>();

            Vector2 direction = _end - _start;

            for (int i = 0; i < _precision; i++)
            {
                // Point i lies i/precision of the way along, so with precision 100, i = 25 gives
                // start + 0.25 * direction. The loop stops at 99/100, so the end is added
                // separately, giving precision + 1 points.
                line_points.Add(_start + (direction * ((float)i / _precision)));
            }

            line_points.Add(_end);

            return line_points;
        }

        private IEnumerator drawLine(float _duration)
        {
            float time = 0f;

            int total_points = points.Count;
            int last_point = 0;

            while (time < _duration)
            {
                // Eased progress is scaled to a point count and rounded up. With 101 points at
                // eased 0.5, current_point is ceil(50.5) = 51, so the points from last_point up to
                // 50 become visible this frame.
                int current_point = Mathf.CeilToInt((total_points) * (CoroutineExtensions.easeInOutFunc(time / _duration)));

                for (int i = last_point; i < current_point; i++)
                {
                    addVisiblePoint(i);
                }

                last_point = current_point;

                // The arrow sits on the newest point and is turned so its up axis follows the last
                // segment; index 0 is skipped because it has no previous point.
                if(current_point > 0 && current_point < points.Count)
                {
                    arrow_point.transform.localPosition = points[current_point];
                    arrow_point.transform.localEulerAngles = new Vector3(0f, 0f, Vector2.SignedAngle(Vector2.up, points[current_point] - points[current_point - 1]));
                }

                time += Time.deltaTime;

                yield return null;
            }
        }

        public void destroyLine()
        {
            arrowhead_runner.run(arrow_point.fade(0f, 0.1f, CoroutineExtensions.easeInOutFunc));
            line_runner.run(destroyLine(0.15f));
        }

        private IEnumerator destroyLine(float _duration)
        {
            float time = 0f;

            int total_points = points.Count;
            int last_point = total_points;

            while (time < _duration)
            {
                // Mirror of the reveal: the visible count falls from total_points toward 0 as
                // eased progress rises, and each frame hides only the points past the new count.
                int current_point = total_points - Mathf.CeilToInt((total_points) * (CoroutineExtensions.easeInOutFunc(time / _duration)));

                for (int i = last_point; i > current_point; i--)
                {
                    addInvisiblePoint(i);
                    refreshVertices();
                }

                last_point = current_point;

                if (current_point > 0 && current_point < points.Count)
                {
                    arrow_point.transform.localPosition = points[current_point];
                    arrow_point.transform.localEulerAngles = new Vector3(0f, 0f, Vector2.SignedAngle(Vector2.up, points[current_point] - points[current_point - 1]));
                }

                time += Time.deltaTime;

                yield return null;
            }

            // The object removes itself after the pass, so the owner only needs to call
            // destroyLine.
            Destroy(gameObject);
        }
    }
}
