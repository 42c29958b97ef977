/*
 * Implements an evil underling role for the casino that, in its round-start handler, marks one of
 * the two casino cards as smudged. onRoundStartAction requires a CasinoCaseActionPayload and flips
 * a coin with the role's random source to choose between the left and right card. It then hands
 * control to the base round-start handling. The role gives no info, saves no extra data and
 * disguises itself as a suspected good role.
 */
using UnityEngine;

using GaldeRex.Maybe;

using Save;

using System;
using System.Collections.Generic;

/// <summary>
/// Role Card for the Casino - <see cref="Roles.JOKER_R"/>
/// </summary>
public class Joker : CasinoRoleData
{
    /// <summary>
    /// Configuration Constructor for the Role
    /// </summary>
    public Joker(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Save Constructor for the Role
    /// </summary>
    public Joker(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save)
    {

    }

    /// <inheritdoc cref="RoleData.role"/>
    public override Roles role => Roles.JOKER_R;

    /// <inheritdoc cref="RoleData.english_name"/>
    public override string english_name => "Joker";

    /// <inheritdoc cref="RoleData.english_description"/>
    public override string english_description => $"I replace one of your {TextHelper.cards} with a {TextHelper.toString(Keywords.JOKER)}. {TextHelper.iLieAndPretendSuspected}.";

    /// <inheritdoc cref="RoleData.generateDisguiseCharacteristics"/>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    /// <inheritdoc cref="RoleData.hasInfo"/>
    public override bool hasInfo => false;

    /// <inheritdoc cref="RoleData.generateInfoString(CaseSnapshot)"/>
    public override string generateInfoString(CaseSnapshot _snap) => "";

    /// <inheritdoc cref="RoleData.onRoundStartAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, List{RoleData})"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects
    )
    {
        // While tainted, the Joker skips its effect and also skips the base handler.
        if(tainted)
        {
            return _board;
        }

        // Only the casino payload carries left_card and right_card. Any other payload is logged as
        // an error, and the board is returned untouched.
        if(_payload is not CasinoCaseActionPayload _casted)
        {
            Debug.LogError($"Joker can only be found in the casino region!");
            return _board;
        }

        // Next(0, 2) returns 0 or 1, so each card has an even chance. A 1 smudges the left card
        // and a 0 smudges the right one.
        if(random.Next(0, 2) == 1)
        {
            _casted.left_card.smudged = true;
        }
        else
        {
            _casted.right_card.smudged = true;
        }

        // Base handling runs only on the path that applied a smudge.
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <inheritdoc cref="RoleData.getStartingAlignment"/>
    protected override Alignments getStartingAlignment() => Alignments.EVIL;

    /// <inheritdoc cref="RoleData.getStartingClassification"/>
    protected override RoleClassifications getStartingClassification() => RoleClassifications.UNDERLING;

    /// <inheritdoc cref="RoleData.getUniqueSaveData"/>
    public override string getUniqueSaveData() => "";
}
