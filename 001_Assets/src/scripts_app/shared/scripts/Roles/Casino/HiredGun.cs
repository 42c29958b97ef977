/*
 * Defines a casino role whose paid ability picks one role and kills it, unless the Hired Gun has
 * bad info. onAbilityUsedAction spends chips and records the target. When truthful, it also asks
 * the case to kill that address and marks success. The info string, hover checks and truth string
 * all read those two fields. Both fields are saved as the target, a comma and t or f, and are
 * parsed back in the save constructor.
 */
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Collections.Generic;

public class HiredGun : CasinoRoleData, IHaveRoleAbility
{
    #region Configurables
    private const int ability_cost = 4;
    #endregion Configurables

    /// <summary>
    /// Set only when a kill actually happened. It drives the end-of-game truth string and its hover
    /// focus.
    /// </summary>
    private bool success = false;
    /// <summary>
    /// This is the address picked with the ability. It is -1 until the ability is used, and again
    /// if loading fails.
    /// </summary>
    private int target = -1;

    #region Constructors
    public HiredGun (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

    public HiredGun (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) 
    {
        try
        {
            // Save data must be the address, a comma and t or f; for example "4,t" restores target
            // 4 with success true. Any parse error, including a missing second field, is caught
            // and logged, and leaves target at -1 and success false.
            string[] split = _save.unique_data.Split(',');

            this.target = int.Parse(split[0]);
            this.success = split[1] == "t";
        }
        catch (Exception e)
        {
            Debug.LogError($"{role} Loading Failed!\nSave: {_save.unique_data}\n Error: {e}");
            target = -1;
        }
    }
    #endregion Constructors

    #region Override Methods
    public override Roles role => Roles.HIRED_GUN;

    public override string english_name => "Hired Gun";

    public override string english_description
    {
        get
        {
            string output
                = TextHelper.ability_with_cost_marker                                              // ability_cost
                + $": Pick a {TextHelper.toString(Keywords.ROLE)}. "                          // ability
                + $"I {TextHelper.toString(Keywords.KILL)} them.";

            return output;
        }
    }

    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        return _description.Replace(loc_marker_1, Mathf.FloorToInt(ability_cost * (_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi).ToString());
    }

    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }

    public override List<(DescriptionType, string)> english_extra_descriptions => new ()
    {
        (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I do not "      // english_info_lying
                                                + $"{TextHelper.toString(Keywords.KILL)} "
                                                + $"but you still pay the cost of using the {TextHelper.toString(Keywords.ABILITY)}.")
    };

    public override bool hasInfo => this.ability_exhausted;
    #endregion Override Methods

    #region IHaveABility
    public bool abilityExhausted => this.ability_exhausted;
    public int numberTargets => 1;
    public bool allowSelfTarget => true;
    public bool validateTarget(RoleData _roll_candidate) => true;

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectRolesLocalised(1);
    }
    #endregion IHaveAbility

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        if(_ability_user_address != address)
            return _board;

        // Chips are spent before the bad-info check, so a lying or tainted Hired Gun still pays
        // while killing nobody.
        casino_case.spendChips(Mathf.FloorToInt(ability_cost * casino_case.cost_multiplyer));

        target = _target_addresses[0];

        if(has_bad_info)
        {
            return _board;
        }

        success = true;

        // The kill goes through the case, with this role wrapped in a Maybe and passed along.
        case_ref.killAddress(target, this.maybe<RoleData>());

        return _board;
    }

    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        // Announces the recorded target whether or not the kill happened, so the message reads the
        // same when lying.
        return checkTranslationWithData(englishInfo, target);
    }

    private string englishInfo(string _data)
    {
        return "I shot #" + _data;
    }
    
    /// <summary>
    /// Hover focus applies only after the ability is used and a target above zero is recorded.
    /// checkHoverFocus then matches the role at that address, and location cells never match.
    /// </summary>
    public override bool has_hover_focus => this.ability_exhausted && target > 0;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a ? (_occupent.maybe_a.value.getAddress() == target) : false;
    }

    public override string getTruthString()
    {
        // Only a real kill replaces the base truth text.
        if(success)
            return TextHelper.killedOneLocalised(target);
        else
            return base.getTruthString();
    }

    public override bool has_truth_hover_focus => this.ability_exhausted && success;

    public override bool checkEndInfoHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a ? (_occupent.maybe_a.value.getAddress() == target) : false;
    }

    public override string getUniqueSaveData()
    {
        return $"{target},{(success ? "t" : "f")}";
    }
}
