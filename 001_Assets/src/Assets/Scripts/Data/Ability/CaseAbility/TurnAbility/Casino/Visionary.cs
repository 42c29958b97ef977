/*
 * Defines a good, innocent casino role whose paid ability takes three addresses and reports which
 * of them look evil. onAbilityUsedAction charges the cost scaled by the case's multiplier and
 * stores the three addresses. generateCasinoInfoString looks each address up in a snapshot and
 * passes the evil ones to info, which picks a message by their count. With bad info the reported
 * set always differs from the true one. getUniqueSaveData writes nothing, and the save constructor
 * reads nothing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using Save;

public class Visionary : CasinoRoleData, IHaveRoleAbility, IHaveAbility
{
    /// <summary>
    /// Base cost before the case multiplier. With a multiplier of 1.5, FloorToInt(8 × 1.5) charges
    /// 12 chips.
    /// </summary>
    private const int ability_cost = 8;
    /// <summary>
    /// The three picked addresses, each -1 until the ability is used, in the order the player chose
    /// them.
    /// </summary>
    private int target_1 = -1;
    private int target_2 = -1;
    private int target_3 = -1;

    public Visionary(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
        
    }

    public Visionary(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        
    }

    public override Roles role => Roles.VISIONARY;
    public override string english_name => "Visionary";

    public override string english_description => $"{TextHelper.ability_with_cost_marker}: Pick 3 {TextHelper.roles}. If they are the same {TextHelper.toString(Keywords.ALIGNMENT)}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{englishInfoAllSame("x", "y", "z")}\", otherwise I announce which ones are {TextHelper.toString(Alignments.EVIL)}.";

    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        // Shows the scaled cost from the snapshot's payload. For example, a 1.25 multiplier gives
        // FloorToInt(10.0) = 10.
        return _description.Replace(loc_marker_1, Mathf.FloorToInt((float)ability_cost * (_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi).ToString());
    }

    protected override string defaultFillDescription(string _description)
    {
        // Used when no snapshot is available, so it shows the unscaled cost of 8.
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _extras = new List<(DescriptionType, string)>();
            _extras.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I will always {TextHelper.toString(Keywords.ANNOUNCE)} 1 or 2 {TextHelper.addresses} as being {TextHelper.toString(Alignments.EVIL)}. My statement will always be different to the true statement."));
            return _extras;
        }
    }

    public override bool hasInfo => ability_exhausted;

    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 3;
    public bool allowSelfTarget => true;
    public bool validateTarget(RoleData _roll_candidate)
    {
        // Any role is valid, including this one, since allowSelfTarget is true.
        return true;
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectRolesLocalised(3);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        if(_ability_user_address != address){
            return _board;
        }
        // Charges the floored, scaled cost when the ability is used, before storing targets.
        casino_case.spendChips(Mathf.FloorToInt((float)ability_cost * casino_case.cost_multiplyer));
        // Reads exactly three entries, matching numberTargets of 3.
        target_1 = _target_addresses[0];
        target_2 = _target_addresses[1];
        target_3 = _target_addresses[2];
        return _board;
    }

    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        List<int> targets = new List<int>{target_1, target_2, target_3};
        Dictionary<int, RoleData> occupents = _snap.address_occupents;
        // Keeps the targets whose visual alignment is evil, so disguises affect the result.
        List<int> evil_roles = targets.Where(_a=>occupents[_a].getVisualAlignment() == Alignments.EVIL).ToList();

        if(has_bad_info){
            // Three or zero evil targets would both produce the "work together" message, so the
            // lie names one or two random targets as evil instead. random.Next(1, 3) returns 1 or
            // 2.
            if(evil_roles.Count == 3 || evil_roles.Count == 0){ // FOR CHANCE CASINO
                return info(targets.getRandomElementsFromList(random, random.Next(1, 3)));
            }else{
                // Swaps in the complement. For targets 4, 7 and 9 with only 7 evil, the lie names
                // 4 and 9, so the count is always 1 or 2 and never the truth.
                targets = targets.Where(_t=>!evil_roles.Contains(_t)).ToList();
                return info(targets);
            }
        }else{
            return info(evil_roles);
        }
    }

    private string englishInfoAllSame(string _data_1, string _data_2, string _data_3) => $"#{_data_1}, #{_data_2} and #{_data_3} work together.";
    private string englishInfo2Evil(string _data_1, string _data_2) => $"#{_data_1} and #{_data_2} are evil.";
    private string englishInfo1Evil(string _data_1) => $"#{_data_1} is evil.";

    /// <summary>
    /// Zero and three addresses both give the "work together" message. Zero uses the stored targets
    /// and three uses the list, so a team of all-evil and one of all-good read alike.
    /// </summary>
    private string info(List<int> _addresses)
    {
        if(_addresses.Count == 0){
            return checkTranslationWithReplace(loc_info_same_key, ()=>{return englishInfoAllSame(target_1.ToString(), target_2.ToString(), target_3.ToString());}, target_1, target_2, target_3);
        }else if(_addresses.Count == 1){
            return checkTranslationWithData(loc_info_1_key, englishInfo1Evil, _addresses[0]);
        }else if(_addresses.Count == 2){
            return checkTranslationWithReplace(loc_info_2_key, ()=>{return englishInfo2Evil(_addresses[0].ToString(), _addresses[1].ToString());}, _addresses[0],_addresses[1]);
        }

        return checkTranslationWithReplace(loc_info_same_key, ()=>{return englishInfoAllSame(_addresses[0].ToString(), _addresses[1].ToString(), _addresses[2].ToString());}, _addresses[0],_addresses[1],_addresses[2]);
    }
    
    /// <summary>
    /// Fixes this role as good and innocent, whatever the base class would choose.
    /// </summary>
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

    private string loc_info_1_key => $"{role} [info_1]";
    private string loc_info_2_key => $"{role} [info_2]";
    private string loc_info_same_key => $"{role} [info_same]";
}
