/*
 * Rebuilds a case board from a bug report's save string so it can be inspected. fromString parses
 * the text as JSON, turns it into a case and a silent snapshot, and hands that to setUp. setUp
 * lays the snapshot onto a fixed list of tile components arranged as a square grid. Each tile gets
 * explainTile as its click callback, so a click writes details of that board position into a text
 * field. The snapshot is kept in a field shared by setUp and explainTile.
 */
namespace SavePrint
{
    using System.Collections.Generic;
    using UnityEngine;
    using TMPro;
    using GaldeRex.Extensions;

    public class SimulatedBoardManager : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private List<SimulatedBoardTile> tiles;
        [SerializeField] private TMP_Text overview;
        [SerializeField] private TMP_Text ratio;
        [SerializeField] private TMP_Text explain_tile;
        [SerializeField] private TMP_Text overarching;

        private CaseSnapshot snap;

        /// <summary>
        /// Blanks every tile and the detail texts before any report is loaded; overarching keeps
        /// whatever the scene gave it.
        /// </summary>
        private void Awake() {
            tiles.ForEach(_t => _t.setEmpty());

            overview.text = "";
            ratio.text = "";
            explain_tile.text = "";
        }

        /// <summary>
        /// Reads back the save string of a bug report (<see cref="BugReporter"/>): a whole save (<see cref="Save.SaveData"/>)
        /// with its current case, or a case alone (<see cref="Save.CaseSave"/>), or a note (the scene, or an E1-E3 error).
        /// </summary>
        public void fromString(string _input)
        {
            // Trimming first means a pasted report with leading whitespace still passes the "{"
            // check.
            _input = _input.Trim();
            // Anything not starting with "{" is not JSON, so it is shown verbatim as a note.
            if (!_input.StartsWith("{"))
            {
                overarching.text = "No case in this report: " + _input;
                return;
            }

            var data = JsonUtility.FromJson<Save.SaveData>(_input);
            // The same text is read two ways: if it parsed as a whole save with a present current
            // case, that case is used, otherwise the text is parsed again directly as a case save.
            var case_save = data.current_case != null && data.current_case.is_some ? data.current_case.value : JsonUtility.FromJson<Save.CaseSave>(_input);
            // Null board roles means neither reading yielded a case, so only the scene, if any, is
            // reported.
            if (case_save.board_roles == null)
            {
                overarching.text = "No case in this save" + (data.reload_scene != null ? " (scene " + data.reload_scene + ")" : "") + ".";
                return;
            }

            var loaded = Save.CaseSave.toCase(case_save);
            // For example, a CLOCK case saved in scene Office that has begun reads "CLOCK case in
            // scene Office, began."
            overarching.text = $"{case_save.case_type} case{(data.reload_scene != null ? " in scene " + data.reload_scene : "")}, {(case_save.began ? "began" : "not began")}.";
            setUp(loaded.DEBUGsilentSnapshot(), case_save.board_size, case_save.active_case_quirks);
        }

        /// <summary>
        /// The tiles stand as a square grid, row after row: a tile outside the board is crossed out.
        /// </summary>
        public void setUp(CaseSnapshot _snapshot, Vector2Int _board_size, List<CaseQuirks> _quirks)
        {
            snap = _snapshot;
            // The side is rounded up so every tile fits: 30 tiles give sqrt ≈ 5.48, so side 6, and
            // tile 13 sits at (13 % 6, 13 / 6) = (1, 2).
            int side = Mathf.CeilToInt(Mathf.Sqrt(tiles.Count));

            for (int i = 0; i < tiles.Count; i++)
            {
                var pos = new Vector2Int(i % side, i / side);
                tiles[i].setUp(explainTile, pos);

                // The bounds check comes first, so cells outside the board are crossed out without
                // a lookup; a missing or empty entry is blank, the A side holds a role and the B
                // side a location. Board cells beyond the tile grid are never shown.
                if (pos.x >= _board_size.x || pos.y >= _board_size.y) tiles[i].setNull();
                else if (!snap.board.TryGetValue(pos, out var occupent) || !occupent.is_some) tiles[i].setEmpty();
                else if (occupent.value.is_a) tiles[i].setOccupent(occupent.value.maybe_a.value);
                else tiles[i].setLocation(occupent.value.maybe_b.value);
            }

            overview.text = snap.debugPrint(_quirks);
            ratio.text = Visual.RatioVisualManager.getClassRatioString(snap.classification_ratio);
            explain_tile.text = "";
        }

        /// <summary>
        /// Runs as each tile's click callback; the null check covers clicks made before setUp has
        /// stored a snapshot.
        /// </summary>
        private void explainTile(Vector2Int _pos)
        {
            if (snap == null || !snap.board.TryGetValue(_pos, out var occupent) || !occupent.is_some)
            {
                explain_tile.text = "";
                return;
            }

            if (occupent.value.is_a)
            {
                explain_tile.text = snap.occupentDebugString(occupent.value.maybe_a.value);
                return;
            }

            var location = occupent.value.maybe_b.value;
            // A disguised location shows both its real type and the type it is shown as.
            explain_tile.text = $"{location.location_type} at {_pos}" + (location.is_location_disguised ? $" (shown as {location.visual_location.location_type})" : "");
        }
    }
}
