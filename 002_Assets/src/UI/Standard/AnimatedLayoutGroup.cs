/*
 * Places the laid-out children of this object in a single row or column and moves them there.
 * Update polls, if check_on_update is set, either the child count or the full child order; on a
 * change, forceUpdate stores the count and setLayout recomputes calculated_dist and the target
 * positions. It then either snaps the children there or starts one movement coroutine per child,
 * after stopping all running ones. forceUpdateSequential computes the same targets but starts the
 * moves one by one from a single coroutine. moving_coroutines and sequential_layout_coroutine are
 * the state shared by both paths, so that only one movement runs per child.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.EventSystems;

using Child_Move_Info = System.ValueTuple<UnityEngine.Transform, UnityEngine.Vector3>;

namespace GaldeRex.UI {

    /// <summary>
    /// Lays its children out in one row (or column), a fixed distance apart, aligned inside its rect,
    /// and moves them to their places with an animation whenever the children change.
    /// </summary>
    [AddComponentMenu("GaldeRex/UI/Animated Layout Group")]
    public class AnimatedLayoutGroup : UIBehaviour {
        /// <summary>
        /// Picks the main axis: x for a row, y for a column.
        /// </summary>
        public enum LayoutDirection { HORIZONTAL, VERTICAL }

        [Header("Animation")]
        [SerializeField] protected bool animate = true;
        /// <summary>
        /// Duration passed to moveTransform for each child's move.
        /// </summary>
        [SerializeField] protected float movement_duration = 0.4f;

        [Header("Settings")]
        [SerializeField] protected bool check_on_update = true;
        /// <summary>
        /// Compares the whole ordered list of children every frame instead of only their number, so
        /// a reordering with the same count is also caught.
        /// </summary>
        [SerializeField] protected bool check_order = false;
        /// <summary>
        /// When set, children whose own active flag is off take no place in the layout.
        /// </summary>
        [SerializeField] protected bool layout_only_active = true;
        /// <summary>
        /// When off, children keep their current z and only x and y change; see getTargetPositions.
        /// </summary>
        [SerializeField] protected bool change_z_position = false;
        [SerializeField] protected LayoutDirection direction = LayoutDirection.HORIZONTAL;
        [SerializeField] protected LayoutAlignment alignment = LayoutAlignment.MID_CENTER;

        [Header("Distance")]
        [SerializeField] protected float distance = 100f;
        /// <summary>
        /// With widths 80 and 120 and an extra distance of 10, the centres end up 130 apart; the
        /// distance field is ignored then.
        /// </summary>
        [Tooltip("Use the size of the biggest child (plus the extra distance) as the distance between children.")]
        [SerializeField] protected bool use_child_size = false;
        [SerializeField] protected float extra_distance = 0f;

        /// <summary> Distance between the centres of two neighbouring children, as used by the last layout. </summary>
        protected float calculated_dist;

        /// <summary>
        /// Holds at most one running move per child; the callback added in moveChild removes the
        /// child's entry.
        /// </summary>
        protected Dictionary<Transform, Coroutine> moving_coroutines = new Dictionary<Transform, Coroutine>();
        /// <summary>
        /// The running sequential layout, if any; set back to empty when it ends or when setLayout
        /// replaces it.
        /// </summary>
        protected Maybe<Coroutine> sequential_layout_coroutine = new Maybe<Coroutine>();

        /// <summary>
        /// The order seen by the last checkUpdateWithOrder; only that method reads or writes it.
        /// </summary>
        private readonly List<Transform> child_order = new List<Transform>();
        /// <summary>
        /// Set by every forceUpdate call, including calls from outside, and checkUpdate compares
        /// the new count against it.
        /// </summary>
        public int current_child_number { get; private set; }

        protected bool horizontal => direction == LayoutDirection.HORIZONTAL;

        protected override void Awake() {
            base.Awake();
            // Until the first layout, calculated_dist equals the distance field.
            calculated_dist = distance;
        }

        protected virtual void Update() {
            if (!check_on_update) return;

            if (check_order) {
                checkUpdateWithOrder();
            } else {
                checkUpdate();
            }
        }

#region Updating
        /// <summary> Recalculates the children's positions if their number has changed. </summary>
        public void checkUpdate() {
            int child_count = getChildNumber();
            // Only the count is compared, so two children swapping places do not trigger a new
            // layout here.
            if (current_child_number == child_count) return;
            forceUpdate(child_count, false);
        }

        /// <summary> Recalculates the children's positions if their number or their order has changed. </summary>
        public void checkUpdateWithOrder() {
            List<Transform> children = getLaidOutChildren();
            // SequenceEqual compares element by element, so a changed count, a new order or a
            // child being activated all differ.
            if (children.SequenceEqual(child_order)) return;

            child_order.Clear();
            child_order.AddRange(children);
            forceUpdate(children.Count, false);
        }

        /// <summary> Recalculates the children's positions now, for the given number of children. </summary>
        public void forceUpdate(int _child_count, bool _force_no_animation = false) {
            // The count is only stored; the positions are computed from getLaidOutChildren, not
            // from this number.
            current_child_number = _child_count;
            setLayout(!_force_no_animation && animate, change_z_position);
        }

        /// <summary> Recalculates the children's positions now and moves them one after the other. </summary>
        public void forceUpdateSequential(int _child_count, float _time_between_movement = 0.1f) {
            current_child_number = _child_count;
            setLayoutSequential(_time_between_movement, change_z_position);
        }
#endregion

#region Layout
        protected virtual void setLayout(bool _animate = true, bool _change_z_position = true) {
            // Must run first, because getWantedChildrenPosition reads calculated_dist.
            updateDistance();

            // Without this, a sequential layout that is still running would go on starting moves
            // towards the old targets.
            CoroutineLibrary.stopCoroutineIfSome(sequential_layout_coroutine, this);
            sequential_layout_coroutine = new Maybe<Coroutine>();

            List<Child_Move_Info> child_data = getTargetPositions(_change_z_position);

            // Stopping first keeps two coroutines from pulling one child towards different
            // targets; in the snap branch it keeps an old move from dragging a child away after it
            // was placed.
            stopMovingChildren();
            if (_animate) {
                child_data.ForEach(_child => moveChild(_child.Item1, _child.Item2));
            } else {
                child_data.ForEach(_child => _child.Item1.localPosition = _child.Item2);
            }
        }

        protected virtual void setLayoutSequential(float _time_between_movement, bool _change_z_position) {
            updateDistance();

            CoroutineLibrary.stopCoroutineIfSome(sequential_layout_coroutine, this);
            List<Child_Move_Info> child_data = getTargetPositions(_change_z_position);

            // The callback empties the field again, so that it does not keep referring to a
            // finished sequence.
            sequential_layout_coroutine = CoroutineLibrary.start(moveChildrenSequentially(child_data, _time_between_movement).addCallback(
                () => { sequential_layout_coroutine = new Maybe<Coroutine>(); }
            ), this).maybe();
        }

        protected IEnumerator moveChildrenSequentially(List<Child_Move_Info> _child_data, float _time_between_movement) {
            // Moves are stopped inside the coroutine, when its first step runs.
            stopMovingChildren();

            foreach (var child in _child_data) {
                // A child destroyed before its turn is skipped, but the wait still happens, so
                // with a gap of 0.1 the move of child i starts i times 0.1 after the first.
                if (child.Item1 != null) moveChild(child.Item1, child.Item2);
                yield return CoroutineLibrary.wait(_time_between_movement);
            }
        }

        protected virtual IEnumerator childMovement(Transform _child, Vector3 _wanted_pos) {
            // Virtual, so that a subclass can replace the movement; the default eases in and out
            // over movement_duration.
            yield return CoroutineLibrary.moveTransform(_child, _wanted_pos, movement_duration, CoroutineExtensions.easeInOutFunc);
        }

        private void moveChild(Transform _child, Vector3 _wanted_pos) {
            // Callers run stopMovingChildren before starting moves, so any entry replaced here has
            // already been stopped.
            moving_coroutines[_child] = CoroutineLibrary.start(childMovement(_child, _wanted_pos).addCallback(
                () => moving_coroutines.Remove(_child)
            ), this);
        }

        private void stopMovingChildren() {
            foreach (var kvp in moving_coroutines) {
                kvp.Value.stop(this);
            }
            moving_coroutines.Clear();
        }

        private void updateDistance() {
            calculated_dist = use_child_size ? getChildSize() + extra_distance : distance;
        }

        private List<Child_Move_Info> getTargetPositions(bool _change_z_position) {
            List<Child_Move_Info> child_data = getWantedChildrenPosition();
            if (!_change_z_position) {
                // The target's z is replaced by the child's current local z, so a child at z = 5
                // stays at 5.
                child_data = child_data.Select(_c => new Child_Move_Info(_c.Item1, new Vector3(_c.Item2.x, _c.Item2.y, _c.Item1.localPosition.z))).ToList();
            }
            return child_data;
        }
#endregion

#region Positions
        /// <summary> Where each laid out child should be (local position), in order, at <see cref="calculated_dist"/> from each other. </summary>
        protected virtual List<Child_Move_Info> getWantedChildrenPosition() {
            List<Transform> children = getLaidOutChildren();
            List<Child_Move_Info> positions = new List<Child_Move_Info>();
            if (children.Count == 0) return positions;

            // Without a RectTransform the area is an empty rect at the origin, so every alignment
            // places the children around (0, 0).
            Rect area = transform is RectTransform rect_trans ? rect_trans.rect : new Rect(0f, 0f, 0f, 0f);
            // Distance from the first centre to the last; three children 100 apart give 200.
            float span = (children.Count - 1) * calculated_dist;

            // position of the first child along the layout direction, and the step to the next one
            float main_start;
            float main_step;
            if (horizontal) {
                float half = getChildMainSize(children[0]) / 2f;
                main_step = calculated_dist;
                // Row from x = -300 to 300, three children 50 wide, 100 apart: left gives -300 +
                // 25 = -275, then -175 and -75; right gives 300 - 25 - 200 = 75, then 175 and 275;
                // centred gives 0 - 100 = -100, then 0 and 100.
                main_start = isStart(alignment) ? area.xMin + half
                           : isEnd(alignment) ? area.xMax - getChildMainSize(children[children.Count - 1]) / 2f - span
                           : area.center.x - span / 2f;
            } else {
                float half = getChildMainSize(children[0]) / 2f;
                // A column runs downwards from its first child, and y grows upwards, so the step
                // is negative.
                main_step = -calculated_dist;
                main_start = isStart(alignment) ? area.yMax - half
                           : isEnd(alignment) ? area.yMin + getChildMainSize(children[children.Count - 1]) / 2f + span
                           : area.center.y + span / 2f;
            }

            for (int i = 0; i < children.Count; ++i) {
                float main = main_start + i * main_step;
                // The cross position uses each child's own size, so with top or bottom alignment
                // children of different heights line up on that edge.
                float cross = getCrossPosition(area, getChildCrossSize(children[i]) / 2f);
                positions.Add(new Child_Move_Info(children[i], horizontal ? new Vector3(main, cross, 0f) : new Vector3(cross, main, 0f)));
            }
            return positions;
        }

        /// <summary> Size of the biggest laid out child along the layout direction (0 if there is none). </summary>
        protected float getChildSize() {
            List<Transform> children = getLaidOutChildren();
            // Sizes include each child's local scale, as computed by getChildSize below.
            return children.Count == 0 ? 0f : children.Max(_c => getChildMainSize(_c));
        }

        private float getCrossPosition(Rect _area, float _half_size) {
            if (horizontal) {
                if (isTop(alignment)) return _area.yMax - _half_size;
                if (isBottom(alignment)) return _area.yMin + _half_size;
                // Centre alignment ignores the child's size.
                return _area.center.y;
            }
            if (isLeft(alignment)) return _area.xMin + _half_size;
            if (isRight(alignment)) return _area.xMax - _half_size;
            return _area.center.x;
        }

        private float getChildMainSize(Transform _child) => horizontal ? getChildSize(_child).x : getChildSize(_child).y;
        private float getChildCrossSize(Transform _child) => horizontal ? getChildSize(_child).y : getChildSize(_child).x;

        private static Vector2 getChildSize(Transform _child) {
            if (!(_child is RectTransform rect_trans)) return Vector2.zero;
            // A child scaled 0.5 counts as half its rect; a child without a RectTransform counts
            // as zero size.
            return new Vector2(rect_trans.rect.width * rect_trans.localScale.x, rect_trans.rect.height * rect_trans.localScale.y);
        }

        // start = left for a row, top for a column; end = right for a row, bottom for a column
        private bool isStart(LayoutAlignment _alignment) => horizontal ? isLeft(_alignment) : isTop(_alignment);
        private bool isEnd(LayoutAlignment _alignment) => horizontal ? isRight(_alignment) : isBottom(_alignment);

        private static bool isLeft(LayoutAlignment _alignment) => _alignment == LayoutAlignment.TOP_LEFT || _alignment == LayoutAlignment.MID_LEFT || _alignment == LayoutAlignment.BOTTOM_LEFT;
        private static bool isRight(LayoutAlignment _alignment) => _alignment == LayoutAlignment.TOP_RIGHT || _alignment == LayoutAlignment.MID_RIGHT || _alignment == LayoutAlignment.BOTTOM_RIGHT;
        private static bool isTop(LayoutAlignment _alignment) => _alignment == LayoutAlignment.TOP_LEFT || _alignment == LayoutAlignment.TOP_CENTER || _alignment == LayoutAlignment.TOP_RIGHT;
        private static bool isBottom(LayoutAlignment _alignment) => _alignment == LayoutAlignment.BOTTOM_LEFT || _alignment == LayoutAlignment.BOTTOM_CENTER || _alignment == LayoutAlignment.BOTTOM_RIGHT;
#endregion

#region Children
        /// <summary>
        /// When every child is laid out, the count is simply childCount.
        /// </summary>
        private int getChildNumber() => layout_only_active ? getLaidOutChildren().Count : transform.childCount;

        /// <summary> The children that take a place in the layout, in hierarchy order. </summary>
        protected List<Transform> getLaidOutChildren() {
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; ++i) {
                Transform child = transform.GetChild(i);
                // activeSelf is the child's own flag, so a child that is active but sits under an
                // inactive parent is still laid out.
                if (layout_only_active && !child.gameObject.activeSelf) continue;
                children.Add(child);
            }
            return children;
        }
#endregion
    }
}
