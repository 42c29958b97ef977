/*
 * Defines a casino role whose paid ability picks one role and later reports on that role's taint.
 * When the ability is used, onAbilityUsedAction records the picked address and spends chips.
 * generateInfoString then looks up the visual role at that address. It either states that the role
 * is not tainted, or builds a fresh copy of that role to produce the info it would give. The
 * picked address is the only per-instance state, and it round-trips through the save data as a
 * plain integer.
 */
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Collections.Generic;

public class Chauffeur : CasinoRoleData, IHaveRoleAbility
{
    #region Configurables
    private const int ability_cost = 2;
    #endregion Configurables

    /// <summary>
    /// This is the address chosen with the ability, and it stays -1 until the ability is used.
    /// hasInfo stays false until the ability is exhausted, so generateInfoString reads this field
    /// only after a pick.
    /// </summary>
    public int address_picked = -1;

    #region Constructors
    public Chauffeur (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

    public Chauffeur (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) 
    { 
        // Expects the integer string written by getUniqueSaveData; int.Parse throws on anything
        // else.
        address_picked = int.Parse(_save.unique_data);
    }

    #endregion Constructors

    #region Properties
    public override Roles role => Roles.CHAUFFEUR;

    public override string english_name => "Chauffeur";

    public override string english_description
    {
        get
        {
            string description
                = TextHelper.ability_with_cost_marker                                                                               // ability_cost
                + $": Pick a {TextHelper.toString(Keywords.ROLE)}. "
                + $"If that {TextHelper.toString(Keywords.ROLE)} is {TextHelper.tainted}, I {TextHelper.toString(Keywords.ANNOUNCE)} what they should have said. "
                + $"Otherwise I {TextHelper.toString(Keywords.ANNOUNCE)} that they are not {TextHelper.tainted}.";

            return description;
        }
    }

    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        // The displayed cost is the base cost scaled by the case's cost multiplier and floored.
        // For example, 2 × 1.5 gives 3, and 2 × 1.25 = 2.5 floors to 2. The same formula sets the
        // chips spent in onAbilityUsedAction.
        return _description.Replace(loc_marker_1, Mathf.FloorToInt(ability_cost * (_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi).ToString());
    }

    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }

    public override List<(DescriptionType, string)> english_extra_descriptions => new ()
    {
        (DescriptionType.SPECIAL, $"I only check if a {TextHelper.toString(Keywords.ROLE)} is {TextHelper.tainted}, not if they are {TextHelper.lying}."),
        (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, if you picked a {TextHelper.taintedRole}, "
                                        + $"I {TextHelper.toString(Keywords.ANNOUNCE)} that they are not {TextHelper.tainted}. Otherwise I {TextHelper.toString(Keywords.ANNOUNCE)} what they would have said if they were {TextHelper.tainted}.")
    };

    public override bool hasInfo => this.ability_exhausted;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        if (_ability_user_address == address)
        {
            // Only the first target is used, matching numberTargets = 1. The board is returned
            // unchanged because the ability only gathers info.
            address_picked = _target_addresses[0];

            casino_case.spendChips(Mathf.FloorToInt(ability_cost * casino_case.cost_multiplyer));
        }
        return _board;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Uses the visual role, so a disguised role is judged as the role it shows.
        RoleData picked = CaseHelper.getRolesInPlay(_snap.board)[address_picked].getVisualRole();

        // There are four cases. Tainted and truthful reports what the role would have said.
        // Tainted and lying says it is not tainted. Untainted and truthful says it is not tainted.
        // Untainted and lying reports the copy's tainted output.
        if (picked.getIsTainted())
        {
            if (!this.has_bad_info)
            {
                return getTargetTaintedInfoString(picked, _snap);
            }
            else
            {
                return getTargetNotTaintedInfoString(address_picked);
            }
        }
        else
        {
            if (!this.has_bad_info)
            {
                return getTargetNotTaintedInfoString(address_picked);
            }
            else
            {
                return getTargetTaintedInfoString(picked, _snap);
            }
        }
    }

    private string getTargetTaintedInfoString(RoleData _role, CaseSnapshot _snap)
    {
        // A new instance of the same role type, at the same address and board position and with no
        // true self, is built. Its info can then be generated without altering the real role on
        // the board.
        RoleData tainted_self = CaseHelper.createRole(_role.role, _role.getAddress(), _role.getBoardPosition(), this.random, new Maybe<RoleData>());

        // The copy is attached to the same case as this role before any of its info is read.
        tainted_self.setCaseRef(this.case_ref);

        if(!tainted_self.hasInfo)
        {
            return checkTranslation(loc_no_info_key, getNoInfoEnglish);
        }

        // The copy's taint follows this role's bad-info flag. When truthful the copy gives its
        // clean info, and when lying it gives its tainted info.
        tainted_self.setTainted(this.has_bad_info);
        
        return tainted_self.generateInfoString(_snap);
    }

    private string getTargetNotTaintedInfoString(int _address)
    {
        return checkTranslationWithData(getTargetNotTaintedInfoEnglish, _address);
    }

    private string getTargetNotTaintedInfoEnglish(string _data)
    {
        return $"#{_data} is not tainted.";
    }

    private string getNoInfoEnglish()
    {
        return "*No Info*";
    }
    #endregion Override Methods
    
    #region IHaveABility
    bool IHaveAbility.abilityExhausted => this.ability_exhausted;
    int IHaveAbility.numberTargets => 1;

    bool IHaveRoleAbility.allowSelfTarget => true;

    /// <summary>
    /// Every role, including the Chauffeur itself, is accepted as a target.
    /// </summary>
    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate) => true;

    string IHaveAbility.getAbilityPrompt()
    {
        return TextHelper.ab_selectRolesLocalised(1);
    }
    #endregion IHaveAbility

    public override string getUniqueSaveData()
    {
        return this.address_picked.ToString();
    }

    private string loc_no_info_key => $"{role} [no_info]";
}
