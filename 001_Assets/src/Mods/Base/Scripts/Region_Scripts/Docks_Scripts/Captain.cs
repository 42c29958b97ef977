/*
 * Implements a docks-region role that announces whether any visibly traitor role is on or around
 * the boat, inverting the answer when it has bad info. It adds two fuel the first time the boat
 * lands on its own square. The fuel_regained flag makes that reward one-time; it is saved as "t"
 * or an empty string and read back by the save constructor. Each boat move clears its info so the
 * announcement is regenerated for the new position.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Captain : DocksRoleData
{
    const int am_fuel = 2;
    bool fuel_regained;

    public Captain(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Captain(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Only the exact text "t" restores true; anything else, including an empty string,
            // reads as false.
            fuel_regained = _save.unique_data == "t";
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            fuel_regained = false;
        }
    }

    public override Roles role => Roles.CAPTAIN;

    public override string english_name => "Captain";
    public override string english_description => $"I {TextHelper.toString(Keywords.ANNOUNCE)} if the {TextHelper.toString(Keywords.BOAT)} is {TextHelper.toString(Keywords.SURROUNDING)} or on a {TextHelper.traitorRole}. The first time the {TextHelper.toString(Keywords.BOAT)} is moved onto me, regain {am_fuel} {TextHelper.toString(Keywords.FUEL)}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _with = new List<(DescriptionType, string)>();

            _with.Add((DescriptionType.SPECIAL, "When the " + TextHelper.toString(Keywords.BOAT) + " is " + TextHelper.toString(Keywords.SURROUNDING) + " a " + TextHelper.traitorRole + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " \"" + loc_marker_1 + "\". Otherwise I " + TextHelper.toString(Keywords.ANNOUNCE) + " \"" + loc_marker_2 + "\""));
            _with.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            _with.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounceOppositeOfTrue));

            return _with;
        }
    }

    /// <summary>
    /// Only SPECIAL descriptions carry the markers, which are swapped for the translated danger and
    /// calm messages so the text matches what is announced.
    /// </summary>
    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if (_type != DescriptionType.SPECIAL)
        {
            return _description;
        }

        return _description.Replace(loc_marker_1, checkTranslation(englishInfo)).Replace(loc_marker_2, checkTranslation(loc_no_info_key, englishInfoNoTraitor));
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Built for the TRAITOR classification with a value of 1 and the NEVER_IGNORE disguise
        // setting.
        return new RoleGenerationConstraints(new ClassificationRatioGC(RoleClassifications.TRAITOR, 1, DisguiseConstraintType.NEVER_IGNORE));
    }

    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        // Checks every role in play for a visible traitor classification on the boat's square or
        // around it; the explicit equality covers the on case alongside isSurroundingOrOn.
        var _near = _snap.board.getRolesInPlay().Values.Any(_r => _r.getVisualClassification() == RoleClassifications.TRAITOR && (_r.getBoardPosition() == _snap.docks_payload.boat.position || CaseHelper.isSurroundingOrOn(_r.getBoardPosition(), _snap.docks_payload.boat.position)));

        // Bad info flips the truth, so a lying or tainted captain states the opposite.
        if (has_bad_info)
        {
            _near = !_near;
        }

        if (_near)
        {
            return checkTranslation(englishInfo);
        }

        return checkTranslation(loc_no_info_key, englishInfoNoTraitor);
    }

    string englishInfo()
    {
        return "There is danger close by.";
    }

    string englishInfoNoTraitor()
    {
        return "The waters are calm.";
    }

    public override bool has_hover_focus => true;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!(_snap.payload is DocksCaseActionPayload _payload))
        {
            Debug.LogError($"Trying to check hover focus for role in the wrong region!!! {role}!");
            return false;
        }

        return _occupent.is_a && (CaseHelper.isSurroundingOrOn(_position, _payload.boat.position) || _position == _payload.boat.position);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        if (dead)
        {
            return _board;
        }

        resetInfo();

        // Info is reset before this check, on every move. A captain with bad info, a bonus already
        // taken, or a boat landing elsewhere each return without calling base.
        if (has_bad_info || fuel_regained || _new_pos != board_position)
        {
            return _board;
        }

        // Marking first means any later move onto this square fails the check above.
        fuel_regained = true;

        docks_case.addFuel(am_fuel);

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        if (!fuel_regained)
        {
            return "";
        }

        return "t";
    }

    /// <summary>
    /// Translation key for the calm message; the danger message is translated without an explicit
    /// key.
    /// </summary>
    string loc_no_info_key => $"{role} [info_no]";
}
