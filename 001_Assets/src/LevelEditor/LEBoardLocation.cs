/*
 * Represents one location piece on the editor board. setUp either creates new location data from a
 * type at the given grid position or reuses existing data, then spawns its display visual. A right
 * click reports removal and destroys the piece, and a left click reports a change request.
 */
using UnityEngine;
using System;
using Visual;
using UnityEngine.EventSystems;

namespace LevelEditor
{
    public class LEBoardLocation : MonoBehaviour
    {
        public LocationData facade { get; private set; }

        private Action<LEBoardLocation> on_remove;
        private Action<LEBoardLocation> on_change;

        public void setUp(Vector2Int _pos, Either<LocationTypes, LocationData> _location, LocationVisualDataSO _visual_data, Action<LEBoardLocation> _on_change, Action<LEBoardLocation> _on_remove)
        {
            facade = _location.is_a ? _location.maybe_a.value.createLocation(_pos, new System.Random()) : _location.maybe_b.value;

            LocationVisual visual = Instantiate(_visual_data[facade.location_type], transform);
            visual.setAsDisplay(facade);

            on_change = _on_change;
            on_remove = _on_remove;
        }

        public void onPointerUp(PointerEventData _data)
        {
            if (_data.button == PointerEventData.InputButton.Right)
            {
                // The callback runs before Destroy so that the owner can still read facade to find
                // the board key.
                on_remove.Invoke(this);
                Destroy(gameObject);
            }
            else if (_data.button == PointerEventData.InputButton.Left)
            {
                on_change.Invoke(this);
            }
        }
    }
}
