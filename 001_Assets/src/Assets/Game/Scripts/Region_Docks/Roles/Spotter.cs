/*
 * While the boat is on the Spotter's own tile, lets the player pick a location and a role from the
 * suspect list. It then announces whether the boat or that location is closer to the role, that
 * they tie, or that the role is not in play. The two picks come through placeholder sub-abilities,
 * reach onSpecialAbility together and are stored in ability_result. generateDocksInfoString turns
 * the stored pick into a line and records which side it claimed in last_said, which
 * checkHoverFocus uses to highlight matching roles. Both fields round-trip through
 * getUniqueSaveData and the save constructor, and boat moves clear the info so the comparison is
 * redone.
 */
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Spotter : DocksRoleData, IHaveMultiAbility
{
    /// <summary>
    /// Which answer was last announced: boat closer, a tie, or the location closer. It selects the
    /// comparison checkHoverFocus applies.
    /// </summary>
    private enum LastSaid
    {
        BOAT,
        SAME,
        OTHER
    }
    /// <summary>
    /// The sub-abilities only define the selection type and prompt. Their own onSpecialAbility does
    /// nothing, because the Spotter handles the combined data.
    /// </summary>
    private class RadarLocationAbility : IHaveSpecialAbility
    {
        public SpecialAbilityType ability_type => SpecialAbilityType.LOCATION;
        public bool abilityExhausted => false;
        public int numberTargets => 1;

        public string getAbilityPrompt() => TextHelper.ab_selectALocationLocalised;

        public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data) { }
    }
    private class RadarSuspectAbility : IHaveSpecialAbility
    {
        public SpecialAbilityType ability_type => SpecialAbilityType.SUSPECT;
        public bool abilityExhausted => false;
        public int numberTargets => 1;

        public string getAbilityPrompt() => TextHelper.ab_selectASuspectLocalised;

        public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data) { }
    }

    /// <summary>
    /// Empty until the ability is used; afterwards it holds the picked location type and role.
    /// </summary>
    private GaldeRex.Maybe.Maybe<(LocationTypes, Roles)> ability_result = new GaldeRex.Maybe.Maybe<(LocationTypes, Roles)>();
    private LastSaid last_said = LastSaid.SAME;

    public Spotter(int _address, Vector2Int _board_position, System.Random _random, GaldeRex.Maybe.Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public Spotter(Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) 
    {
        try
        {
            // "f" marks an unused ability. Otherwise the data is three integers: location type,
            // role and last_said.
            if(_save.unique_data == "f")
            {
                ability_result = new GaldeRex.Maybe.Maybe<(LocationTypes, Roles)>();
            }
            else
            {
                var split = _save.unique_data.Split(',');
                ability_result = (((LocationTypes)int.Parse(split[0]), (Roles)int.Parse(split[1]))).maybe();
                last_said = (LastSaid)int.Parse(split[2]);
            }
        }
        catch(System.Exception _e) 
        {
            Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {_e}");
            ability_result = new GaldeRex.Maybe.Maybe<(LocationTypes, Roles)>();
            last_said = LastSaid.SAME;
        }
    }

    public override Roles role => Roles.SPOTTER;
    public override string english_name => "Spotter";

    public override string english_description => $"{TextHelper.toStringCap(Keywords.ABILITY)}: Pick a {TextHelper.toString(Keywords.LOCATION)} and a {TextHelper.toString(Keywords.ROLE)} from the {TextHelper.toString(Keywords.SUSPECT_LIST)}. I {TextHelper.toString(Keywords.ANNOUNCE)} which of the {TextHelper.toString(Keywords.BOAT)} and the picked {TextHelper.toString(Keywords.LOCATION)} is closer to the picked {TextHelper.toString(Keywords.ROLE)}.\nMy {TextHelper.toString(Keywords.ABILITY)} can only be used when I am on the {TextHelper.toString(Keywords.BOAT)}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, $"If the picked {TextHelper.toString(Keywords.ROLE)} is {TextHelper.toString(Keywords.NOT_IN_PLAY)}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\"."));
            ret.Add((DescriptionType.SPECIAL, $"If the {TextHelper.toString(Keywords.BOAT)} and the picked {TextHelper.toString(Keywords.LOCATION)} are the same distance away from the picked {TextHelper.toString(Keywords.ROLE)}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_2}\"."));
            ret.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            ret.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTaintIAnnounceOppositeOfTrue}"));
            return ret;
        }
    }

    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if(_type == DescriptionType.SPECIAL)
        {
            return _description.Replace(loc_marker_1, checkTranslationWithData(loc_no_info_key, englishNoInfo, "#")).Replace(loc_marker_2, checkTranslationWithData(loc_same_info_key, englishSameInfo, "#"));
        }

        return base.fillExtraDescription(_description, _type);
    }

    /// <summary>
    /// Info exists only once a pick is stored and the base ability_exhausted flag is set.
    /// </summary>
    public override bool hasInfo => ability_result.is_some && ability_exhausted;
    /// <summary>
    /// Fresh sub-ability instances are built on each access, location first and suspect second, the
    /// order onSpecialAbility reads its data in.
    /// </summary>
    public List<IHaveAbility> abilities => new List<IHaveAbility>() { new RadarLocationAbility(), new RadarSuspectAbility() };
    public SpecialAbilityType ability_type => SpecialAbilityType.NONE;
    /// <summary>
    /// Counts as exhausted when there is no docks case or the boat is not on the Spotter's own
    /// tile, which enforces the on-the-boat rule from the description.
    /// </summary>
    public bool abilityExhausted => ability_exhausted || docks_case == null || docks_case.boat.position != board_position;
    public int numberTargets => 2;

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        // Calls for other addresses are ignored. The data needs a location at index 0 and a
        // suspect at index 1; anything else logs an error and keeps the previous pick.
        if (_user_address != address) return;

        if (_data.Count < 2 || _data[0] is not LocationAbilityData _loc || _data[1] is not SuspectAbilityData _sus)
        {
            Debug.LogError($"{role} ability was given too few elements or elements of wrong type.");
            return;
        }

        ability_result = (_loc.location, _sus.role).maybe();
    }
    public string getAbilityPrompt() => "";

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) 
    {
        if (!ability_result.is_some)
        {
            Debug.LogError($"{role} trying to generate info before ability has been used!");
            return "";
        }

        var occupents = _snap.address_occupents;

        // Matches on each occupant's role field, and the first match in address_occupents order is
        // used.
        var role_picked = occupents.ToList().firstIfSome(_kvp => _kvp.Value.role == ability_result.value.Item2);

        if(!role_picked.is_some)
        {
            // For a role not in play the true answer is the not-in-play line, so a lying Spotter
            // instead names the boat or the location at random. The truthful branch leaves
            // last_said unchanged.
            if(has_bad_info)
            {
                return getRandomWrongInfo(ability_result.value.Item1, TextHelper.toString(ability_result.value.Item2));
            }
            else
            {
                return checkTranslationWithData(loc_no_info_key, englishNoInfo, TextHelper.toString(ability_result.value.Item2));
            }
        }

        var loc = CaseHelper.getLocationsInPlay(_snap.board)[ability_result.value.Item1];

        var boat_d = CaseHelper.cardinalDistance(_snap.docks_payload.boat.position, role_picked.value.Value.getBoardPosition());
        var loc_d = CaseHelper.cardinalDistance(loc.getBoardPosition(), role_picked.value.Value.getBoardPosition());

        // On a tie the true answer is the cornered line, so a lying Spotter names one side at
        // random instead.
        if (boat_d == loc_d)
        {
            if (has_bad_info)
            {
                return getRandomWrongInfo(loc.location_type, role_picked.value.Value.name_coloured);
            }
            
            last_said = LastSaid.SAME;
            return checkTranslationWithData(loc_same_info_key, englishSameInfo, role_picked.value.Value.name_coloured);
        }

        // A truthful Spotter names the nearer side and a lying one names the farther side.
        // Example: with the boat 2 steps away and the location 5, truthful gives BOAT and lying
        // gives OTHER.
        last_said = (boat_d < loc_d && !has_bad_info) || (boat_d > loc_d && has_bad_info) ? LastSaid.BOAT : LastSaid.OTHER;

        var loc_s = last_said == LastSaid.BOAT ? TextHelper.toString(Keywords.BOAT) : TextHelper.toString(loc.location_type);

        // The two replacement functions supply the role name and the side name, in the order
        // englishInfo takes them.
        return checkTranslationWithReplace(() => englishInfo(role_picked.value.Value.name_coloured, loc_s), new System.Func<string>[] { () => role_picked.value.Value.name_coloured, () => loc_s });
    }

    private string getRandomWrongInfo(LocationTypes _loc, string _role_name)
    {
        // Either side is wrong here, because the true answer is a tie or not-in-play, so a coin
        // flip picks between them.
        last_said = (random.Next(0, 2) == 1) ? LastSaid.BOAT : LastSaid.OTHER;
        var loc_s = last_said == LastSaid.BOAT ? TextHelper.toString(Keywords.BOAT) : TextHelper.toString(_loc);

        return checkTranslationWithReplace(() => englishInfo(_role_name, loc_s), new System.Func<string>[] { () => _role_name, () => loc_s });
    }

    string englishInfo(string _d1, string _d2)
    {
        return $"The {_d1} is closer to the {_d2}";
    }
    string englishSameInfo(string _d1)
    {
        return $"The {_d1} is cornered!";
    }
    string englishNoInfo(string _d1)
    {
        return $"The {_d1} has evaded us.";
    }

    /// <summary>
    /// Hover waits for hasInfo, which also ensures ability_result holds a value before
    /// checkHoverFocus reads it.
    /// </summary>
    public override bool has_hover_focus => hasInfo;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a) return false;

        // Each role tile is measured against both the picked location and the boat. It is kept
        // when it fits the last announcement, so every role the line could describe lights up.
        var loc_d = CaseHelper.cardinalDistance(_position, CaseHelper.getLocationsInPlay(_snap.board)[ability_result.value.Item1].getBoardPosition());
        var boat_d = CaseHelper.cardinalDistance(_position, docks_case.boat.position);

        switch(last_said)
        {
            case LastSaid.BOAT:
                return boat_d < loc_d;
            case LastSaid.SAME:
                return boat_d == loc_d;
            case LastSaid.OTHER:
                return loc_d < boat_d;
        }

        return false;
    }

    protected override Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        // Dead Spotters keep the board and their info. Otherwise the info is cleared so the stored
        // pick is compared again from the new boat tile.
        if (dead) return _board;

        resetInfo();

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        // Writes "f" before any pick, matching the check in the save constructor.
        if (!ability_result.is_some)
            return "f";

        return $"{(int)ability_result.value.Item1},{(int)ability_result.value.Item2},{(int)last_said}";
    }

    private string loc_no_info_key => $"{role} [info_no]";
    private string loc_same_info_key => $"{role} [info_sm]";
}
