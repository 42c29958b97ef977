/*
 * Produces the Blood Hound's clue. It scans the evil-looking roles that share its row or column
 * and keeps one direction per Manhattan distance. It then announces the direction at the smallest
 * distance, BARK for a tie, or SNIFF when none are in line. The chosen Direction is stored in
 * direction_said, which drives the hover highlighting in checkHoverFocus and the save string, and
 * the save constructor parses it back. The announcement uses a localisation key built from the
 * direction's integer value, falling back to the English switch. With bad info the role announces
 * a random Direction other than the true one.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Localisation;

using Random = System.Random;

public class BloodHound : RoleData {
    /// <summary>
    /// The integer values matter: NORTH through SNIFF are 0 to 5, so the random.Next ranges, the
    /// save string and the localisation key index all map onto them. EXCEPTION (-1) marks that no
    /// clue has been generated.
    /// </summary>
    private enum Direction {
        EXCEPTION = -1,
        NORTH = 0,
        EAST,
        SOUTH,
        WEST,
        BARK,
        SNIFF
    }
    /// <summary>
    /// Stays EXCEPTION until generateInfoString runs, and checkHoverFocus then matches no case and
    /// highlights nothing.
    /// </summary>
    private Direction direction_said = Direction.EXCEPTION;

    public BloodHound(
        int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public BloodHound(
        Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info,
        Maybe<Save.RoleDataSave> _disguise, Random _random,
        System.Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
        // Reverses getUniqueSaveData; a non-integer unique_data makes int.Parse throw here.
        direction_said = (Direction)(int.Parse(_save.unique_data));
    }

    public override Roles role { get { return Roles.BLOOD_HOUND; } }

    public override string english_name { get { return "Blood Hound"; }}
    public override string english_description {
        get {
            return TextHelper.whenInvestigated + ", I " +
                TextHelper.toString(Keywords.ANNOUNCE) +
                " the direction of the nearest " + TextHelper.evilRole +
                " from me that is in my column or row.\n" +
                "If the closest " + TextHelper.evilRoles +
                " are the same distance away from me, I start barking.\n" +
                "If I find no " + TextHelper.toString(Alignments.EVIL) + ", I sniff.";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extras = new List<(DescriptionType, string)>();

            extras.Add(
                (DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted +
                " I " +
                TextHelper.toString(Keywords.ANNOUNCE) +
                " a random result from the following list: north, east, south, west, bark, or sniff.\nThis result cannot be truthful.")
                );

            return extras;
        }
    }

    public override bool hasInfo {
        get { return true; }
    }

    public override bool has_hover_focus {
        get {
            return info_string.is_some;
        }
    }

    /// <summary>
    /// Highlights the cells the announced direction refers to, using the same axis convention as
    /// generateInfoString, where a smaller y is north.
    /// </summary>
    public override bool checkHoverFocus(CaseSnapshot _snap, UnityEngine.Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        if (!_occupent.is_a || !info_string.is_some) {
            return false;
        }
        switch (direction_said) {
            case Direction.NORTH: {
                if (_position.x == board_position.x) {
                    return _position.y < board_position.y;
                }
                return false;
            }
            case Direction.EAST: {
                if (_position.y == board_position.y) {
                    return _position.x > board_position.x;
                }
                return false;
            }
            case Direction.SOUTH: {
                if (_position.x == board_position.x) {
                    return _position.y > board_position.y;
                }
                return false;
            }
            case Direction.WEST: {
                if (_position.y == board_position.y) {
                    return _position.x < board_position.x;
                }
                return false;
            }
            // A tie can lie along either axis, so the whole row and column are highlighted.
            case Direction.BARK: {
                return _position.x == board_position.x || _position.y == board_position.y;
            }
            // No evil was found in line, so everything outside the row and column is highlighted;
            // the hound's own cell lies in both and is excluded.
            case Direction.SNIFF: {
                return !(_position.x == board_position.x || _position.y == board_position.y);
            }
        }
        return false;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Keyed by distance. Two in-line evil roles at the same distance must lie in different
        // directions, so a second hit on a key turns it into BARK.
        var nearest_direction = new Dictionary<int, Direction>();
        var evil = CaseHelper.getRolesInPlay(_snap.board).Values.Where(
            _e => _e.getVisualAlignment() == Alignments.EVIL &&
            _e.getAddress() != address); // ignore self if we're evil...
        evil.ToList().ForEach(_e => {
                var diff = _e.getBoardPosition() - board_position;
                // Only roles straight along the row or column count; diagonal ones are skipped.
                if (diff.x == 0 || diff.y == 0) {
                    var dist = UnityEngine.Mathf.Abs(diff.x) + UnityEngine.Mathf.Abs(diff.y);
                    // Example: with the hound at (3,3), an evil role at (3,1) gives diff (0,-2),
                    // distance 2, NORTH. Another at (5,3) gives diff (2,0), distance 2, EAST, so
                    // key 2 becomes BARK.
                    var dir = (diff.x == 0) ? (diff.y < 0) ? Direction.NORTH : Direction.SOUTH :
                        (diff.x > 0) ? Direction.EAST : Direction.WEST;
                    if (nearest_direction.ContainsKey(dist)) {
                        nearest_direction[dist] = Direction.BARK;
                    } else {
                        nearest_direction[dist] = dir;
                    }
                }
            });
        if (nearest_direction.Count == 0) {
            // With nothing in line the true answer is SNIFF (5); Next(0,5) yields 0 to 4, so a
            // bad-info clue never matches it.
            direction_said = (Direction)((has_bad_info) ? random.Next(0,5) : 5);
            return getStringFromDirection(direction_said);
        } else {
            // The smallest distance wins: with BARK at 2 and WEST at 1, the clue is WEST.
            var min_dist = nearest_direction.Keys.OrderBy(x => { return x;}).First();
            if (has_bad_info) {
                // Picks among all six directions and moves a match to the next value modulo 6, so
                // the result always differs from the truth; for example, true WEST (3) with r = 3
                // becomes BARK (4).
                var r = random.Next(0, 6);
                if ((int)(nearest_direction[min_dist]) == r) {
                    r = (r + 1) % 6;
                }
                direction_said = (Direction)(r); // Don't give the correct one...
                return getStringFromDirection(direction_said);
            } else {
                direction_said = nearest_direction[min_dist];
                return getStringFromDirection(direction_said);
            }
        }
    }

    private string getStringFromDirection(Direction _direction) {
        return checkTranslation(getLocInfoKey((int)_direction),
        () => getStringFromDirectionEnglish(_direction));
    }

    /// <summary>
    /// Throws for any value outside NORTH to SNIFF, including EXCEPTION.
    /// </summary>
    private string getStringFromDirectionEnglish(Direction _direction) {
        switch (_direction) {
            case Direction.NORTH: return "*Points North*";
            case Direction.EAST: return "*Points East*";
            case Direction.SOUTH: return "*Points South*";
            case Direction.WEST: return "*Points West*";
            case Direction.BARK: return "BARK BARK BARK!";
            case Direction.SNIFF: return "*sniffs*";
        }
        throw new System.InvalidOperationException(
            string.Format("No string for direction {0} set up!", _direction));
    }
    /// <summary>
    /// Sets the displayed text straight from the English strings without a translation lookup and
    /// without changing direction_said, then returns this for chaining.
    /// </summary>
    public RoleData createAndForceSetInfo(int _direction) {
        info_string = getStringFromDirectionEnglish((Direction)(_direction)).maybe();
        return this;
    }

    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }
    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.INNOCENT;
    }

    public override string getUniqueSaveData()
    {
        return ((int)(direction_said)).ToString();
    }

    /// <summary>
    /// The role formats as its enum name, so for SOUTH the key becomes "BLOOD_HOUND [i2]".
    /// </summary>
    private string loc_info_key { get { return string.Format("{0} [i#]", role); }}
    private string getLocInfoKey(int _info) {
        return loc_info_key.Replace("#", _info.ToString());
    }
}
