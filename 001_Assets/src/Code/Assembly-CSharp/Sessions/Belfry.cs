/*
 * Belfry role for the clock variant. When this role is investigated with good info, while alive
 * and not arrested, it records an hour derived from the clock payload and tells the board's clock
 * tower to ring at that hour. The recorded hour goes into the save string as a bare integer, and
 * -1 stands for no hour recorded yet. Its info text is a fixed line, and hover focus highlights
 * clock-tower locations.
 */
using System;
using System.Collections.Generic;
using Save;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;

public class Belfry : ClockRoleData {

    /// <summary>
    /// Hour recorded at the moment of investigation, and the only state written to the save string.
    /// -1 means none has been recorded yet.
    /// </summary>
    int time_investigated = -1;

    public Belfry(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    /// <summary>
    /// Restores time_investigated from the string written by getUniqueSaveData. A string that does
    /// not parse is logged and falls back to -1 rather than aborting the load.
    /// </summary>
    public Belfry(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        try {
            time_investigated = int.Parse(_save.unique_data);
        } catch(Exception e) {
            Debug.LogError($"Failed to load {role}! ({_save.unique_data})\nError: {e}");
            time_investigated = -1;
        }
    }

    public override Roles role => Roles.BELFRY;
    public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(new SuspectLocationGC(LocationTypes.CLOCK_TOWER));
    public override string english_name => "Belfry";
    public override string english_description => $"I make the {TextHelper.toString(LocationTypes.CLOCK_TOWER)} ring an extra time when I am {TextHelper.investigated}.\n" +
        $"I add a {TextHelper.toString(LocationTypes.CLOCK_TOWER)} on the {TextHelper.toString(Keywords.BOARD)} when I am {TextHelper.toString(Keywords.SUSPECTED)}.";
    public override List<(DescriptionType type, string text)> english_extra_descriptions {
        get {
            return new List<(DescriptionType, string)>() {
                (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I do not cause the {TextHelper.toString(LocationTypes.CLOCK_TOWER)} to ring an extra time.")
            };
        }
    }

    public override string credits => "Tempest, PlainOwlRanger";

    public override bool hasInfo => true;

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Highlights only board cells that hold a location (the Either's b side) whose type is the
        // clock tower.
        return _occupent.is_b && _occupent.maybe_b.value.location_type == LocationTypes.CLOCK_TOWER;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address) {
        // Acts only when this role is the one investigated and it has good info, is alive and is
        // not arrested. Otherwise the board passes through untouched and the base hook is skipped
        // as well.
        if (_investigated_address != address || has_bad_info || dead || arrested) { return _board; }
        // Example: a payload with hour_passed 5 records 7, which is the hour handed to the tower
        // below.
        time_investigated = (_payload as ClockCaseActionPayload).hour_passed+2;
        Dictionary<LocationTypes, LocationData> locations = CaseHelper.getLocationsInPlay(_board);
        // The generation constraint asks for a clock tower, so a board without one is logged as an
        // error and returned unchanged.
        if (!locations.ContainsKey(LocationTypes.CLOCK_TOWER)) { Debug.LogError($"No clocktower in a {role} game detected?"); return _board; }
        (locations[LocationTypes.CLOCK_TOWER] as ClockTower).ringNow(time_investigated, case_ref);
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    public override string generateInfoString(CaseSnapshot _snap) {
        return checkTranslation(englishInfo);
    }

    string englishInfo() {
        return "Bing Bong Bing Bong!";
    }

    public override string getUniqueSaveData() {
        return $"{time_investigated}";
    }
}
