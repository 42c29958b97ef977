/*
 * Tailor is an ability role: the player picks two roles, the Tailor records them, and it later
 * announces whether the two show the same alignment. onAbilityUsedAction stores the two target
 * addresses. hasInfo follows ability_exhausted, and generateInfoString compares the stored targets
 * on the snapshot board. The targets also drive hover focus and round-trip through the
 * comma-separated unique save data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Maybe;

public class Tailor : RoleData, IHaveRoleAbility, IHaveAbility
{
    /// <summary>
    /// Both targets stay -1 until the ability is used, and hover focus requires both to be set.
    /// </summary>
    private int target_address_a = -1;
    private int target_address_b = -1;

    public Tailor(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Tailor(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Expects the "a,b" form written by getUniqueSaveData, so "3,-1" restores target a as 3
        // and target b as -1.
        var _split = _save.unique_data.Split(',');
        target_address_a = int.Parse(_split[0]);
        target_address_b = int.Parse(_split[1]);
    }

    #region base overrides
    public override Roles role => Roles.TAILOR;

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(RoleGenerationMarkers.HAS_ABILITY);
    }

    public override string english_name => "Tailor";
    public override string english_description => $"{TextHelper.toStringCap(Keywords.ABILITY)}: Pick two {TextHelper.roles}. I {TextHelper.toString(Keywords.ANNOUNCE)} " +
        $"if they are the same {TextHelper.toString(Keywords.ALIGNMENT)}.";

    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>()
    {
        (DescriptionType.SPECIAL, $"I can {TextHelper.toString(Keywords.TARGET)} myself with my {TextHelper.toString(Keywords.ABILITY)}.\n" +
        $"I can {TextHelper.toString(Keywords.TARGET)} {TextHelper.toString(Keywords.DEAD)}, {TextHelper.toString(Keywords.UNINVESTIGATED)}, and {TextHelper.arrested} {TextHelper.roles}."),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I will " + $"{TextHelper.toString(Keywords.ANNOUNCE)} the opposite result to what is truthful.")
    };

    /// <summary>
    /// Info is reported only once the ability is spent. generateInfoString then reads the targets
    /// that onAbilityUsedAction stored.
    /// </summary>
    public override bool hasInfo => ability_exhausted;

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    public override bool has_hover_focus => target_address_a != -1 && target_address_b != -1;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
            return false;

        // Either chosen role is highlighted; location occupants never are.
        return _occupent.maybe_a.value.getAddress().equalToAny(target_address_a, target_address_b);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // Targets are recorded only when this Tailor is the ability user. The board is returned
        // unchanged in every case.
        if (_ability_user_address == address)
        {
            // The first two target addresses are used. Because self-targeting is allowed, either
            // one may be the Tailor's own address.
            target_address_a = _target_addresses[0];
            target_address_b = _target_addresses[1];
        }

        return _board;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Both lookups index the roles-in-play dictionary by address, so each target has to be a
        // role in play on the snapshot. The comparison uses visible alignments.
        bool _same_alignment = CaseHelper.getRolesInPlay(_snap.board)[target_address_a].getVisualAlignment() == CaseHelper.getRolesInPlay(_snap.board)[target_address_b].getVisualAlignment();
        // Lying or tainted flips the verdict, so two evil-looking targets are announced as not the
        // same alignment.
        if (has_bad_info)
            _same_alignment = !_same_alignment;

        // Separate translation keys are used for the same and different results, each filled with
        // both addresses.
        if (_same_alignment)
            return checkTranslationWithReplace(loc_same_info_key, () => getInfoEnglishSame(target_address_a.ToString(), target_address_b.ToString()),
            target_address_a, target_address_b);
        else
            return checkTranslationWithReplace(loc_different_info_key, () => getInfoEnglishDifferent(target_address_a.ToString(), target_address_b.ToString()),
                target_address_a, target_address_b);
    }

    private string getInfoEnglishSame(string _data_1, string _data_2)
    {
        return $"Role #{_data_1} and #{_data_2} are the same alignment.";
    }

    private string getInfoEnglishDifferent(string _data_1, string _data_2)
    {
        return $"Role #{_data_1} and #{_data_2} are not the same alignment.";
    }

    bool IHaveAbility.abilityExhausted => ability_exhausted;
    int IHaveAbility.numberTargets => 2;
    bool IHaveRoleAbility.allowSelfTarget => true;

    /// <summary>
    /// Every candidate is accepted; no role is filtered out here.
    /// </summary>
    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate)
    {
        return true;
    }

    string IHaveAbility.getAbilityPrompt()
    {
        return TextHelper.ab_selectRolesLocalised(2);
    }

    public override string getUniqueSaveData()
    {
        return $"{target_address_a},{target_address_b}";
    }
    #endregion

    private string loc_same_info_key => $"{role} [info_s]";

    private string loc_different_info_key => $"{role} [info_d]";
}
