/*
 * Defines a docks role that, at round start, hides one other visible role and reports how far the
 * boat is from it. Normally it picks among meddlers and underlings; with bad info it picks among
 * innocents. The chosen role's address is kept in role_hidden, where -1 means none was picked. The
 * info string is rebuilt from the boat position, and every boat move resets info so the distance
 * follows the boat. role_hidden and the last distance are saved as a comma-separated pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

public class TreasureHunter : DocksRoleData
{
    /// <summary>
    /// Address of the role this one hid, or -1 when none. It also drives the truth text and the
    /// hover focus.
    /// </summary>
    private int role_hidden = -1;
    /// <summary>
    /// The last distance written by generateDocksInfoString, which getUniqueSaveData stores
    /// alongside role_hidden.
    /// </summary>
    private int distance_to_role = -1;

    public TreasureHunter(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public TreasureHunter(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
        try {
            // Expects the "address,distance" form written by getUniqueSaveData, for example "4,2".
            // A missing second part or text that is not a number throws and is caught below, which
            // resets both fields to -1.
            var splitted = _save.unique_data.Split(',');
            role_hidden = Int32.Parse(splitted[0]);
            distance_to_role = Int32.Parse(splitted[1]);
        }
        catch (Exception e) {
            Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {e}");
            role_hidden = -1;
            distance_to_role = -1;
        }
    }

    public override string credits { get { return "Bralerix"; } }

    public override Roles role { get { return Roles.TREASURE_HUNTER; } }
    public override int execution_order { get { return CaseHelper.LAST_MEDDLER; } }

    public override string english_name { get { return "Treasure Hunter"; } }
    public override string english_description {
        get {
            return @"I " + TextHelper.toString(Keywords.HIDE) + " a " + TextHelper.toString(RoleClassifications.MEDDLER) + " or " + TextHelper.underlingRole + @". I "
                + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.toString(Keywords.STEPS) + " the " + TextHelper.toString(Keywords.BOAT) + " is"
                + @" from the " + TextHelper.toString(Keywords.ROLE) + " I " + TextHelper.hid + @". " + TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.HIDE) + " an " + TextHelper.innocentRole
                + " instead.";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extra = new List<(DescriptionType, string)>();
            extra.Add((DescriptionType.SPECIAL, "I cannot " + TextHelper.toString(Keywords.HIDE) + " myself."));
            extra.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            extra.Add((DescriptionType.LYING_OR_TAINTED, "I truthfully " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.toString(Keywords.STEPS) + " the " + TextHelper.toString(Keywords.BOAT) + " is from the "
                + TextHelper.toString(Keywords.ROLE) + " I " + TextHelper.hid + @" even when I am " + TextHelper.lyingOrTainted + "."));
            return extra;
        }
    }

    public override bool hasInfo { get { return true; } }

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) {
        if (role_hidden == -1)
            return checkTranslation(loc_no_info_key, englishNoInfo);

        // Looks up the hidden role among the roles in play by its stored address, then measures
        // the cardinal distance from it to the boat position in this snapshot.
        var distance = CaseHelper.cardinalDistance(_snap.board.getRolesInPlay()[role_hidden].getBoardPosition(), _snap.docks_payload.boat.position);
        distance_to_role = distance;
        return checkTranslationWithPlural(englishInfo, distance);
    }

    string englishInfo(string _data) {
        return "I've hidden a treasure " + _data + " step{#/s} away.";
    }

    string englishNoInfo() {
        return "I found no treasure.";
    }

    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(RoleGenerationMarkers.HIDES);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        if (dead || arrested)
            return _board;
        // Bad info switches the candidate pool to innocents. Roles that are already hidden are
        // filtered out, and so is the hunter itself, so it never hides itself or hides a role
        // twice.
        List<RoleData> roles_in_play = (has_bad_info ? _board.getRolesInPlayOfClass(RoleClassifications.INNOCENT) : _board.getRolesInPlayOfClass(RoleClassifications.MEDDLER, RoleClassifications.UNDERLING))
                                       .Where(_r => { return !_r.getIsHidden() && !(_r.getAddress() == address); }).ToList();

        // With no candidates, role_hidden keeps its earlier value and the base handler is skipped,
        // the same as in the dead or arrested case above.
        if (roles_in_play.Count == 0)
            return _board;
        var reveal = roles_in_play.getRandomElementFromList(random);
        role_hidden = reveal.getAddress();
        reveal.setHidden(true);
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
        if (dead)
            return _board;
        // Info is reset on each boat move so the step count can be rebuilt against the new boat
        // square.
        resetInfo();
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getTruthString()
    {
        // A line naming the hidden role is added only when role_hidden is positive. The -1 none
        // marker gives just the base truth text.
        return (role_hidden > 0 ? TextHelper.hidOneLocalised(role_hidden) + "\n" : "") + base.getTruthString();
    }
    public override bool has_truth_hover_focus { get { return role_hidden > 0; } }
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Focus ends when the player hovers the hidden role: the occupant must be a role, not a
        // location, and must carry the recorded address.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == role_hidden;
    }

    public override string getUniqueSaveData()
    {
        return $"{role_hidden},{distance_to_role}";
    }

    string loc_no_info_key { get { return $"{role} [info_no]"; } }
}
