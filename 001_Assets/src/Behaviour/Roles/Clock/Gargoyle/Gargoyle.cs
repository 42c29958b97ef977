/*
 * Defines a good, innocent clock-tower role whose investigation schedules an extra tower ring and
 * whose later tower rings make it name an evil role. Being investigated adds a ring six hours
 * after the current hour, whether or not its info is bad. Each later tower ring, while it is
 * investigated, alive and not arrested, picks an evil role it has not named before. Truthful, it
 * picks from evil roles in play; lying or tainted, from evil-looking roles not in play. The names
 * and a flag for running out of roles live in one serializable struct, which is the save data and
 * decides hasInfo.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Gargoyle : ClockRoleData {

    /// <summary>
    /// This is a mutable struct held in a field, so calls like mentionNewRole and writes to
    /// no_roles_left change the stored value. If it were read through a property or a local
    /// variable, those changes would only affect a copy.
    /// </summary>
    private GargoyleSaveInfo gargoyle_save;

    public Gargoyle(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address,
        _board_position, _random, _true_self) { 
            // Starts with no names and no exhaustion flag, so hasInfo is false until the tower
            // first rings.
            gargoyle_save = new GargoyleSaveInfo(false, new List<Roles>());
        }
    public Gargoyle(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
            try {
                // Restores the struct from the JSON written by getUniqueSaveData. If the JSON is
                // bad, the error is logged and the role falls back to the same empty state a new
                // one starts with.
                gargoyle_save = JsonUtility.FromJson<GargoyleSaveInfo>(_save.unique_data);
            }
            catch (System.Exception ex) {
            Debug.LogError($"Failed to load {role}!\n{_save.unique_data}\nError: {ex}");
            gargoyle_save = new GargoyleSaveInfo(false, new List<Roles>());
        }
        }

    public override Roles role => Roles.GARGOYLE;

    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(new SuspectLocationGC(LocationTypes.CLOCK_TOWER));
    }

    public override string english_name => "Gargoyle";
    public override string english_description => "If I am " + TextHelper.investigated + " when the " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " rings "
    +  "I " + TextHelper.toString(Keywords.ANNOUNCE) + " an " + TextHelper.toString(Keywords.IN_PLAY) + " " + TextHelper.evilRole + " if possible.\n"
    +  "I make the " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " ring 4 hours after I am " + TextHelper.investigated + ".\n"
    +  "I add a " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " on the " + TextHelper.toString(Keywords.BOARD) + " when I am " + TextHelper.toString(Keywords.SUSPECTED) + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var retVal = new List<(DescriptionType, string)>();
            retVal.Add((DescriptionType.SPECIAL, "I make the " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " ring even if I am " + TextHelper.lyingOrTainted + "."));
            retVal.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " a " + 
            TextHelper.toString(Keywords.NOT_IN_PLAY) + " " + TextHelper.evilRole + " if possible instead."));
            return retVal;
        }
    }

    public override bool hasInfo => gargoyle_save.has_announcement;

    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.INNOCENT;
    }

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Highlights only location occupants that are clock towers.
        return _occupent.is_b && _occupent.maybe_b.value.location_type == LocationTypes.CLOCK_TOWER;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
        onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
            int _investigated_address) {
        // Runs only when this role is the one being investigated. For example, when investigated
        // after 10 hours have passed, it schedules a ring at hour 16 credited to the gargoyle. The
        // payload is cast to ClockCaseActionPayload to read the hour.
        if (_investigated_address == address) {
            var board_locations = CaseHelper.getLocationsInPlay(_board);
            if (!board_locations.ContainsKey(LocationTypes.CLOCK_TOWER)) {
                Debug.LogError($"No clocktower in a {role} game detected?");
                return _board;
            }
            (board_locations[LocationTypes.CLOCK_TOWER] as ClockTower).addNewScheduledRingTime((_payload as ClockCaseActionPayload).hour_passed + 6, ClockTower.ClockTowerRingAttribution.GARGOYLE);
        }
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
        onLocationTriggeredAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
            List<RoleData> _suspects, LocationData _location) {
        // Ignores other locations, and does nothing unless it has been investigated and is neither
        // arrested nor dead.
        if (_location.location_type != LocationTypes.CLOCK_TOWER || arrested || dead || !investigated)
            return _board;
        if (has_bad_info) {
            // With bad info, the candidates are roles not in play whose visible alignment is evil.
            var rolesNotInPlayEvil = CaseHelper.getRolesNotInPlay(_board, _suspects).Where(_e => _e.getVisualAlignment() == Alignments.EVIL).Select(_e => _e.role).ToList();
            // Roles already named are left out, so each ring names a new role until the candidates
            // run out.
            var validRoles = rolesNotInPlayEvil.Where(_r => !gargoyle_save.roles_mentioned.Contains(_r)).ToList();
            if (validRoles.Count > 0) {
                gargoyle_save.mentionNewRole(validRoles.getRandomElementFromList(random));
            } else {
                // Nothing here ever clears this flag, so every later info string says none are
                // left.
                gargoyle_save.no_roles_left = true;
            }

        } else {
            // With truthful info, the candidates are in-play roles whose visible alignment is
            // evil.
            var rolesInPlay = CaseHelper.getRolesInPlay(_board).Values.Where(_e => _e.getVisualAlignment() == Alignments.EVIL).Select(_e => _e.role).ToList();
            var validRoles = rolesInPlay.Where(_r => !gargoyle_save.roles_mentioned.Contains(_r)).ToList();
            if (validRoles.Count > 0) {
                gargoyle_save.mentionNewRole(validRoles.getRandomElementFromList(random));
            } else {
                gargoyle_save.no_roles_left = true;
            }
        }
        // Clears the cached info so the next read rebuilds it with the newly named role or the
        // none-left message.
        resetInfo();
        return base.onLocationTriggeredAction(_board, _payload, _suspects, _location);
    }

    public override string generateInfoString(CaseSnapshot _snap) {
        if (!gargoyle_save.no_roles_left) {
            // Shows only the most recently named role; earlier names stay in the list only to
            // block repeats.
            return checkTranslationWithData(getInfoStringRoleEnglish, gargoyle_save.latest);
        } else {
            return checkTranslation(loc_info_no_role, getInfoStringNoRolesLeftEnglish);
        }
    }

    private string getInfoStringRoleEnglish(string _data) {
        return "I... See... " + _data;
    }

    private string getInfoStringNoRolesLeftEnglish() {
        return "I... See... None... Left...";
    }

    public override string getUniqueSaveData() {
        // JsonUtility writes the struct's public fields, so the flag and the role list survive a
        // save and load, while the computed properties are not stored.
        return JsonUtility.ToJson(gargoyle_save);
    }

    [System.Serializable]
    private struct GargoyleSaveInfo {
        public bool no_roles_left;
        public List<Roles> roles_mentioned;
        public bool has_announcement => no_roles_left || roles_mentioned.Count > 0;
        public void mentionNewRole(Roles _role) {
            roles_mentioned.Add(_role);
        }
        public string latest => TextHelper.toStringPlain(roles_mentioned.last());
        public GargoyleSaveInfo(bool _nrl, List<Roles> _mentioned) {
            no_roles_left = _nrl;
            roles_mentioned = _mentioned;
        }
    }
    /// <summary>
    /// Translation key for the none-left message, built from the role name.
    /// </summary>
    private string loc_info_no_role => role + " [no_role]";

}
