using UnityEngine;

using GaldeRex.Maybe;

using Save;

using System;

/// <summary>
/// Role Card for the Casino - <see cref="Roles.PRICE_FIXER"/>
/// </summary>
public class PriceFixer : CasinoRoleData
{
    /// <summary>
    /// Extra Cost when arresting a neighbour of the <see cref="PriceFixer"/>
    /// </summary>
    private const int cost = 20;

    /// <summary>
    /// Configuration Constructor for the Role
    /// </summary>
    public PriceFixer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Save Constructor for the Role
    /// </summary>
    public PriceFixer(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save)
    {

    }

    /// <inheritdoc cref="RoleData.role"/>
    public override Roles role => Roles.PRICE_FIXER;

    /// <inheritdoc cref="RoleData.english_name"/>
    public override string english_name => "Price Fixer";

    /// <inheritdoc cref="RoleData.english_description"/>
    public override string english_description => string.Format(
        "While I am {0} and not {1}, you lose an additional {2} {3} when {4} any {5} ",
        TextHelper.toString(Keywords.ALIVE), TextHelper.arrested, cost, TextHelper.chips_with_link, TextHelper.arresting, TextHelper.goodRoles) +
        TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " to me. " + TextHelper.iLieAndPretendNotInPlay;

    /// <inheritdoc cref="RoleData.hasInfo"/>
    public override bool hasInfo => false;

    /// <inheritdoc cref="RoleData.generateDisguiseCharacteristics"/>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);

    /// <inheritdoc cref="RoleData.fetchArrestCost"/>
    public override int fetchArrestCost(int _arrest_address, int _cost, System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload)
    {
        // A zero cost is never surcharged. A tainted, arrested or dead Price Fixer adds nothing.
        // Only a cardinal distance of exactly 1 qualifies. The lookup expects the arrested address
        // to be in play.
        if(_cost == 0 || tainted || arrested || dead || CaseHelper.cardinalDistance(CaseHelper.getRolesInPlay(_board)[_arrest_address].getBoardPosition(), board_position) != 1)
        {
            return _cost;
        }

        // For example, a base arrest cost of 10 becomes 30.
        return _cost + PriceFixer.cost;
    }

    /// <inheritdoc cref="RoleData.generateInfoString(CaseSnapshot)"/>
    public override string generateInfoString(CaseSnapshot _snap) => "";

    /// <inheritdoc cref="RoleData.getUniqueSaveData"/>
    public override string getUniqueSaveData() => "";
}
