/*
 * Implements a docks-region role that names the closest alive, unarrested evil role to the boat,
 * picking randomly from those returned, or says the coast is clear when none remain. With bad info
 * it instead names a random suspected traitor or underling that is not one of the closest roles.
 * While alive, it clears its info on every arrest, kill and boat move, since each can change the
 * answer.
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Coastguard : DocksRoleData
{
    public Coastguard(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Coastguard(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.COASTGUARD;

    public override string english_name => "Coastguard";
    public override string english_description => $"I {TextHelper.toString(Keywords.ANNOUNCE)} the identity of the closest {TextHelper.toString(Keywords.UNARRESTED)} {TextHelper.evilRole} to the {TextHelper.toString(Keywords.BOAT)}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _with = new List<(DescriptionType, string)>();

            _with.Add((DescriptionType.SPECIAL, $"If all {TextHelper.evilRoles} are {TextHelper.arrested}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\""));
            _with.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            _with.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, I {TextHelper.toString(Keywords.ANNOUNCE)} a random {TextHelper.toString(Keywords.SUSPECTED)} {TextHelper.toString(RoleClassifications.UNDERLING)} or {TextHelper.toString(RoleClassifications.TRAITOR)} that is incorrect."));

            return _with;
        }
    }

    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if (_type != DescriptionType.SPECIAL)
        {
            return _description;
        }

        // Only SPECIAL descriptions hold the marker, replaced by the translated coast-clear
        // message.
        return _description.Replace(loc_marker_1, checkTranslation(loc_no_info_key, englishInfoNoEvil));
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        if (dead)
        {
            return _board;
        }

        // An arrest can remove the current closest evil, so info is regenerated; a dead coastguard
        // keeps its info and skips base.
        resetInfo();

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        if (dead)
        {
            return _board;
        }

        // A kill can likewise change who is closest and still alive.
        resetInfo();

        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        // The result is a list; an empty one means no qualifying evil role.
        var _evil_role = CaseHelper.getClosestAliveAndUnarrestedEvilFromCurrentPos(_snap.board, _snap.docks_payload.boat.position, true);

        if (_evil_role.Count == 0)
        {
            // Even with no evil left, a lying or tainted coastguard names a random role from the
            // true suspect list that appears as a traitor or underling.
            if (has_bad_info)
            {
                return info(_snap.true_suspect_list.Where(_r => _r.getVisualClassification().equalToAny(RoleClassifications.TRAITOR, RoleClassifications.UNDERLING)).ToList().getRandomElementFromList(random));
            }

            return checkTranslation(loc_no_info_key, englishInfoNoEvil);
        }

        if (has_bad_info)
        {
            // Excludes suspects whose role matches any closest role, comparing role values rather
            // than addresses, so another role of the same kind is excluded too.
            var _bad = _snap.true_suspect_list.Where(_r => _r.getVisualClassification().equalToAny(RoleClassifications.TRAITOR, RoleClassifications.UNDERLING) && !_evil_role.Any(_er => _er.role == _r.role)).ToList();

            // If every candidate is excluded, it falls back to the coast-clear message.
            if (_bad.Count == 0)
            {
                return checkTranslation(loc_no_info_key, englishInfoNoEvil);
            }

            return info(_bad.getRandomElementFromList(random));
        }

        // Good info picks one of the closest roles at random using the role's own random source.
        return info(_evil_role.getRandomElementFromList(random));
    }

    string info(RoleData _data)
    {
        // The role's name is passed as data into the translated message.
        return checkTranslationWithData(englishInfo, _data.name);
    }

    string englishInfo(string _data)
    {
        return $"Watch out for the {_data}.";
    }

    string englishInfoNoEvil()
    {
        return "The coast is clear.";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        if (dead)
        {
            return _board;
        }

        resetInfo();

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }

    /// <summary>
    /// Translation key for the coast-clear message.
    /// </summary>
    string loc_no_info_key => $"{role} [info_no]";
}
