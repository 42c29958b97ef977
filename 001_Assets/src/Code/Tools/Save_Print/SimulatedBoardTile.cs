/*
 * Draws one cell of the simulated board as text (a role, a location, a blank or a large X) and,
 * when clicked, passes its stored board position to the callback given by setUp.
 */
namespace SavePrint
{
    using UnityEngine;
    using TMPro;
    using System;
    using GaldeRex.Serializable;
    using System.Linq;
    using GaldeRex.Extensions.Collections;

    public class SimulatedBoardTile : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private TMP_Text text;

        private Vector2Int board_position;
        private Action<Vector2Int> on_click;

        /// <summary>
        /// click calls on_click directly, so setUp must run before the tile can be clicked.
        /// </summary>
        public void setUp(Action<Vector2Int> _on_click, Vector2Int _board_pos) {
            on_click = _on_click;
            board_position = _board_pos;
        }

        public void setOccupent(RoleData _role) {
            string output = String.Format("{0}\n{1}", _role.getAddress(), _role.role.toString());
            // Tainted is added on its own line regardless of state, while arrested, dead and
            // investigated are mutually exclusive in that priority, so an arrested role that is
            // also dead shows only "Arrested".
            if (_role.getIsTainted())
                output += "\nTainted";
            if (_role.getIsArrested())
                output += "\nArrested";
            else if (_role.getIsDead())
                output += "\nDead";
            else if (_role.getIsInvestigated())
                output += "\nInvestigated";

            text.text = output;
        }
        public void setLocation(LocationData _loc) {
            string output = String.Format("{0}", _loc.location_type);

            if (_loc is ClockTower ctower) {
                // Lists the recorded rings followed by the first item of each scheduled ring,
                // comma separated.
                output += "\nRings at " + ctower.recorded_rings
                    .copy()
                    .addRange(ctower.scheduled_rings.Select(_s => _s.Item1))
                    .toStringCommaSeperated()
                    + ".";
            }

            if(_loc.is_location_disguised)
                output += String.Format("\n({0})", _loc.visual_location.location_type);

            text.text = output;
        }
        public void setEmpty() {
            text.text = "";
        }
        public void setNull() {
            // TMP rich text doubles the X so out-of-board cells stand out.
            text.text = "<size=200%>X</size>";
        }

        public void click() {
            on_click(board_position);
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, filling the
        /// reference from a TMP_Text on the same object.
        /// </summary>
        private void Reset() {
            text = this.GetComponent<TMP_Text>();
        }
    }
}
