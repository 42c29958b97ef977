using System;
using GaldeRex.Maybe;
using UnityEngine;

/// <summary>
/// The state a role holds on the board: where it stands and what happened to it. Held by the true self of a
/// RoleData (disguises read their true self's) and saved as Save.RoleInfoSave.
/// </summary>
[Serializable]
public class RoleDataInfo
{
    public int address;
    public Vector2Int board_position;
    public bool investigated;
    public bool arrested;
    public bool dead;
    public bool tainted;
    public bool disguise_tainted;
    public bool lying;
    public bool obscured;
    public bool hidden;
    public Alignments alignment;
    public RoleClassifications classification;
    // keys of what blocks the investigation, "" when nothing does
    public string blocking_investigation = "";
    public Maybe<string> info_string = new Maybe<string>();
    // '#'-separated temporary states, each starting with its marker
    public string temp_states = "";

    public RoleDataInfo(RoleClassifications _classification, Alignments _alignment)
    {
        classification = _classification;
        alignment = _alignment;
    }

    public RoleDataInfo(RoleClassifications _classification, Alignments _alignment, int _address, Vector2Int _board_position) : this(_classification, _alignment)
    {
        address = _address;
        board_position = _board_position;
    }

    public RoleDataInfo(Save.RoleInfoSave _save)
    {
        address = _save.address;
        board_position = _save.board_position;
        investigated = _save.investigated;
        arrested = _save.arrested;
        dead = _save.dead;
        tainted = _save.tainted;
        disguise_tainted = _save.disguise_tainted;
        lying = _save.lying;
        obscured = _save.obscured;
        hidden = _save.hidden;
        alignment = _save.alignment;
        classification = _save.classification;
        blocking_investigation = _save.blocking_investigation ?? "";
        info_string = _save.info_string ?? new Maybe<string>();
        temp_states = _save.temp_states ?? "";
    }

    /// <summary>Removes every temporary state that starts with the marker.</summary>
    public void resetTempState(string _marker)
    {
        string _built = "";
        foreach (string _s in temp_states.Split('#'))
        {
            if (_s != "" && !_s.StartsWith(_marker)) _built += '#' + _s;
        }
        temp_states = _built;
    }
}
