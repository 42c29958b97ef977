/*
 * Implements a docks-region role that announces the largest cardinal distance from the boat to any
 * role that visibly appears evil, or a random wrong value when it has bad info. The announced
 * number is kept in last_said, saved and reloaded as a single value, and used to highlight roles
 * at that distance from the boat. Moving the boat clears the info so it is regenerated for the new
 * position.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Barrelman : DocksRoleData
{
    /// <summary>
    /// Last announced distance, starting at -1, which is also the fallback when loading fails.
    /// </summary>
    int last_said = -1;

    public Barrelman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Barrelman(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
        last_said = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
    }

    public override Roles role => Roles.BARRELMAN;

    public override string english_name => "Barrelman";
    public override string english_description => $"I {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.toString(Keywords.STEPS)} the {TextHelper.toString(Keywords.BOAT)} is from the furthest {TextHelper.evilRole}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _with = new List<(DescriptionType, string)>();

            _with.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));

            _with.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, I {TextHelper.toString(Keywords.ANNOUNCE)} a random value between 1 and 6 that is incorrect."));

            return _with;
        }
    }
    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        // The fold starts at 0, so with no evil-looking occupant the true value is 0.
        var _val = _snap.address_occupents
            .Where(_r => _r.Value.getVisualAlignment() == Alignments.EVIL)
            .Aggregate(0, (_a, _r) => Mathf.Max(_a, CaseHelper.cardinalDistance(_r.Value.getBoardPosition(), _snap.docks_payload.boat.position)));

        last_said = _val;

        // Bad info draws from 1 to 4 for an inner boat position and 1 to 6 otherwise, then shifts
        // a match to the next value with wrap-around. With a max of 6, a true 6 drawn as 6 becomes
        // (6 % 6) + 1 = 1, and a true 3 becomes 4, so the result differs and stays in range.
        if (has_bad_info)
        {
            bool _inner = CaseHelper.isInnerPositionOnGrid(_snap.docks_payload.boat.position, case_ref.board_size);
            int _max = _inner ? 4 : 6;
            last_said = random.Next(1, _max + 1);

            if (last_said == _val)
            {
                last_said = (last_said % _max) + 1;
            }
        }

        return checkTranslationWithPlural(englishInfo, last_said);
    }

    string englishInfo(string _data)
    {
        // The {#/s} plural marker is appended as a plain string because inside an interpolated
        // string its braces would be read as a hole.
        return $"The furthest evil is {_data} step" + "{#/s} from the boat.";
    }

    public override bool has_hover_focus => true;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!(_snap.payload is DocksCaseActionPayload _payload))
        {
            Debug.LogError($"Trying to check hover focus for role in the wrong region!!! {role}!");
            return false;
        }

        // Hover uses the announced value, so with bad info it highlights the claimed distance, and
        // only role occupants.
        return CaseHelper.cardinalDistance(_position, _payload.boat.position) == last_said && _occupent.is_a;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        // A dead barrelman keeps its last info and skips the base handler.
        if (dead)
        {
            return _board;
        }

        resetInfo();

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        return $"{last_said}";
    }
}
