/*
 * Defines a self-confirming clock-tower role that announces an hour at which the tower will ring.
 * At round start a truthful maker picks one of the tower's scheduled rings credited to the tower
 * or the fearmonger and stores it in ring_time, which is also its save data. generateInfoString
 * then reports that hour as a one-hour window. A lying or tainted maker never sets ring_time and
 * instead names an hour at least one hour away from every recorded or scheduled ring.
 * createAndForceSetInfo lets other code fix the announced hour directly.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using GaldeRex.Maybe;
using GaldeRex;
using Save;
using UnityEngine;

public class ClockMaker : ClockRoleData {
    private int ring_time = -1; // Represents the ring time that the clock maker mentions. -1 means this role is trash.

    public ClockMaker(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address,
        _board_position, _random, _true_self) { }

    public ClockMaker(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
        try {
            // unique_data holds the ring_time text saved by getUniqueSaveData. If parsing fails,
            // the error is logged and ring_time falls back to -1, so generateInfoString picks a
            // time from the board instead.
            ring_time = int.Parse(_save.unique_data);
        }
        catch (System.Exception ex) {
            Debug.LogError($"Failed to load {role}!\nData: {_save.unique_data}\nError: {ex}");
            ring_time = -1;
        }
    }

    public override Roles role => Roles.CLOCK_MAKER;

    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints( RoleGenerationMarkers.SELF_CONFIRM,
            new SuspectLocationGC(LocationTypes.CLOCK_TOWER) );
    }

    public override string english_name => "Clock Maker";
    public override string english_description => TextHelper.whenInvestigated +
                                                  ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " one time the " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " will ring. I add a " +
                                                  TextHelper.toString(LocationTypes.CLOCK_TOWER) + " on the " + TextHelper.toString(Keywords.BOARD) + " when I am " + TextHelper.toString(Keywords.SUSPECTED) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var retVal = new List<(DescriptionType, string)>();
            retVal.Add((DescriptionType.SPECIAL, TextHelper.iAmSelfConfirm));
            retVal.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " a time during which the " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " will not ring."));
            return retVal;
        }
    }

    public override bool hasInfo => true;

    public override bool has_hover_focus => true;
    /// <summary>
    /// Highlights only location occupants that are clock towers.
    /// </summary>
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        return !_occupent.is_a && _occupent.maybe_b.value.location_type == LocationTypes.CLOCK_TOWER;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
        onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
            List<RoleData> _suspects) {
        // With bad info, ring_time stays -1 and the base action is skipped; generateInfoString
        // builds the false time later.
        if (has_bad_info) return _board;
        var board_locations = CaseHelper.getLocationsInPlay(_board);
        if (!board_locations.ContainsKey(LocationTypes.CLOCK_TOWER)) {
            Debug.LogError($"No clock tower in play! {role}");
            return _board;
        }
        // Only rings credited to the tower or the fearmonger are candidates, so a ring credited to
        // the gargoyle is never the one announced here.
        var ring_times = (board_locations[LocationTypes.CLOCK_TOWER] as ClockTower).scheduled_rings.Where(_r => _r.Item2.equalToAny(ClockTower.ClockTowerRingAttribution.CLOCKTOWER, ClockTower.ClockTowerRingAttribution.FEARMONGER)).Select(_r => _r.Item1).ToList();
        if (ring_times.Count == 0) {
            Debug.LogError($"Clock tower has no ring times? {role}");
            return _board;
        }
        // The hour is chosen once, using the role's own random source, so it stays fixed for later
        // info generation and is what gets saved.
        ring_time = ring_times.getRandomElementFromList(random);
        return base.onRoundStartAction(_board, _payload, _suspects);
    }
    public override string generateInfoString(CaseSnapshot _snap) {
        // A truthful maker that already has a chosen hour reports it directly; every other case
        // reads the board snapshot.
        if (!has_bad_info && ring_time != -1) {
            return getInfoStringWithTime(ring_time);
        }
        var board_locations = CaseHelper.getLocationsInPlay(_snap.board);
        if (!board_locations.ContainsKey(LocationTypes.CLOCK_TOWER)) {
            // Without a tower, a truthful maker says so plainly, while a lying one still names an
            // hour from 1 to 23, because Next excludes its upper bound.
            return !has_bad_info ? "There is no Clock Tower in this town." : getInfoStringWithTime(random.Next(1, 24));
        }
        var clock_tower = board_locations[LocationTypes.CLOCK_TOWER] as ClockTower;
        // Collects past and upcoming ring hours together; the lying branch avoids all of them, and
        // the truthful fallback picks from them.
        var allRings = clock_tower.recorded_rings.copy().addRange(clock_tower.scheduled_rings.Select(_e => _e.Item1));

        if (has_bad_info) {
            var viable_ring_times = new List<int>();
            // Tries hours 2 to 23 and keeps only those with no ring at that hour or at the hour on
            // either side. For example, with rings at 5 and 9, hours 4 to 6 and 8 to 10 are
            // dropped, leaving 2, 3, 7 and 11 to 23.
            for (var hour = 2; hour < 24; hour++) {
                if (!allRings.Contains(hour) && !allRings.Contains(hour-1) && !allRings.Contains(hour + 1)) {
                    // Does not have the tower ring in last or next hour
                    viable_ring_times.Add(hour);
                }
            }
            return getInfoStringWithTime(viable_ring_times.getRandomElementFromList(random));
        }
        // This truthful fallback is reached when ring_time is -1; any recorded or scheduled ring
        // may be announced, whatever it is credited to.
        return getInfoStringWithTime(allRings.getRandomElementFromList(random));
    }

    public RoleData createAndForceSetInfo(int _time) {
        // Sets the cached info string directly, bypassing generateInfoString, and returns this so
        // calls can be chained.
        info_string = getInfoStringWithTime(_time).maybe();
        return this;
    }

    private string getInfoStringWithTime(int _hour) {
        // The announced window runs from the given hour to the next one, so 14 gives 14h to 15h;
        // the two value lambdas supply the numbers put into a translated string.
        return checkTranslationWithReplace(() => getInfoEnglish(_hour.ToString(), (_hour + 1).ToString()),
            () => _hour.ToString(), () => (_hour + 1).ToString());
    }

    private string getInfoEnglish(string _data_1, string _data_2) {
        return "The Clock Tower will ring from " + _data_1 + "h to " + _data_2 + "h";
    }

    public override string getUniqueSaveData() {
        return ring_time.ToString();
    }
}
