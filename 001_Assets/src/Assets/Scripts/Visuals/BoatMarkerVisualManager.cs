/*
 * Animates a UI boat marker over a board of cells. setUp stores the cell-to-position converter and
 * offset, fades the image in and starts an idle bob. moveBoat sends the marker along a cubic
 * Bezier path to a new cell; the rotation follows the direction of travel and the image briefly
 * flips. When the move ends, the marker resumes the idle or the active animation, whichever was
 * last requested during the move. Four runners split the work into movement, rotation, scale and
 * target calculation. setUp must run before any other call, since it creates the runners and the
 * converter.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using static GaldeRex.Coroutines.CoroutineExtensions;

namespace Visual
{
    public class BoatMarkerVisualManager : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private Image boat_image;
        [SerializeField]
        private GaldeRex.Mono.SplineHandler spline_handler;
        /// <summary>
        /// One runner per animated channel, so a new movement, rotation or scale coroutine is
        /// handed only to the runner for that channel.
        /// </summary>
        private CoroutineRunner rotation_runner;
        private CoroutineRunner movement_runner;
        private CoroutineRunner scale_runner;
        private MultiCoroutineRunner target_calc_runner;
        /// <summary>
        /// Added to every converted cell position, so the marker rests beside the cell point
        /// instead of on it.
        /// </summary>
        private Vector2 offset;
        private Func<Vector2Int, Vector2> get_true_pos;
        /// <summary>
        /// Resting point for the current cell; the idle bob, the active swing and the flip
        /// thresholds are all measured from it.
        /// </summary>
        private Vector2 base_position;
        private Vector2Int board_pos;
        /// <summary>
        /// Set for the length of a move so the start-animation calls only record a request instead
        /// of overriding the path.
        /// </summary>
        private bool moving_boat = false;
        private System.Random random = GaldeRex.Extensions.Random.RandomExtensions.freshRandom();
        /// <summary>
        /// Starts true, so a move that finishes before any start call returns to idle.
        /// </summary>
        private bool wants_idle = true;
        /// <summary>
        /// Written by changeTargetPosAxis and read every frame by activeAnimation and
        /// scaleActiveAnimation.
        /// </summary>
        private Vector2 target_position;
        /// <summary>
        /// Written each frame by calculateWantedRotation and read through a lambda by the rotation
        /// coroutine started in moveBoat.
        /// </summary>
        private float target_rotation;
        public RectTransform rect_trans => transform as RectTransform;

        //Initialisation
        public void setUp(Func<Vector2Int, Vector2> _converter, Vector2Int _start_position, Vector2 _offset)
        {
            rotation_runner = new CoroutineRunner(this);
            movement_runner = new CoroutineRunner(this);
            scale_runner = new CoroutineRunner(this);
            target_calc_runner = new MultiCoroutineRunner(this);

            offset = _offset;
            get_true_pos = _converter;
            board_pos = _start_position;
            // Example: a converted cell at (120, 80) with offset (40, 0) gives base_position (160,
            // 80).
            base_position = get_true_pos(_start_position) + offset;

            //visual
            CoroutineLibrary.start(CoroutineLibrary.fade(boat_image, 1f, 0.5f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc), this);

            rect_trans.localPosition = base_position;
            startIdleAnimation();
        }


        //Logic
        public void moveBoat(Vector2Int _position)
        {
            // A move to the same cell builds no path and leaves all state untouched.
            if (board_pos == _position)
                return;

            // The path must be built before board_pos is overwritten, because
            // getCurveMovementToPosition compares the old cell with the new one to pick a
            // horizontal or vertical curve.
            Vector3[] points = getCurveMovementToPosition(_position);
            board_pos = _position;
            base_position = get_true_pos(_position) + offset;

            moving_boat = true;
            movement_runner.run(CoroutineLibrary.addCallback(CoroutineLibrary.moveTransformAlongLine(rect_trans, points.ToList(), 2.2f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),
            () =>
            {
                moving_boat = false;
                if (wants_idle)
                    startIdleAnimation();
                else
                    startActiveAnimation();
            }));

            // True when the destination lies to the right of the marker's current x, e.g. x 100
            // heading to base x 300; it picks both the mirrored scale and the reference axis for
            // the rotation.
            bool right = rect_trans.localPosition.x < base_position.x;
            target_calc_runner.run(
                calculateWantedRotation(right)
            );

            // The target is read through a lambda on each step, so the rotation keeps chasing the
            // per-frame direction computed by target_calc_runner.
            rotation_runner.run(StaticHelper.rotateTransformToSmartMovingTarget(rect_trans, () => { return target_rotation; }, 2.2f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
            // Flip for 0.6s, hold for 1s, then unflip for 0.6s: 2.2s in all, the same length as
            // the path movement.
            scale_runner.run(CoroutineLibrary.addCallback(CoroutineLibrary.scaleTransform(rect_trans, right ? new Vector2(-1, 1) : new Vector2(1, 1), 0.6f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),
            () =>
            {
                scale_runner.run(CoroutineLibrary.wait(1f, () =>
                {
                    scale_runner.run(CoroutineLibrary.scaleTransform(rect_trans, 1f, 0.6f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
                }));
            }));
        }

        /// <summary>
        /// Each frame takes the displacement since the previous frame and measures its signed angle
        /// from the reference axis, clamped to ±65°. Example: moving up and left by (-1, 1) against
        /// Vector2.left gives -45°.
        /// </summary>
        private IEnumerator calculateWantedRotation(bool _inversed_scale)
        {
            Vector3 prev_pos = rect_trans.localPosition;
            // Seeded with the current z before the first yield, so the first read by the rotation
            // coroutine does not take a stale target.
            target_rotation = rect_trans.localEulerAngles.z;
            while (true)
            {
                yield return null;
                var diff = rect_trans.localPosition - prev_pos;
                target_rotation = Mathf.Clamp(Vector2.SignedAngle(_inversed_scale ? Vector2.right : Vector2.left, diff), -65f, 65f);
                prev_pos = rect_trans.localPosition;
            }
        }

        /// <summary>
        /// The control points sit halfway along the dominant axis, so the path leaves along the
        /// start row or column and arrives along the destination row or column. Example: cell (0,0)
        /// to (3,1) has dx 3 ≥ dy 1, so it is horizontal. Equal distances also take the horizontal
        /// branch.
        /// </summary>
        private Vector3[] getCurveMovementToPosition(Vector2Int _position)
        {
            var true_pos = get_true_pos(_position) + offset;
            Vector2 midPoint, node2;

            // Determine if the movement is more horizontal or vertical
            if (Mathf.Abs(board_pos.x - _position.x) >= Mathf.Abs(board_pos.y - _position.y))
            {
                // Horizontal movement
                midPoint = new Vector2((base_position.x + true_pos.x) / 2f, base_position.y);
                // Control points use base_position, the old cell's resting point, while the curve
                // starts at the live position, which may sit part-way through a bob.
                node2 = new Vector2((base_position.x + true_pos.x) / 2f, true_pos.y);
            }
            else
            {
                // Vertical movement
                midPoint = new Vector2(base_position.x, (base_position.y + true_pos.y) / 2f);
                node2 = new Vector2(true_pos.x, (base_position.y + true_pos.y) / 2f);
            }

            // Sampled into 100 points that moveTransformAlongLine follows.
            return GaldeRex.Extensions.Bezier.BezierCurve.CubicBezierCurve(rect_trans.localPosition, midPoint, node2, true_pos, 100);
        }

        //Idle Animations
        public void startIdleAnimation()
        {
            // During a move this only records the request; the callback in moveBoat starts it when
            // the path ends.
            if (moving_boat)
            {
                wants_idle = true;
                return;
            }

            movement_runner.run(idleMovement());

            rotation_runner.run(idleRotation());

            // Scales back to 1, undoing any mirror left by a move or by the active animation.
            scale_runner.run(CoroutineLibrary.scaleTransform(rect_trans, 1f, 0.35f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));

            // Stopping the target coroutines freezes target_rotation and target_position, which
            // idle does not read.
            target_calc_runner.stop();
        }

        private IEnumerator idleMovement()
        {
            while (true)
            {
                // Bobs 4 units above and below the resting point; the random 2–2.15s legs keep the
                // motion from looking mechanical.
                yield return CoroutineLibrary.moveTransform(rect_trans, base_position + new Vector2(0f, 4), random.nextFloat(2f, 2.15f), GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
                yield return CoroutineLibrary.moveTransform(rect_trans, base_position - new Vector2(0f, 4), random.nextFloat(2f, 2.15f), GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
            }
        }

        private IEnumerator idleRotation()
        {
            while (true)
            {
                // Rocks between -1.5° and 1.5° with slightly randomised leg times.
                yield return CoroutineLibrary.rotateTransformSmart(rect_trans, -1.5f, random.nextFloat(1.8f, 1.95f), GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
                yield return CoroutineLibrary.rotateTransformSmart(rect_trans, 1.5f, random.nextFloat(1.8f, 1.95f), GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
            }
        }

        //Active
        public void startActiveAnimation()
        {
            if (moving_boat)
            {
                wants_idle = false;
                return;
            }

            // x swings between base.x - 2*offset.x and base.x over 6.4s legs, and y between base.y
            // + 12 and base.y - 12 over 2s legs; the different periods give a drifting loop.
            target_calc_runner.run(
                changeTargetPosAxis(_x => target_position.x = _x, 6.4f, offset.x * 2, 0, true),
                changeTargetPosAxis(_y => target_position.y = _y, 2f, -12f, 12f, false)
            );

            movement_runner.run(activeAnimation());

            scale_runner.run(scaleActiveAnimation());
        }
        private IEnumerator activeAnimation()
        {
            // Seeded with the current position so the first frames do not jump to a stale target.
            target_position = rect_trans.localPosition;
            while (true)
            {
                yield return null;
                rect_trans.localPosition = target_position;
            }
        }

        private IEnumerator scaleActiveAnimation()
        {
            // Example: offset.x 50 and base.x 300 give min_flip 215 and max_flip 285. The x swing
            // covers 200–300, so the image mirrors near the far end and flips back near base.
            float min_flip = base_position.x - (offset.x * 2 - 15);
            float max_flip = base_position.x - 15;
            bool scaled_left = true;
            while (true)
            {
                if (scaled_left && target_position.x < min_flip)
                {
                    scaled_left = false;

                    // Yielding the scale coroutine waits for the 0.95s flip to finish before the
                    // thresholds are checked again.
                    yield return CoroutineLibrary.scaleTransform(rect_trans, new Vector2(-1, 1), 0.95f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
                }
                else if (!scaled_left && target_position.x > max_flip)
                {
                    scaled_left = true;

                    yield return CoroutineLibrary.scaleTransform(rect_trans, 1f, 0.95f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc);
                }
                else
                    yield return null;
            }
        }

        /// <summary>
        /// Eases one axis from x to a target on alternating sides of base_position, one leg per
        /// _duration. The target is rebuilt from base_position at the start of each leg.
        /// </summary>
        private IEnumerator changeTargetPosAxis(Action<float> _set_pos, float _duration, float _left_diff, float _right_diff, bool _x)
        {
            float x = _x ? rect_trans.localPosition.x : rect_trans.localPosition.y;
            bool left = true;
            while (true)
            {
                // Example: with _left_diff -12, base.y 80 gives a first target of 92, then 68 with
                // _right_diff 12.
                float target = (_x ? base_position.x : base_position.y) - (left ? _left_diff : _right_diff);
                float diff = target - x;

                float e = 0f;
                while (e < _duration)
                {
                    e += Time.deltaTime;

                    _set_pos(x + GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc(e / _duration) * diff);
                    yield return null;
                }

                // Snaps the start of the next leg to the exact target, whatever overshoot the last
                // frame's elapsed time caused.
                x = target;
                left = !left;
            }
        }
    }
}
