/*
 * Implements a casino role whose ability only opens after the player arrests it; the ability then
 * names the address of a random role that shows as evil. abilityExhausted stays true while the
 * role is unarrested or tainted. onArrestAction drops the disguise on the Snitch's own arrest and
 * clears ability_exhausted. The only valid target is the Snitch itself, and onAbilityUsedAction
 * charges the base cost of 25 scaled by the payload's cost_multi and rounded down. fillDescription
 * uses the same formula, so the shown price matches the charge. Once ability_exhausted is set
 * while arrested and untainted, hasInfo turns on and generateInfoString picks the announced role.
 */
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Role Card for the Casino - <see cref="Roles.SNITCH"/>
/// </summary>
public class Snitch : CasinoRoleData, IHaveRoleAbility
{
    /// <summary>
    /// Base Cost of the ability
    /// </summary>
    private const int ability_cost = 25;

    /// <summary>
    /// Configuration Constructor for the Role
    /// </summary>
    public Snitch(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Save Constructor for the Role
    /// </summary>
    public Snitch(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save)
    {

    }

    /// <inheritdoc cref="RoleData.role"/>
    public override Roles role => Roles.SNITCH;

    /// <inheritdoc cref="RoleData.english_name"/>
    public override string english_name => "Snitch";

    /// <inheritdoc cref="RoleData.english_description"/>
    public override string english_description => 
        $"{TextHelper.ability_with_cost_marker}: I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of a random {TextHelper.evilRole}. " +
        $"You must {TextHelper.toString(Keywords.ARREST)} me to use my ability. {TextHelper.iLieAndPretendSuspected}.";

    /// <inheritdoc cref="RoleData.fillDescription(string, CaseSnapshot)"/>
    protected override string fillDescription(string _description, CaseSnapshot _snapshot) => _description.Replace(RoleData.loc_marker_1, Mathf.FloorToInt(ability_cost * (_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi).ToString());

    /// <inheritdoc cref="RoleData.defaultFillDescription(string)"/>
    protected override string defaultFillDescription(string _description) => _description.Replace(RoleData.loc_marker_1, ability_cost.ToString());

    /// <inheritdoc cref="RoleData.english_extra_descriptions"/>
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            // A new list is built on each read of the property.
            var _output = new List<(DescriptionType, string)>();

            // The wording follows generateInfoString, which filters only on visible alignment and
            // address, not on arrested or dead state.
            _output.Add((DescriptionType.SPECIAL, $"I can {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of any {TextHelper.evilRole} including " +
                $"{TextHelper.roles} that are {TextHelper.arrested} or {TextHelper.toString(Keywords.DEAD)}."));

            return _output;
        }
    }

    /// <inheritdoc cref="RoleData.getGenerationConstraints"/>
    public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(
        RoleGenerationMarkers.HAS_ABILITY,
        new ClassificationRatioGC(RoleClassifications.UNDERLING, 2, DisguiseConstraintType.IGNORE_WHEN_LYING)
    );

    /// <inheritdoc cref="RoleData.generateDisguiseCharacteristics"/>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    /// <inheritdoc cref="IHaveAbility.abilityExhausted"/>
    public bool abilityExhausted => ability_exhausted || tainted || !arrested;

    /// <inheritdoc cref="IHaveRoleAbility.numberTargets"/>
    public int numberTargets => 1;

    /// <inheritdoc cref="IHaveRoleAbility.allowSelfTarget"/>
    public bool allowSelfTarget => true;

    /// <inheritdoc cref="IHaveRoleAbility.validateTarget(RoleData)"/>
    public bool validateTarget(RoleData _roll_candidate) => _roll_candidate.getAddress() == address;

    /// <inheritdoc cref="IHaveRoleAbility.getAbilityPrompt"/>
    public string getAbilityPrompt() => TextHelper.ab_reselectToConfirmLocalised;

    /// <inheritdoc cref="RoleData.onAbilityUsedAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, int, List{int})"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses
    )
    {
        // While unarrested or tainted, the Snitch ignores ability uses entirely, including the
        // base handler.
        if(tainted || !arrested)
        {
            return _board;
        }

        // Only the Snitch's own ability is charged; uses by other roles go straight to the base
        // handler.
        if(_ability_user_address == address)
        {
            // The cost is floor(25 × cost_multi). With a multiplier of 1.5 that is floor(37.5) =
            // 37 chips, and at 1.0 it is 25.
            casino_case.spendChips(Mathf.FloorToInt(ability_cost * (_payload as CasinoCaseActionPayload).cost_multi));
        }

        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    /// <inheritdoc cref="RoleData.onArrestAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, int)"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address
    )
    {
        // A tainted Snitch does nothing on any arrest and skips the base handler.
        if(tainted)
        {
            return _board;
        }

        if(_arrested_address == address)
        {
            // Clearing the disguise shows the true role once it is arrested.
            setDisguise(new Maybe<RoleData>(), false);

            // Either way, ability_exhausted ends up false. If abilityExhausted is false,
            // ability_exhausted was already false, since it is one operand of that OR.
            if(abilityExhausted)
            {
                ability_exhausted = false;
            }
        }

        // While untainted, the base handler runs for every arrest, not only the Snitch's own.
        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    /// <inheritdoc cref="RoleData.hasInfo"/>
    public override bool hasInfo => ability_exhausted && !tainted && arrested;

    /// <inheritdoc cref="RoleData.generateInfoString(CaseSnapshot)"/>
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Candidates are all roles in play whose visible alignment is EVIL, excluding the Snitch
        // itself. Arrested or dead roles are kept.
        var _targets = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_r => _r.getVisualAlignment() == Alignments.EVIL && _r.getAddress() != address).ToList();

        // With no other visibly evil role, the Snitch announces that it is the only one.
        if(_targets.Count == 0)
        {
            return checkTranslation(loc_info_no_key, infoNoEvilEnglish);
        }

        // The target is drawn with the role's random source each time the info string is
        // generated.
        var _chosen_target = _targets.getRandomElementFromList(random);

        // Inserts the address number, giving for example "#7 is the real evil one!".
        return checkTranslationWithData(infoEnglish, _chosen_target.getAddress());
    }

    /// <summary>
    /// Info description about the found target
    /// </summary>
    private string infoEnglish(string _data) => $"#{_data} is the real evil one!";

    /// <summary>
    /// Info description when no evil other <see cref="RoleData"/> is in play
    /// </summary>
    private string infoNoEvilEnglish() => $"I am the only one!";

    /// <inheritdoc cref="RoleData.getUniqueSaveData"/>
    public override string getUniqueSaveData() => "";

    /// <inheritdoc cref="loc_info_key"/>
    private string loc_info_no_key => $"{role} [info_no]";
}
