/*
 * Gives the player a paid ability that picks one role and reports a single statement about it:
 * "checks out", pretending (disguised), lying, or tainted. onAbilityUsedAction charges the chips
 * and records the target. generateCasinoInfoString then uses that target, so it can only work
 * after the ability has run. With good info it picks one true statement at random; with bad info
 * it picks one of the statements that are false for that target. The chip cost shown in
 * descriptions is scaled by the case's cost multiplier in the same way the charge is.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Bouncer : CasinoRoleData, IHaveRoleAbility
{
    /// <summary>
    /// The four possible statements. TRUSTWORTHY ("checks out") counts as true only when none of
    /// the other three holds for the target.
    /// </summary>
    private enum B_InfoType
    {
        TRUSTWORTHY,
        PRETENDING,
        LYING,
        TAINTED
    }

    /// <summary>
    /// Base chip cost. Both the description and the charge multiply it by the cost multiplier and
    /// floor the result: 4 × 1.5 = 6, while 4 × 1.3 = 5.2 becomes 5.
    /// </summary>
    private const int ability_cost = 4;

    public Bouncer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) :
        base(_address, _board_position, _random, _true_self)
    {
    }

    public Bouncer(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.BOUNCER;
    public override string english_name => "Bouncer";
    public override string english_description => TextHelper.ability_with_cost_marker +": "+"Pick a "+TextHelper.toString(Keywords.ROLE)+". I "+TextHelper.toString(Keywords.ANNOUNCE)+" if they are "+TextHelper.pretending+", "+TextHelper.lyingOrTainted+".";
    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        return _description.Replace(loc_marker_1,(Mathf.FloorToInt(ability_cost*((CasinoCaseSnapshot)_snapshot).casino_payload.cost_multi)).ToString());
    }
    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>
    {
        (DescriptionType.SPECIAL, "I always " +TextHelper.toString(Keywords.ANNOUNCE)+" only 1 statement about the picked "+TextHelper.toString(Keywords.ROLE)+" even if multiple are true."),
        (DescriptionType.SPECIAL, "When the picked "+TextHelper.toString(Keywords.ROLE)+" is not "+TextHelper.pretending+", "+TextHelper.lyingOrTainted+", I "+TextHelper.toString(Keywords.ANNOUNCE)+" \"" +loc_marker_1+"\"."),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted+" I "+TextHelper.toString(Keywords.ANNOUNCE)+" a random statement that is false.")
    };

    /// <summary>
    /// Only SPECIAL entries have the marker filled, using the "checks out" template with empty
    /// data. The lying or tainted entry is returned unchanged.
    /// </summary>
    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if (_type == DescriptionType.SPECIAL)
        {
            return _description.Replace(loc_marker_1, checkTranslationWithData(englishInfoGood, ""));
        }
        return _description;
    }

    /// <summary>
    /// Info becomes available only after the ability has been used.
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

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        int _ability_user_address, List<int> _target_addresses)
    {
        // This handler runs for ability uses by any address. If another role used its ability, the
        // board is returned untouched.
        if (_ability_user_address != address)
        {
            return _board;
        }
        // Chips are spent and the first target is stored. The board itself is not changed.
        casino_case.spendChips(Mathf.FloorToInt(ability_cost * casino_case.cost_multiplyer));
        target = _target_addresses[0];
        return _board;
    }

    /// <summary>
    /// -1 means no role has been picked yet; generateCasinoInfoString refuses to run in that state.
    /// </summary>
    private int target = -1;
    
    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        if (target == -1)
        {
            Debug.LogError($"Trying to generate info string before target has been picked! {role}!");
            return "";
        }

        RoleData target_role = _snap.address_occupents[target];
        
        // Collects every statement that is actually true of the target, based on its disguise,
        // lying and tainted flags.
        List<B_InfoType> possible_info_types = new List<B_InfoType>();
        if (target_role.getIsDisguised()) possible_info_types.Add(B_InfoType.PRETENDING);
        if (target_role.getIsLying()) possible_info_types.Add(B_InfoType.LYING);
        if (target_role.getIsTainted()) possible_info_types.Add(B_InfoType.TAINTED);
        
        // TRUSTWORTHY is added only when no flag is set. The list is therefore either
        // {TRUSTWORTHY} or a non-empty subset of the other three.
        if (possible_info_types.Count == 0) possible_info_types.Add(B_InfoType.TRUSTWORTHY);
        
        B_InfoType info_type;
        if (has_bad_info)
        {
            // Bad info draws from all four statements minus the true ones. Because of the rule
            // above, at least one always remains. Example: a target that is only lying gives a
            // choice among checks out, pretending and tainted.
            info_type = new List<B_InfoType>().add(B_InfoType.TRUSTWORTHY, B_InfoType.PRETENDING, B_InfoType.LYING,
                B_InfoType.TAINTED).removeRange(possible_info_types).getRandomElementFromList(random);
        }
        else
        {
            // Only one statement is announced even when several are true, for example when the
            // target is both pretending and lying.
            info_type = possible_info_types.getRandomElementFromList(random);
        }
        
        switch (info_type)
        {
            case B_InfoType.TRUSTWORTHY:
                return checkTranslationWithData(englishInfoGood, target);
            case B_InfoType.PRETENDING:
                return checkTranslationWithData(loc_pretend_info_key,englishInfoPretend, target);
            case B_InfoType.LYING:
                return checkTranslationWithData(loc_lie_info_key,englishInfoLie, target);
            case B_InfoType.TAINTED:
                return checkTranslationWithData(loc_taint_info_key,englishInfoTaint, target);
            // Any value outside the four cases logs an error and announces nothing.
            default:
                Debug.LogError($"AAAAAAAAA ({role})");
                return "";
        }
    }
    
    /// <summary>
    /// Each English template puts '#' before the target address passed as data.
    /// </summary>
    private string englishInfoGood(string _data)
    {
        return "#" + _data + " checks out.";
    }

    private string englishInfoPretend(string _data)
    {
        return "#" + _data + " is pretending.";
    }

    private string englishInfoLie(string _data)
    {
        return "#" + _data + " is lying.";
    }

    private string englishInfoTaint(string _data)
    {
        return "#" + _data + " is tainted.";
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
        return "";
    }

    private string loc_pretend_info_key => $"{role} [info_pre]";
    private string loc_lie_info_key => $"{role} [info_lie]";
    private string loc_taint_info_key => $"{role} [info_tai]";
}
