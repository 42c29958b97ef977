/*
 * Lets a button be given, per direction, its own ordered list of navigation targets, tried before
 * Unity's navigation settings. The add methods keep each list free of nulls, duplicates and the
 * button itself, and the order of adding is the order of priority. When Unity's navigation asks
 * for the neighbour in a direction, the matching override calls pickSelectable on that list and
 * falls back to the base Button result when it returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRex.UI {

    /// <summary>
    /// A button whose controller navigation can be given explicit lists of selectables per direction.
    /// Navigating in a direction picks the first added selectable that can currently be selected,
    /// else it falls back to the button's own navigation.
    /// </summary>
    [AddComponentMenu("GaldeRex/UI/Advanced Button")]
    public class AdvancedButton : Button {

        /// <summary>
        /// Serialized, so the lists can also be filled in the inspector; the first usable entry in
        /// a list wins.
        /// </summary>
        [Header("Explicit Navigation")]
        [SerializeField] protected List<Selectable> up_selectables = new List<Selectable>();
        [SerializeField] protected List<Selectable> down_selectables = new List<Selectable>();
        [SerializeField] protected List<Selectable> left_selectables = new List<Selectable>();
        [SerializeField] protected List<Selectable> right_selectables = new List<Selectable>();

#region Adding
        public void addUpSelectable(Selectable _selectable) => addSelectable(up_selectables, _selectable);
        public void addDownSelectable(Selectable _selectable) => addSelectable(down_selectables, _selectable);
        public void addLeftSelectable(Selectable _selectable) => addSelectable(left_selectables, _selectable);
        public void addRightSelectable(Selectable _selectable) => addSelectable(right_selectables, _selectable);

        public void addUpSelectables(params Selectable[] _selectables) => Array.ForEach(_selectables, addUpSelectable);
        public void addDownSelectables(params Selectable[] _selectables) => Array.ForEach(_selectables, addDownSelectable);
        public void addRightSelectables(params Selectable[] _selectables) => Array.ForEach(_selectables, addRightSelectable);

        /// <summary>
        /// Skipping the button itself stops navigation from landing where it already is, and
        /// skipping duplicates keeps each selectable in a list at most once.
        /// </summary>
        protected void addSelectable(List<Selectable> _list, Selectable _selectable) {
            if (_selectable == null || _selectable == this || _list.Contains(_selectable)) return;
            _list.Add(_selectable);
        }
#endregion

#region Clearing
        public void clearUpSelectable() => up_selectables.Clear();
        public void clearDownSelectable() => down_selectables.Clear();
        public void clearLeftSelectable() => left_selectables.Clear();
#endregion

#region Navigation
        /// <summary>
        /// An empty list, or one where nothing is usable, behaves exactly like a plain Button.
        /// </summary>
        public override Selectable FindSelectableOnUp() => pickSelectable(up_selectables) ?? base.FindSelectableOnUp();
        public override Selectable FindSelectableOnDown() => pickSelectable(down_selectables) ?? base.FindSelectableOnDown();
        public override Selectable FindSelectableOnLeft() => pickSelectable(left_selectables) ?? base.FindSelectableOnLeft();
        public override Selectable FindSelectableOnRight() => pickSelectable(right_selectables) ?? base.FindSelectableOnRight();

        /// <summary> The first selectable of the list that still exists, is active and interactable; null if none. </summary>
        protected Selectable pickSelectable(List<Selectable> _list) {
            // Unity's == null is also true for destroyed objects, so entries destroyed since they
            // were added are removed from the list for good, not only skipped.
            _list.RemoveAll(_s => _s == null);
            foreach (Selectable selectable in _list) {
                // For a list [A inactive, B active and interactable, C], B is returned and C is
                // never checked.
                if (selectable.IsActive() && selectable.IsInteractable()) return selectable;
            }
            return null;
        }
#endregion
    }
}
