/*
 * Arranges this transform's children on a grid inside a rectangle that subclasses supply through
 * Min, Max and Distance, either snapping them into place or animating each one with its own
 * coroutine. Update polls the child count, or with check_order the cached sequence of children,
 * and calls forceUpdate only when something changed; forceUpdate stores the count and calls
 * setLayout. setLayout and setLayoutSequential both take their targets from
 * getWantedChildrenPosition and may keep each child's current z. moving_coroutines and
 * sequential_layout_coroutine are shared between these paths, so a new layout stops the sequential
 * run and, when animating, every per-child move still running.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Vector;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;

using Child_Move_Info = System.ValueTuple<UnityEngine.Transform, UnityEngine.Vector3>;

namespace GaldeRex.UI {
    /// <summary>
    /// Every position produced is written to a child's localPosition, so Min, Max and Distance are
    /// in this transform's local space.
    /// </summary>
    public abstract class CustomLayoutGroup : MonoBehaviour {
        [Header("Animation")]
        [SerializeField] protected bool animate = true;

        [Header("Settings")]
        [SerializeField] protected bool check_on_update = true;
        /// <summary>
        /// When true, inactive children (by activeSelf) are neither counted nor given positions,
        /// and child_order skips them too.
        /// </summary>
        [SerializeField] protected bool layout_only_active = true;
        /// <summary>
        /// Makes Update compare the exact sequence of children with child_order, so a reordering
        /// with an unchanged count still triggers a layout.
        /// </summary>
        [SerializeField] [ConditionalField(nameof(check_on_update))] protected bool check_order = false;
        [SerializeField] protected bool start_horizontal = true;
        /// <summary>
        /// A negative value means the count per row is derived from the width as floor((Max.x -
        /// Min.x) / Distance.x); other values are used as given and then raised to at least 1.
        /// </summary>
        [SerializeField] [ConditionalField(nameof(start_horizontal))] protected int force_per_row = -1;
        /// <summary>
        /// Same rule for columns when filling vertically, using the height and Distance.y.
        /// </summary>
        [SerializeField] [ConditionalField(nameof(start_horizontal), false, false)] protected int force_per_column = -1;
        /// <summary>
        /// In getWantedChildrenPosition anything not left or center is treated as right, and
        /// anything not mid or bottom as top.
        /// </summary>
        [SerializeField] protected LayoutAlignment alignment;

        /// <summary>
        /// Holds one running move per child. Each entry removes itself through its coroutine's
        /// callback when the move ends, and the whole map is stopped and cleared before a new
        /// animated layout.
        /// </summary>
        protected Dictionary<Transform, Coroutine> moving_coroutines = new Dictionary<Transform, Coroutine>();
        /// <summary>
        /// Set while a setLayoutSequential run is in progress, and emptied by that run's completion
        /// callback or by the next layout call.
        /// </summary>
        protected Maybe<Coroutine> sequential_layout_coroutine = new Maybe<Coroutine>();

        protected abstract Vector2 Min { get; }
        protected abstract Vector2 Max { get; }
        protected abstract Vector2 Distance { get; }

        protected enum LayoutMove { NONE, MOVE, RESET };

        /// <summary>
        /// With the default false, the public setLayout and setLayoutSequential keep every child's
        /// current local z and change only x and y.
        /// </summary>
        protected virtual bool set_z_pos { get { return false; } }

        /// <summary>
        /// Created on first use. Holds the children, in sibling order, that the last order check
        /// laid out.
        /// </summary>
        private List<Transform> m_child_order = null;
        protected List<Transform> child_order {
            get {
                if (m_child_order == null) {
                    m_child_order = new List<Transform>();
                }
                return m_child_order;
            }
        }
        /// <summary>
        /// Child count of the last layout, which checkUpdate compares against. It starts at 0, so
        /// polling never lays out an empty group.
        /// </summary>
        public int current_child_number { get; private set; }

        /**
         * Recalculate positions of children.
         * Also checks if order has changed.
         */
        public void checkUpdateWithOrder() {
            // checkChildOrder returns true when nothing changed; otherwise the cache is rebuilt
            // and its size becomes the new count.
            if (checkChildOrder()) return;
            forceUpdate(updateChildOrder(), false);
        }

        /**
         * Recalculate positions of children.
         * Does not check children order.
         */
        public void checkUpdate() {
            int child_count = getChildNumber();
            // Only a change in count triggers a layout here; moving a child to another sibling
            // index goes unnoticed.
            if (current_child_number == child_count) return;
            forceUpdate(child_count, false);
        }

        public void Update() {
            if (!check_on_update) {
                return;
            }
            if (check_order) {
                checkUpdateWithOrder();
            } else {
                checkUpdate();
            }
        }

        /**
         * Recalculate positions of children.
         * Given number of children instead of checking.
         */
        public void forceUpdate(int _child_count, bool _force_no_animation = false) {
            // The count is stored only for change detection, because getWantedChildrenPosition
            // counts the children again itself.
            current_child_number = _child_count;
            // The animate setting can turn animation off but never force it on.
            setLayout(!_force_no_animation && animate);
        }

        /**
         * Recalculate positions of children.
         * Given number of children instead of checking.
         */
        public void forceUpdateSequential(int _child_count, float _time_between_movement = 0.1f) {
            current_child_number = _child_count;
            setLayoutSequential(_time_between_movement);
        }

        private int getChildNumber() {
            if (!layout_only_active) {
                return transform.childCount;
            } else {
                return countActiveChildren();
            }
        }

        public int countActiveChildren() {
            int count = 0;
            for (int i = 0; i < transform.childCount; ++i) {
                count += transform.GetChild(i).gameObject.activeSelf ? 1 : 0;
            }
            return count;
        }

        protected bool checkChildOrder() {
            // Without check_order the order counts as unchanged, which makes checkUpdateWithOrder
            // return at once.
            if (!check_order) return true;
            int i = 0;
            for (int j = 0; j < transform.childCount; ++j) {
                Transform child = transform.GetChild(j);
                if (layout_only_active && !child.gameObject.activeSelf) continue;
                // A child beyond the cached length, or a different transform in the same slot,
                // means the order changed.
                if (child_order.Count <= i || child_order[i] != child) {
                    return false;
                }
                ++i;
            }
            // The lengths must still match, because removing trailing children leaves every
            // compared slot matching.
            return i == child_order.Count;
        }

        protected int updateChildOrder() {
            child_order.Clear();
            for (int i = 0; i < transform.childCount; ++i) {
                Transform child = transform.GetChild(i);
                if (layout_only_active && !child.gameObject.activeSelf) continue;
                child_order.Add(child);
            }
            return child_order.Count;
        }

        public void setLayout(bool _animate = true) {
            setLayout(_animate, set_z_pos);
        }

        protected virtual void setLayout(bool _animate = true, bool _change_z_position = true) {
            // Any sequential run in progress is stopped first, so its delayed starts cannot
            // overwrite this layout.
            CoroutineLibrary.stopCoroutineIfSome(sequential_layout_coroutine, this);
            sequential_layout_coroutine = new Maybe<Coroutine>();

            List<Child_Move_Info> wanted_children_position = getWantedChildrenPosition();
            // Each target's z is replaced with the child's current local z, so depth stays as it
            // is while x and y come from the layout.
            if (!_change_z_position) {
                wanted_children_position = wanted_children_position.Select((_c) => new Child_Move_Info(_c.Item1, _c.Item2.setZ(_c.Item1.localPosition.z))).toListSafe();
            }

            if (_animate) {
                // Existing moves are stopped before the map is cleared, so no child is left with
                // an older coroutine still steering it.
                foreach (var kvp in moving_coroutines) {
                    kvp.Value.stop(this);
                }
                moving_coroutines.Clear();
                // The completion callback removes the child's entry, so the map holds only moves
                // that are still running.
                wanted_children_position.ForEach((_child) => moving_coroutines[_child.Item1] = CoroutineLibrary.start(childMovement(_child.Item1, _child.Item2).addCallback(
                    () => moving_coroutines.Remove(_child.Item1)
                ), this));
            } else {
                wanted_children_position.ForEach((_child) => {
                    _child.Item1.localPosition = _child.Item2;
                });
            }
        }
        /// <summary>
        /// Moves one child to its target local position over 0.4 seconds on an ease-in-out curve;
        /// subclasses can override it.
        /// </summary>
        protected virtual System.Collections.IEnumerator childMovement(Transform _child, Vector3 _wanted_pos) {
            yield return CoroutineLibrary.moveTransform(_child, _wanted_pos, 0.4f, CoroutineExtensions.easeInOutFunc);
        }

        public void setLayoutSequential(float _time_between_movement = 0.1f) {
            setLayoutSequential(set_z_pos, _time_between_movement);
        }

        protected virtual void setLayoutSequential(bool _change_z_position, float _time_between_movement = 0.1f) {
            CoroutineLibrary.stopCoroutineIfSome(sequential_layout_coroutine, this);
            sequential_layout_coroutine = new Maybe<Coroutine>();
            List<Child_Move_Info> wanted_children_position = getWantedChildrenPosition();
            if (!_change_z_position) {
                wanted_children_position = wanted_children_position.Select((_c) => new Child_Move_Info(_c.Item1, _c.Item2.setZ(_c.Item1.localPosition.z))).toListSafe();
            }
            // The wrapped coroutine clears sequential_layout_coroutine from its own callback once
            // every child has been started.
            sequential_layout_coroutine = CoroutineLibrary.start(this.setLayoutSequential(wanted_children_position, _time_between_movement).addCallback(
                () => { sequential_layout_coroutine = new Maybe<Coroutine>(); }
            ), this).maybe();
        }

        /// <summary>
        /// Stops the previous moves, then starts the children's moves one at a time with a pause
        /// between them. Children set off in list order, and their moves overlap.
        /// </summary>
        protected virtual System.Collections.IEnumerator setLayoutSequential(List<Child_Move_Info> _target_positions, float _time_between_movement = 0.1f) {
            foreach (var kvp in moving_coroutines) {
                kvp.Value.stop(this);
            }
            moving_coroutines.Clear();

            foreach (var child in _target_positions) {
                moving_coroutines[child.Item1] = CoroutineLibrary.start(childMovement(child.Item1, child.Item2).addCallback(
                    () => moving_coroutines.Remove(child.Item1)
                ), this);
                yield return CoroutineLibrary.wait(_time_between_movement);
            }
        }

        /// <summary>
        /// Builds one target for each laid-out child, filling rows first when start_horizontal is
        /// set and columns first otherwise. Example: Min (0,0), Max (10,4), Distance (2,2),
        /// horizontal, MID_CENTER and 7 children give 5 per row and 2 rows, with x = 1,3,5,7,9 at y
        /// = 3, then x = 4,6 at y = 1.
        /// </summary>
        protected virtual List<Child_Move_Info> getWantedChildrenPosition() {
            int child_count = getChildNumber();
            int per_row_column = start_horizontal ? (force_per_row >= 0 ? force_per_row : Mathf.FloorToInt((Max.x - Min.x) / Distance.x))
                                                  : (force_per_column >= 0 ? force_per_column : Mathf.FloorToInt((Max.y - Min.y) / Distance.y));

            // Raising the value to 1 keeps the division and the modulo below from using zero when
            // the rectangle is narrower than one cell or a forced value is 0.
            per_row_column = Mathf.Max(per_row_column, 1);
            // This is how many rows (or columns) the children need; for example, 7 children at 5
            // per row need 2.
            int other_row_column = Mathf.CeilToInt(((float) child_count) / ((float) per_row_column));
            // The cap makes a single short row center on its real width. With no children the
            // value becomes 0, but the loop then never runs.
            per_row_column = Mathf.Min(per_row_column, child_count);

            List<Child_Move_Info> new_positions = new List<Child_Move_Info>();
            Vector2 mid_pos = (Min + Max) / 2.0f;
            Vector2 po = new Vector2(0.0f, 0.0f); //start position
            Vector2 pi = new Vector2(0.0f, 0.0f); //distance to previous elem

            // In a centered layout the first cell sits half the block's width left of the middle;
            // for example, middle 5, 5 per row and spacing 2 give 5 - 4 = 1.
            if (isCenter(alignment)) {
                po.x = mid_pos.x - (start_horizontal ? (per_row_column - 1) * Distance.x * 0.5f : (other_row_column - 1) * Distance.x * 0.5f);
                pi.x = Distance.x;
            } else {
                // Left starts half a cell in from Min. Otherwise the layout is right-aligned,
                // starting half a cell in from Max and stepping leftwards.
                if (isLeft(alignment)) {
                    po.x = Min.x + Distance.x * 0.5f;
                    pi.x = Distance.x;
                } else {
                    po.x = Max.x - Distance.x * 0.5f;
                    pi.x = -Distance.x;
                }
            }

            // A vertically centered block starts half its height above the middle and steps
            // downwards; for example, middle 2 with 2 rows of spacing 2 gives 3.
            if (isMid(alignment)) {
                po.y = mid_pos.y + (!start_horizontal ? (per_row_column - 1) * Distance.y * 0.5f : (other_row_column - 1) * Distance.y * 0.5f);
                pi.y = -Distance.y;
            } else {
                // Bottom fills upwards from Min; otherwise the layout is top-aligned and fills
                // downwards from Max.
                if (isBottom(alignment)) {
                    po.y = Min.y + Distance.y * 0.5f;
                    pi.y = Distance.y;
                } else {
                    po.y = Max.y - Distance.y * 0.5f;
                    pi.y = -Distance.y;
                }
            }

            var get_move_hor = getMoveHori(start_horizontal);
            var get_move_ver = getMoveVerti(!start_horizontal);

            // Starting one step back makes the first child's MOVE on the secondary axis land
            // exactly on po.
            Vector2 prev = po - pi;
            // i counts layout slots and j indexes real children; the two drift apart whenever
            // inactive children are skipped.
            for (int j = 0, i = 0; i < child_count && j < transform.childCount; ++i, ++j) {
                Vector2 new_pos = prev;
                switch (get_move_hor(i, per_row_column)) {
                    case LayoutMove.MOVE: new_pos.x += pi.x; break;
                    case LayoutMove.RESET:
                        // A partial final row is centered on its own length. With 7 children at 5
                        // per row, i = 5 leaves 2 children, giving x = 5 - 1 = 4 instead of 1.
                        if (isCenter(alignment) && i + per_row_column > child_count) {  //special case if last row
                            int col = child_count - i;
                            new_pos.x = mid_pos.x - (col - 1) * Distance.x * 0.5f;
                        } else {
                            new_pos.x = po.x;
                        }
                    break;
                }
                switch (get_move_ver(i, per_row_column)) {
                    case LayoutMove.MOVE: new_pos.y += pi.y; break;
                    case LayoutMove.RESET:
                        // The same applies to a partial last column when filling vertically,
                        // measured upwards from the middle.
                        if (isMid(alignment) && i + per_row_column > child_count) {  //special case if last column
                            int col = child_count - i;
                            new_pos.y = mid_pos.y + (col - 1) * Distance.y * 0.5f;
                        } else {
                            new_pos.y = po.y;
                        }
                    break;
                }
                // Advances j to the next active child. The scan stops at the last child index at
                // the latest, which keeps GetChild in range.
                if (layout_only_active) {
                    for (; j < transform.childCount - 1; ++j) {
                        Transform child = transform.GetChild(j);
                        if (child.gameObject.activeSelf) break;
                    }
                }

                new_positions.Add(new Child_Move_Info(transform.GetChild(j), (new_pos)));
                // Each position builds on the previous one, so the steps add up along a row.
                prev = new_pos;
            }
            return new_positions;
        }

        /// <summary>
        /// Each of these tests matches one column or one row of the nine LayoutAlignment values.
        /// </summary>
        public bool isLeft(LayoutAlignment _aligment) {
            return _aligment.equalToAny(LayoutAlignment.TOP_LEFT, LayoutAlignment.MID_LEFT, LayoutAlignment.BOTTOM_LEFT);
        }
        public bool isCenter(LayoutAlignment _aligment) {
            return _aligment.equalToAny(LayoutAlignment.TOP_CENTER, LayoutAlignment.MID_CENTER, LayoutAlignment.BOTTOM_CENTER);
        }
        public bool isRight(LayoutAlignment _aligment) {
            return _aligment.equalToAny(LayoutAlignment.TOP_RIGHT, LayoutAlignment.MID_RIGHT, LayoutAlignment.BOTTOM_RIGHT);
        }
        public bool isTop(LayoutAlignment _aligment) {
            return _aligment.equalToAny(LayoutAlignment.TOP_LEFT, LayoutAlignment.TOP_CENTER, LayoutAlignment.TOP_RIGHT);
        }
        public bool isMid(LayoutAlignment _aligment) {
            return _aligment.equalToAny(LayoutAlignment.MID_LEFT, LayoutAlignment.MID_CENTER, LayoutAlignment.MID_RIGHT);
        }
        public bool isBottom(LayoutAlignment _aligment) {
            return _aligment.equalToAny(LayoutAlignment.BOTTOM_LEFT, LayoutAlignment.BOTTOM_CENTER, LayoutAlignment.BOTTOM_RIGHT);
        }
        /// <summary>
        /// On the filling axis it returns RESET at every row start and MOVE otherwise; on the other
        /// axis it returns MOVE once per new row and NONE otherwise. With 5 per row, a horizontal
        /// layout resets x at i = 0 and 5, and y steps at those same values of i.
        /// </summary>
        private Func<int, int, LayoutMove> getMoveHori(bool _hori) {
            Func<int, int, LayoutMove> func;
            if (_hori) {
                func = (int _i, int _per_row) => (_i % _per_row == 0 ? LayoutMove.RESET : LayoutMove.MOVE);
            } else {
                func = (int _i, int _per_column) => (_i % _per_column == 0 ? LayoutMove.MOVE : LayoutMove.NONE);
            }
            return func;
        }
        /// <summary>
        /// Mirrors getMoveHori for y. It is called with the opposite flag, so exactly one of the
        /// two axes is the filling one.
        /// </summary>
        private Func<int, int, LayoutMove> getMoveVerti(bool _verti) {
            Func<int, int, LayoutMove> func;
            if (_verti) {
                func = (int _i, int _per_column) => (_i % _per_column == 0 ? LayoutMove.RESET : LayoutMove.MOVE);
            } else {
                func = (int _i, int _per_row) => (_i % _per_row == 0 ? LayoutMove.MOVE : LayoutMove.NONE);
            }
            return func;
        }
    }
}
