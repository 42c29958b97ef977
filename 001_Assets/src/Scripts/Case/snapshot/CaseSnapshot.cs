/*
 * Captures one state of a case for inspection and debug output: a board mapping grid positions to
 * an optional role or location, plus the solved flag, the action payload, the classification
 * counts and the true and visual suspect sets. Occupants and locations are not stored; CaseHelper
 * rebuilds them from the board on each property access. Subclasses define case_lost, which
 * case_over combines with case_solved. The debug methods turn this state into multi-line text, and
 * role info strings are produced by passing this snapshot back to the visual role.
 */
using System.Linq;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public abstract class CaseSnapshot
{
    /// <summary>
    /// Each cell holds nothing, a role (left) or a location (right). The field is public and
    /// writable, and the two views below are rebuilt from it on each read, so changes to it show up
    /// there.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> board;
    /// <summary>
    /// Recomputed from board on every read with nothing cached, so each use inside one method walks
    /// the board again.
    /// </summary>
    public Dictionary<int, RoleData> address_occupents { get { return CaseHelper.getRolesInPlay(board); } }
    public Dictionary<LocationTypes, LocationData> locations { get { return CaseHelper.getLocationsInPlay(board); } }
    public bool case_solved { get; private set; }
    public CaseActionPayload  payload { get; private set; }
    public Dictionary<RoleClassifications, int> classification_ratio { get; private set; }

    public HashSet<RoleData> visual_suspect_list { get; private set; }
    public HashSet<RoleData> true_suspect_list { get; private set; }

    /// <summary>
    /// Stores every argument by reference, so later changes to the passed collections are visible
    /// through this snapshot; the first set becomes visual_suspect_list and the second
    /// true_suspect_list.
    /// </summary>
    public CaseSnapshot(bool _case_solved, CaseActionPayload _payload, Dictionary<RoleClassifications, int> _classification_ratio, HashSet<RoleData> _suspect_list, HashSet<RoleData> _true_suspect_list, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        payload = _payload;
        classification_ratio = _classification_ratio;
        visual_suspect_list = _suspect_list;
        true_suspect_list = _true_suspect_list;
        board = _board;
        case_solved = _case_solved;
    }

    /// <summary>
    /// Defined by each concrete snapshot; case_over and the debug text depend on it.
    /// </summary>
    public abstract bool case_lost { get; }
    /// <summary>
    /// True once either outcome holds; case_solved is checked first, so when both are true
    /// debugPrint reports Solved!
    /// </summary>
    public virtual bool case_over { get { return case_solved || case_lost; } }

    public virtual string debugPrint(List<CaseQuirks> _case_quirks)
    {
        // Solved takes precedence over lost, and an ongoing case prints false.
        string _str = "Case Over: " + (case_solved ? "Solved!"
                                       : case_lost ? "Lost!"
                                       : "false") + "\n";

        // All four classifications must be keys in classification_ratio, otherwise the dictionary
        // indexer throws KeyNotFoundException.
        _str += $"Classification Ratio: I- {classification_ratio[RoleClassifications.INNOCENT]} | M- {classification_ratio[RoleClassifications.MEDDLER]} | U- {classification_ratio[RoleClassifications.UNDERLING]} | T- {classification_ratio[RoleClassifications.TRAITOR]}\n";

        // Each role is followed by " | ", so a list of two ends with a trailing separator, and an
        // empty set prints nothing after the label.
        _str += "\nSuspect List: " + true_suspect_list.Aggregate("",
                                                                 (_a, _s) => _a += _s.role.ToString() + " | ");
        // The visual list is printed only when its count differs from the true list's count.
        _str += "\n" + (true_suspect_list.Count != visual_suspect_list.Count ? "Visual Suspect List: "
                                                                             + visual_suspect_list.Aggregate("",
                                                                                                             (_a, _s) => _a += _s.role.ToString() + " | ")
                                                                             + "\n"
                                                                             : "");

        // Arrested is shown in preference to dead, and a role that is neither gets an empty status
        // column.
        _str += "Address Occupents: \n\n" + address_occupents.Aggregate("",
                                                                       (_a, _kvp) => _a += $"{_kvp.Key} {_kvp.Value.getBoardPosition()}: {_kvp.Value.role} | {_kvp.Value.getTrueAlignment()} | {(_kvp.Value.getIsArrested() ? "Arrested" : _kvp.Value.getIsDead() ? "Dead" : "")}\n");

        _str += "\nLocations: \n" + locations.Aggregate("", (_a, _l) => _a += $"{_l.Key} at {_l.Value.getBoardPosition()}\n");
        // Quirks come from the caller rather than from the snapshot and must be non-null.
        _str += "\nCase Quirks: " + _case_quirks.Aggregate("", (_a, _q) => _a += _q.ToString() + " | ");

        return _str;
    }

    public virtual string debugPrintExtra(List<CaseQuirks> _case_quirks)
    {
        // Unlike debugPrint, this reports only the solved flag, not lost, and formats each
        // occupant through getOccupentDebug.
        string _str = $"Case Solved: {case_solved}\n";

        _str += $"Classification Ratio: I- {classification_ratio[RoleClassifications.INNOCENT]} | M- {classification_ratio[RoleClassifications.MEDDLER]} | U- {classification_ratio[RoleClassifications.UNDERLING]} | T- {classification_ratio[RoleClassifications.TRAITOR]}\n";

        _str += "Suspect List: " + true_suspect_list.Aggregate("",
                                                               (_a, _s) => _a += _s.role.ToString() + " | ");
        _str += "\n" + (true_suspect_list.Count != visual_suspect_list.Count ? "Visual Suspect List: "
                                                                             + visual_suspect_list.Aggregate("",
                                                                                                             (_a, _s) => _a += _s.role.ToString() + " | ")
                                                                             + "\n"
                                                                             : "");

        _str += "Address Occupents: \n" + address_occupents.Aggregate("",
                                                                      (_a, _kvp) => _a += getOccupentDebug(_kvp));

        _str += "\nLocations: \n" + locations.Aggregate("", (_a, _l) => _a += $"{_l.Key} at {_l.Value.getBoardPosition()}\n");
        _str += "\nCase Quirks: " + _case_quirks.Aggregate("", (_a, _q) => _a += _q.ToString() + " | ");

        return _str;
    }

    /// <summary>
    /// Status precedence is arrested, then dead, then investigated; disguise, obscured and tainted
    /// markers are appended independently of it.
    /// </summary>
    protected string getOccupentDebug(KeyValuePair<int, RoleData> _kvp)
    {
        RoleData _visual = _kvp.Value.getVisualRole();

        string _str = $"{_kvp.Key} {_kvp.Value.getBoardPosition()}: ";

        // getDisguise().value is read only when getIsDisguised() is true, and the disguise's role
        // is printed in lower case inside brackets.
        _str += $"{_kvp.Value.role}{(_kvp.Value.getIsDisguised() ? " (" + _kvp.Value.getDisguise().value.role.ToString().ToLower() + ")" : "")}";
        _str += $" | {_kvp.Value.getTrueAlignment()}{(_kvp.Value.getIsArrested() ? " | Arrested" : _kvp.Value.getIsDead() ? " | Dead" : _kvp.Value.getIsInvestigated() ? "| Investigated" : "")}";
        _str += $"{(_kvp.Value.getIsObscured() ? " | Obscured " : "")}";

        // Tainted is shown if either the true role or its visual role is tainted.
        if (_kvp.Value.getIsTainted() || _kvp.Value.getVisualRole().getIsTainted())
        {
            _str += " | Tainted";
        }

        // The quoted info comes from the visual role and is filled only when that role has info
        // and the true role has been investigated or arrested; otherwise an empty pair of quotes
        // is printed.
        _str += " | \"" + (_visual.hasInfo && (_kvp.Value.getIsInvestigated() || _kvp.Value.getIsArrested()) ? _visual.getInfoString(this) : "") + "\"";

        return _str + "\n";
    }

    /// <summary>
    /// Same layout as getOccupentDebug but takes a role directly, labels it with getAddress(), adds
    /// a Hidden marker and appends the role's truth string after a blank line when that string is
    /// non-empty.
    /// </summary>
    public string occupentDebugString(RoleData _role)
    {
        RoleData _visual = _role.getVisualRole();

        string _str = $"{_role.getAddress()} {_role.getBoardPosition()}: ";

        _str += $"{_role.role}{(_role.getIsDisguised() ? " (" + _role.getDisguise().value.role.ToString().ToLower() + ")" : "")}";
        _str += $" | {_role.getTrueAlignment()}{(_role.getIsArrested() ? " | Arrested" : _role.getIsDead() ? " | Dead" : _role.getIsInvestigated() ? " | Investigated" : "")}";
        _str += $"{(_role.getIsObscured() ? " | Obscured " : "")}";
        _str += $"{(_role.getIsHidden() ? " | Hidden " : "")}";

        if (_role.getIsTainted() || _role.getVisualRole().getIsTainted())
        {
            _str += " | Tainted";
        }

        _str += " | \"" + (_visual.hasInfo && (_role.getIsInvestigated() || _role.getIsArrested()) ? _visual.getInfoString(this) : "") + "\"";

        string _truth = _role.getTruthString();

        if (_truth != "")
        {
            _str += "\n\n" + _truth;
        }

        return _str + "\n";
    }
}
