/*
 * Chooses one underling or traitor role once, then announces how many steps the boat is from it,
 * regenerating after each boat move. The chosen address and the last number announced are kept in
 * fields. getUniqueSaveData writes them as "target,last" and the save constructor parses them
 * back, so a reload keeps the same target. checkHoverFocus uses the last number to highlight every
 * role at that distance from the boat.
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SecondMate : DocksRoleData
{
    /// <summary>
    /// -1 means no target has been picked yet and -2 means none could be found. Any other value is
    /// an address key into the snapshot's address_occupents.
    /// </summary>
    private int target_address = -1;
    /// <summary>
    /// Distance most recently announced, true or false; checkHoverFocus compares tile distances
    /// against it.
    /// </summary>
    private int last_said = -1;

    public SecondMate(int _address, Vector2Int _board_position, System.Random _random, GaldeRex.Maybe.Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public SecondMate(Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) 
    {
        try
        {
            var split = _save.unique_data.Split(',');
            target_address = int.Parse(split[0]);
            last_said = int.Parse(split[1]);
        }
        catch(System.Exception _e) { Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}"); target_address = -1; last_said = -1; }
    }

    public override Roles role => Roles.SECOND_MATE;
    public override string english_name => "Second Mate";

    public override string english_description => $"{TextHelper.whenInvestigated} I choose a random {TextHelper.underlingOrTraitorRole}. I {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.toString(Keywords.STEPS)} the {TextHelper.toString(Keywords.BOAT)} is from my chosen {TextHelper.toString(Keywords.ROLE)}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            ret.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, I {TextHelper.toString(Keywords.ANNOUNCE)} a random value which does not point to any {TextHelper.toString(RoleClassifications.UNDERLING)} or {TextHelper.traitorRoles}."));
            return ret;
        }
    }

    public override bool hasInfo => true;
    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) 
    {
        // The target is drawn only on the first generation, so later calls after boat moves
        // measure from the same role.
        if (target_address == -1)
        {
            var possible_t = _snap.address_occupents.Where(_r => _r.Value.getVisualClassification().equalToAny(RoleClassifications.TRAITOR, RoleClassifications.UNDERLING)).ToList();

            if (possible_t.Count == 0)
            {
                Debug.LogError($"{role} could not find any underling or traitor roles in play!!!!");
                target_address = -2;
            }
            else target_address = possible_t.getRandomElementFromList(random).Key;
        }

        if (has_bad_info)
        {
            // Collects the boat's distance to every visible underling or traitor, not only the
            // target, so the false number points at none of them.
            var ignore = _snap.address_occupents.Where(_r => _r.Value.getVisualClassification().equalToAny(RoleClassifications.TRAITOR, RoleClassifications.UNDERLING)).Select(_r => CaseHelper.cardinalDistance(_r.Value.getBoardPosition(), _snap.docks_payload.boat.position)).ToHashSet();

            last_said = random.Next(0, 5);
            // Starts from a roll of 0 to 4 and climbs past taken distances. Example: with {2, 3}
            // taken, a roll of 2 yields 4. The result can go above 4 when the values above the
            // roll are taken.
            while(ignore.Contains(last_said)) { last_said += 1; }

            return checkTranslationWithPlural(englishInfo, last_said);
        }
        else
        {
            // Without a target, a truthful Second Mate announces calm waters, while the lying
            // branch above still gives a number.
            if(target_address == -2)
            {
                return checkTranslation(loc_no_info_key, englishInfoNoPretend);
            }

            var dist = CaseHelper.cardinalDistance(_snap.address_occupents[target_address].getBoardPosition(), _snap.docks_payload.boat.position);
            last_said = dist;
            return checkTranslationWithPlural(englishInfo, dist);
        }

        string englishInfo(string _data)
        {
            return $"You are {_data} step{{#/s}} away from a cruel individual.";
        }
        string englishInfoNoPretend()
        {
            return $"The waters are calm.";
        }
    }

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Hover needs the boat from a docks payload. Any other payload logs an error and
        // highlights nothing.
        if(_snap.payload is not DocksCaseActionPayload _p)
        {
            Debug.LogError($"Trying to check hover focus for role in the wrong region!!! {role}!");
            return false;
        }

        return CaseHelper.cardinalDistance(_position, _p.boat.position) == last_said && _occupent.is_a;
    }

    protected override Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        // Dead roles keep the board and their info. Otherwise the info is cleared so the distance
        // is recomputed for the new boat tile.
        if (dead) return _board;

        resetInfo();

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData() => $"{target_address},{last_said}";

    private string loc_no_info_key => $"{role} [info_no]";
}
