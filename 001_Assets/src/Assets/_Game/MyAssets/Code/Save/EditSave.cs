/*
 * Serializable records for the player's board annotations: pins, freehand lines with a per-role
 * suspect-line setting, and strings that join two pins by pin index. Pins are found by their
 * stored index, and strings refer to pins only through a start and end index pair. Lines are
 * capped at max_lines_saved both when built from renderers and when added later, with the oldest
 * dropped first. The file also holds the saved form of a board location and the Back Alleys
 * structs meant to go into unique_data strings.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Visual;

namespace Save
{
    /// <summary>
    /// Handles loading and saving the state of players pins, lines and strings
    /// </summary>
    [Serializable]
    public struct PinSaveData
    {
        public Vector2 position;
        /// <summary>
        /// The constructor used sets this: true when the position came in as a Vector2Int board
        /// cell, false for a free Vector2 position.
        /// </summary>
        public bool position_as_board_pos;
        public int pin_colour;
        /// <summary>
        /// The key that removePin and resetPin match on; StringSaveData refers to pins by this
        /// index.
        /// </summary>
        public int m_pin_index;
        public int PinIndex => m_pin_index;

        public PinSaveData(Vector2 _position, int _colour, int _pin_index)
        {
            position = _position;
            position_as_board_pos = false;
            pin_colour = _colour;
            m_pin_index = _pin_index;
        }

        public PinSaveData(Vector2Int _position, int _colour, int _pin_index)
        {
            // The Vector2Int converts implicitly to Vector2, so the cell (3, 4) is stored as (3.0,
            // 4.0) and the flag records that it was a cell.
            position = _position;
            position_as_board_pos = true;
            pin_colour = _colour;
            m_pin_index = _pin_index;
        }

    }
    
    [Serializable]
    public struct LineSaveData
    {
        public List<Vector2> points;
        public List<int> invisible;
        public Color line_colour;
        public LineSaveData(List<Vector2> _points, List<int> _invisible, Color _colour)
        {
            points = _points;
            invisible = _invisible;
            line_colour = _colour;
        }

        public static int max_points_save = 8000;
    }
    
    [Serializable]
    public struct StringSaveData
    {
        /// <summary>
        /// Stored as start then end; removeString matches in that order only, so a string saved as
        /// (2, 5) is not removed by removeString(5, 2).
        /// </summary>
        public STupple<int, int> pin_connection;
        public int colour;
        public StringSaveData(int _start_pin_id, int _end_pin_id, int _colour) {
            pin_connection = new STupple<int, int>(_start_pin_id, _end_pin_id);
            colour = _colour;
        }
    }

    [Serializable]
    public class PinsSave
    {
        public List<PinSaveData> pins_data;

        public bool is_empty => pins_data.Count == 0;

        public PinsSave(List<PinSaveData> _pins)
        {
            pins_data = _pins;
        }

        public void addPin(PinSaveData _pins)
        {
            pins_data.Add(_pins);
        }

        public void removePin(int _index)
        {
            // Removes every pin with that index, so duplicates go too; an unknown index removes
            // nothing.
            pins_data.RemoveAll(_p => _p.PinIndex == _index);
        }

        /// <summary>
        /// The replacement is appended, so it moves to the end of the list; if no pin had that
        /// index, this is just an add.
        /// </summary>
        public void resetPin(int _index, PinSaveData _pin)
        {
            removePin(_index);
            addPin(_pin);
        }

    }

    [Serializable]
    public class LinesSave
    {
        public List<LineSaveData> lines_data;

        public SerializableDictionary<Roles, ControllerSuspectLineTypes> suspect_lines;

        /// <summary>
        /// Cap used by both the renderer constructor and tryAddLine.
        /// </summary>
        public static int max_lines_saved = 200;
        

        public bool is_empty => lines_data.Count == 0;

        public LinesSave()
        {
            var _lines = new List<LineSaveData>();
            var _suspect_lines = new SerializableDictionary<Roles, ControllerSuspectLineTypes>();
            lines_data = _lines;
            suspect_lines = _suspect_lines;
        }

        public LinesSave(List<ModifiedUILineRenderer> _ui_lines, Dictionary<SuspectVisual, (ModifiedUILineRenderer, ControllerSuspectLineTypes)> _suspect_lines)
        {
            lines_data = new List<LineSaveData>();
            // Starts at the newest max_lines_saved renderers: 250 renderers start at index 50,
            // fewer than 200 start at 0; skipped renderers can leave fewer than 200 saved.
            for (int i = Mathf.Max(_ui_lines.Count - max_lines_saved, 0); i < _ui_lines.Count; ++i)
            {
                tryAddLine(_ui_lines[i]);
            }
            resetSuspectLines(_suspect_lines);
        }

        void addLine(LineSaveData _line)
        {
            lines_data.Add(_line);
        }

        public void tryAddLine(ModifiedUILineRenderer _line_renderer)
        {
            // Preset lines are never saved.
            if (_line_renderer.special_preset)
            {
                return;
            }
            if (_line_renderer.tryGetSaveData(out LineSaveData _save_data))
            {
                // At the cap the oldest entry is dropped first, so the list keeps the most recent
                // 200 saved lines.
                if (lines_data.Count >= max_lines_saved)
                {
                    lines_data.RemoveAt(0);
                }
                addLine(_save_data);
            }
        }

        public void resetSuspectLines(Dictionary<SuspectVisual, (ModifiedUILineRenderer, ControllerSuspectLineTypes)> _suspect_lines)
        {
            // Rebuilt from scratch on each call, so suspects missing from the argument lose their
            // saved entry.
            suspect_lines = new SerializableDictionary<Roles, ControllerSuspectLineTypes>();
            foreach (var _r in _suspect_lines)
            {
                // Only the line type is kept, keyed by role; visuals sharing a role overwrite each
                // other, and the last one enumerated wins.
                suspect_lines[_r.Key.role_type] = _r.Value.Item2;
            }
        }
    }
    
    [Serializable]
    public class StringSave
    {
        public List<StringSaveData> strings_data;

        public bool is_empty => strings_data.Count == 0;


        public StringSave()
        {
            strings_data = new List<StringSaveData>();
        }

        public StringSave(List<ConnectionString> _strings)
        {
            strings_data = _strings.Select(_s => _s.toSave()).ToList();
        }

        public void addString(StringSaveData _string)
        {
            strings_data.Add(_string);
        }

        public void removeString(int _index_1, int _index_2)
        {
            strings_data.RemoveAll(_p => _p.pin_connection.Item1 == _index_1 && _p.pin_connection.Item2 == _index_2);
        }
        
    }

    /// <summary>
    /// Serialized 
    /// </summary>
    [Serializable]
    public class LocationDataSave
    {
        public LocationTypes location_type;
        /// <summary>
        /// Board cell stored as an x, y integer pair.
        /// </summary>
        public STupple<int,int> board_position;

        public string unique_data;

        public LocationDataSave(LocationTypes _type, Vector2Int _board_position, string _unique_data)
        {
            location_type = _type;
            board_position = new STupple<int, int>(_board_position.x, _board_position.y);
            unique_data = _unique_data;
        }
    }

    /// <summary>
    /// Back alley save, to be unique json data for case save
    /// </summary>
    [Serializable]
    public struct BackAlleyCaseUniqueSaveData
    {
        public int health;
        public BackAlleyPouchSaveData pouch;
        /// <summary>
        /// Count per Back Alleys item type, copied into a serializable dictionary by the
        /// constructor.
        /// </summary>
        public SerializableDictionary<BackAlleysItemType, int> items_used;

        public BackAlleyCaseUniqueSaveData(int _health, BackAlleyPouchSaveData _pouch, Dictionary<BackAlleysItemType, int> _used)
        {
            health = _health;
            pouch = _pouch;
            items_used = _used.makeSerializable();
        }
    }

    [Serializable]
    public struct BackAlleyPouchSaveData
    {
        /// <summary>
        /// Pouch contents kept as parallel string lists, filled in as the caller gives them.
        /// </summary>
        public List<string> item_slots;
        public List<string> info;

        public BackAlleyPouchSaveData(List<string> _items, List<string> _info)
        {
            item_slots = _items;
            info = _info;
        }
    }

    [Serializable]
    public struct BackAlleyRegionUniqueSaveData
    {
        public int health;
        public int credits;
        public BackAlleyPouchSaveData pouch;

        /// <summary>
        /// The _money argument is stored as credits.
        /// </summary>
        public BackAlleyRegionUniqueSaveData(int _health, int _money, BackAlleyPouchSaveData _pouch)
        {
            health = _health;
            credits = _money;
            pouch = _pouch;
        }
    }
}
