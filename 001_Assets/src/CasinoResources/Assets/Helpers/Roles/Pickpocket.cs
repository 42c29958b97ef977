/*
 * Implements a casino role that may take chips when an adjacent neighbour is investigated and
 * gives them back when it is itself arrested. onInvestigationAction decides whether to steal and
 * adds the amount actually taken to stolen_chips. onArrestAction refunds that amount and sets
 * chips_returned, so a later arrest event cannot pay out again. Both values are saved as
 * "<stolen>,<t|f>" by getUniqueSaveData and parsed back in the save constructor, so the two
 * formats must match. getTruthString reports the theft, and the refund if one happened, ahead of
 * the base truth text.
 */
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Role Card for the Casino - <see cref="Roles.PICKPOCKET"/>
/// </summary>
public class Pickpocket : CasinoRoleData
{
    /// <summary>
    /// Configuration Constructor for the Role
    /// </summary>
    public Pickpocket(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Save Constructor for the Role
    /// </summary>
    public Pickpocket(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Expected text looks like "20,t": the stolen count, a comma, then "t" when the chips
            // were returned.
            var _split = _save.unique_data.Split(',');

            stolen_chips = int.Parse(_split[0]);
            // Anything other than exactly "t" reads as not returned.
            chips_returned = _split[1] == "t";
        }
        catch(Exception _e)
        {
            // A missing comma or a non-numeric count throws above. The role then starts with
            // nothing stolen and nothing returned.
            Debug.LogError($"Error occured parsing save data of {role}!\n{_e}");
            stolen_chips = 0;
            chips_returned = false;
        }
    }

    /// <summary>
    /// The number of chips stolen from the casino
    /// </summary>
    private int stolen_chips;

    /// <summary>
    /// Whether the chips have been returned to the casino
    /// </summary>
    private bool chips_returned;

    /// <summary>
    /// Number of chips the pickpocket steals on an investigation
    /// </summary>
    private static int investigation_theft = 10;

    /// <inheritdoc cref="RoleData.role"/>
    public override Roles role => Roles.PICKPOCKET;

    /// <inheritdoc cref="RoleData.english_name"/>
    public override string english_name => "Pickpocket";

    /// <inheritdoc cref="RoleData.english_description"/>
    public override string english_description => string.Format(
        "Whenever you {0} an {1}, I might steal {2} {3}. {4}. ", TextHelper.toString(Keywords.INVESTIGATE),
        TextHelper.adjacentNeighbour, investigation_theft, TextHelper.chips_with_link, TextHelper.iLieAndPretendSuspected
    ) + "When I am " + TextHelper.arrested + ", you regain all the " + TextHelper.toString(Keywords.CHIPS) + " I stole.";

    /// <inheritdoc cref="RoleData.english_extra_descriptions"/>
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            // A new list is built on each read of the property.
            var _output = new List<(DescriptionType, string)>();

            // The 50% figure matches the Next(0, 2) coin flip in onInvestigationAction; with the
            // AGILE_FINGERS quirk that flip is skipped.
            _output.Add((DescriptionType.SPECIAL, "I have a 50% chance to steal each time you " + TextHelper.toString(Keywords.INVESTIGATE)  + " one of my " + TextHelper.adjacentNeighbours + "."));
            _output.Add((DescriptionType.SPECIAL, "If I am " + TextHelper.killed + ", you do not regain any of the stolen " + TextHelper.toString(Keywords.CHIPS) + "."));

            return _output;
        }
    }

    /// <inheritdoc cref="RoleData.generateDisguiseCharacteristics"/>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    /// <inheritdoc cref="RoleData.hasInfo"/>
    public override bool hasInfo => false;

    /// <inheritdoc cref="RoleData.generateInfoString(CaseSnapshot)"/>
    public override string generateInfoString(CaseSnapshot _snap) => "";

    /// <inheritdoc cref="RoleData.onInvestigationAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, int)"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address
    )
    {
        // A tainted, dead or arrested pickpocket steals nothing, and the base handler does not run
        // either.
        if(tainted || dead || arrested)
        {
            return _board;
        }

        var _roles = CaseHelper.getRolesInPlay(_board);

        // If the investigated address is not among the roles in play, there is no position to
        // compare. Nothing happens, and the base handler is skipped.
        if(!_roles.ContainsKey(_investigated_address))
        {
            return _board;
        }

        if(CaseHelper.isAdjacent(_roles[_investigated_address].getBoardPosition(), board_position))
        {
            // With the AGILE_FINGERS quirk, the theft always happens and the random source is not
            // consumed, because || short-circuits. Without the quirk, a 1 from Next(0, 2) triggers
            // the theft.
            if(casino_case.hasMarkerQuirk(CaseQuirks.AGILE_FINGERS) || random.Next(0, 2) == 1)
            {
                // The chip count is read before and after spending, so stolen_chips grows by how
                // much the count actually fell rather than by a fixed 10. Two full thefts of 10
                // each give 20.
                var _before = casino_case.chips;
                casino_case.spendChips(investigation_theft);

                stolen_chips += _before - casino_case.chips;
            }
        }

        // Base handling runs whether or not a theft happened, as long as the early checks passed.
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    /// <inheritdoc cref="RoleData.onArrestAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, int)"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address
    )
    {
        // Only this role's own arrest triggers a refund, and chips_returned limits it to one
        // refund. A tainted pickpocket returns nothing.
        if(_arrested_address != address || chips_returned || tainted)
        {
            return _board;
        }

        chips_returned = true;
        // The whole accumulated amount goes back in a single call, for example 20 chips after two
        // thefts.
        casino_case.gainChips(stolen_chips);

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    /// <inheritdoc cref="RoleData.getUniqueSaveData"/>
    public override string getUniqueSaveData() => $"{stolen_chips},{(chips_returned ? "t" : "f")}";

    /// <inheritdoc cref="RoleData.getTruthString"/>
    public override string getTruthString() => (stolen_chips > 0 ? checkTranslationWithData(loc_default_truth_key, stolenTruthEnglish, stolen_chips) + (chips_returned ? " " + checkTranslation(loc_return_truth_key, returnedTruthEnglish) : "")  + "\n" : "") + base.getTruthString();

    /// <summary>
    /// Truth information about the stolen chips, English
    /// </summary>
    private string stolenTruthEnglish(string _data) => $"I stole {_data}{TextHelper.chips_sprite_link}!";

    /// <summary>
    /// Truth information about the returned chips, English
    /// </summary>
    private string returnedTruthEnglish() => $"I returned them when you arrested me.";

    /// <inheritdoc cref="loc_truth_key"/>
    private string loc_return_truth_key => $"{role} [truth_return]";
}
