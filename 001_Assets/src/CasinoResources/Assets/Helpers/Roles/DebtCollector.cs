/*
 * Implements a casino role that charges extra chips whenever another role's ability use is
 * accepted by isSurroundingOrOn for that user's position and this role's, and keeps a running
 * total of what it charged. The total lives in additional_cost. onAbilityUsedAction adds to it,
 * getUniqueSaveData writes it as a plain integer string, and the save constructor parses that
 * string back, so the two must keep the same format. getTruthString turns a non-zero total into an
 * extra truth line placed ahead of the base text. The generation constraint asks for HAS_ABILITY
 * in a SURROUNDING position with a count of 1.
 */
using UnityEngine;

using GaldeRex.Maybe;

using Save;

using System;
using System.Collections.Generic;
using CaseCreation;

/// <summary>
/// Role Card for the Casino - <see cref="Roles.DEBT_COLLECTOR"/>
/// </summary>
public class DebtCollector : CasinoRoleData
{
    /// <summary>
    /// Add to the cost when a surrounding neighbour uses their ability
    /// </summary>
    private const int ability_price_increase = 4;

    /// <summary>
    /// Additional cost from the surrounding neighbours' abilities
    /// </summary>
    private int additional_cost;

    /// <summary>
    /// Configuration Constructor for the Role
    /// </summary>
    public DebtCollector(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Save Constructor for the Role
    /// </summary>
    public DebtCollector(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save)
    {
        // The stored text is the decimal total written by getUniqueSaveData, for example "8" after
        // two charged ability uses.
        try
        {
            additional_cost = int.Parse(_save.unique_data);
        }
        catch(Exception _e)
        {
            // Any parse failure, such as text that is not an integer, is logged with the role and
            // the raw text. The total then starts over at zero instead of aborting the load.
            Debug.LogError($"Something went wrong parsing save data! ({role} | '{_save.unique_data}')\nError: {_e}");
            additional_cost = 0;
        }
    }

    /// <inheritdoc cref="RoleData.role"/>
    public override Roles role =>  Roles.DEBT_COLLECTOR;

    /// <inheritdoc cref="RoleData.english_name"/>
    public override string english_name => "Debt Collector";

    /// <inheritdoc cref="RoleData.english_description"/>
    public override string english_description => string.Format(
        "While I am {0} and not {1}, the {2} of my {3} cost an additional {4} {5} to use. {6}.",
        TextHelper.toString(Keywords.ALIVE), TextHelper.arrested, TextHelper.abilities, TextHelper.surroundingNeighbours,
        ability_price_increase, TextHelper.chips_with_link, TextHelper.iLieAndPretendSuspected
    );

    /// <inheritdoc cref="RoleData.getGenerationConstraints"/>
    public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(
        new PositionRoleGC(RoleGenerationMarkers.HAS_ABILITY, GCPosition.SURROUNDING, DisguiseConstraintType.ALWAYS_IGNORE, 1)
    );

    /// <inheritdoc cref="RoleData.generateDisguiseCharacteristics"/>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    /// <inheritdoc cref="RoleData.hasInfo"/>
    public override bool hasInfo => false;

    /// <inheritdoc cref="RoleData.generateInfoString(CaseSnapshot)"/>
    public override string generateInfoString(CaseSnapshot _snap) => "";

    /// <inheritdoc cref="RoleData.onAbilityUsedAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, int, List{int})"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses
    )
    {
        // A tainted, arrested or dead collector charges nothing and leaves its total unchanged.
        if(tainted || arrested || dead)
        {
            return _board;
        }

        // The collector's own ability use is never taxed.
        if(_ability_user_address == address)
        {
            return _board;
        }

        // The ability user is looked up by address among the roles in play, and its board position
        // is compared with this role's. Only a use that isSurroundingOrOn accepts for the two
        // positions is charged.
        if(!CaseHelper.isSurroundingOrOn(CaseHelper.getRolesInPlay(_board)[_ability_user_address].getBoardPosition(), board_position))
        {
            return _board;
        }

        // Each qualifying use costs a flat 4 chips, and the same amount is added to the total.
        // After three neighbour uses, the truth string reports 12.
        casino_case.spendChips(ability_price_increase);
        additional_cost += ability_price_increase;

        // The board is handed back as received; this handler changes only the chips and the role's
        // own counter.
        return _board;
    }

    /// <inheritdoc cref="RoleData.getTruthString"/>
    public override string getTruthString() => (additional_cost > 0 ? checkTranslationWithData(loc_default_truth_key, englishTruth, additional_cost) + "\n" : "") + base.getTruthString();

    /// <summary>
    /// Truth String, English
    /// </summary>
    private string englishTruth(string _data) => $"I made you lose {_data} chips!";

    /// <inheritdoc cref="RoleData.getUniqueSaveData"/>
    public override string getUniqueSaveData() => additional_cost.ToString();
}
