/*
 * A casino role whose ability picks one role and wins or loses chips depending on whether that
 * role shows as an underling. The ability handler records the target's address and the outcome,
 * then moves the chips through casino_case. The outcome and the target feed the announced info and
 * the hover highlight. Both values are stored in the unique save data and parsed back by the save
 * constructor, so the announcement and the highlight still work after a reload.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;
using Localisation;
using UnityEngine;
using static GaldeRex.Maybe.MaybeExtensions;

public class Opportunist : CasinoRoleData, IHaveRoleAbility
{
    /// <summary>
    /// Static and mutable, so one value is shared by every Opportunist. The same value is used for
    /// the chip change and is read into both description texts each time they are built.
    /// </summary>
    public static int chips_on_the_line = 15;

    /// <summary>
    /// Holds the already flipped outcome, so it is true exactly when chips were gained.
    /// </summary>
    bool gained_chips = false;
    /// <summary>
    /// Stays -1 until the ability is used or a save supplies an address.
    /// </summary>
    int target = -1;

    public Opportunist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) 
    {
    }

    public Opportunist(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Expects the "t,4" form written by getUniqueSaveData, which gives gained_chips true and
        // target 4. Any first field not starting with "t" means false. A missing second field or a
        // non-number lands in the catch.
        try
        {
            string[] _split = _save.unique_data.Split(',');

            gained_chips = _split[0].StartsWith("t");
            target = int.Parse(_split[1]);
        }
        catch (System.Exception _e) 
        {
            Debug.LogError($"Something went wrong parsing save data! Error: {_e}");

            gained_chips = false;
            target = -1;
        }
    }

    public override Roles role => Roles.OPPORTUNIST;

    public override string english_name => "Opportunist";
    public override string english_description => $"{TextHelper.toStringCap(Keywords.ABILITY)}: Pick a {TextHelper.toString(Keywords.ROLE)}, if they are an {TextHelper.toString(RoleClassifications.UNDERLING)}, " + 
        $"gain {chips_on_the_line} {TextHelper.chips_with_link}, otherwise lose {chips_on_the_line} {TextHelper.chips_with_link}. I {TextHelper.toString(Keywords.ANNOUNCE)} if you gained or lost {TextHelper.toString(Keywords.CHIPS)}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _ret = new List<(DescriptionType, string)>();
            _ret.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, you will lose {chips_on_the_line} {TextHelper.chips_with_link} when picking an {TextHelper.underlingRole} and" +
                $" gain {chips_on_the_line} {TextHelper.chips_with_link} when picking any other {TextHelper.toString(Keywords.ROLE)}. My {TextHelper.announcement} will always be true."));
            return _ret;
        }
    }

    /// <summary>
    /// Info and hover focus switch on once ability_exhausted is set.
    /// </summary>
    public override bool hasInfo => ability_exhausted;

    public bool abilityExhausted => ability_exhausted;

    public int numberTargets => 1;

    public bool allowSelfTarget => true;

    public bool validateTarget(RoleData _roll_candidate)
    {
        return true;
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectRolesLocalised(1);
    }

    public override bool has_hover_focus => hasInfo;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Highlights only a role occupant whose address equals the recorded target. Location
        // occupants never match.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == target;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // The handler is invoked for any ability user, so it acts only when the user is this role.
        // Otherwise it returns the board untouched.
        if (_ability_user_address != address) return _board;

        if (_target_addresses.Count == 0) { Debug.LogError($"{role} | No targets!"); return _board; }

        // Only the first address is read, which matches numberTargets being 1.
        target = _target_addresses[0];

        Dictionary<int, RoleData> _address_occupents = CaseHelper.getRolesInPlay(_board);
        // Compares the visual classification. For example, picking an underling while has_bad_info
        // is set gives true, which is then flipped to false, so 15 chips are spent.
        gained_chips = _address_occupents[target].getVisualClassification() == RoleClassifications.UNDERLING;
        if (has_bad_info)
            gained_chips = !gained_chips;

        // Only chips change, and the board comes back as it was given.
        if (gained_chips)
            casino_case.gainChips(chips_on_the_line);
        else
            casino_case.spendChips(chips_on_the_line);

        return _board;
    }

    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        // The flip is already folded into gained_chips, so the announcement always matches the
        // chips that actually moved. The target address fills the "#" slot of the message.
        if (gained_chips)
            return checkTranslationWithData(loc_win_info_key, getEnglishWin, target);

        return checkTranslationWithData(loc_lose_info_key, getEnglishLoss, target);
    }

    string getEnglishWin(string _data)
    {
        return $"I won against #{_data}!";
    }

    string getEnglishLoss(string _data)
    {
        return $"I lost against #{_data}!";
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    public override string getUniqueSaveData()
    {
        // Produces strings such as "f,7", the format the save constructor splits on.
        return $"{(gained_chips ? "t" : "f")}" + $",{target}";
    }

    string loc_win_info_key => $"{role} [info_win]";
    string loc_lose_info_key => $"{role} [info_lose]";
}
