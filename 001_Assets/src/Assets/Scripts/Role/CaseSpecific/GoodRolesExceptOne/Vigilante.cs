/*
 * Implements the Vigilante role with a one-target ability. When the player targets any role,
 * itself included, the Vigilante records the address. With good info it kills that role if it
 * shows as evil or if always_kill is set. The stored target then drives the info string, the hover
 * highlight and the save data. Info and hover are offered only once the ability is exhausted. With
 * bad info the target is still recorded, but nothing dies and the info reports a miss.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Vigilante : RoleData, IHaveRoleAbility
{
    /// <summary>
    /// Public switch that makes the ability kill any target whatever its alignment; the info string
    /// then reports success too.
    /// </summary>
    public bool always_kill = false;
    /// <summary>
    /// Address picked with the ability, or -1 before use or after a failed load.
    /// </summary>
    public int target = -1;

    public Vigilante(   int _address,
                        Vector2Int _board_position,
                        System.Random _random,
                        Maybe<RoleData> _true_self)
                        : base(_address,          _board_position,    _random,    _true_self) { }
    public Vigilante(   Save.RoleDataSave _save,
                        Maybe<Save.RoleInfoSave> _info,
                        Maybe<Save.RoleDataSave> _disguise,
                        System.Random _random,
                        Func<Save.RoleDataSave, RoleData> _from_save)
                        : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // unique_data holds just the target address as an integer.
            target = int.Parse( _save.unique_data );
        }
        catch (Exception e)
        {
            Debug.LogError($"Loading Failed! {role}! Error: {e}");
            target = -1;
        }
    }

    public override Roles role => Roles.VIGILANTE;

    public override RoleGenerationConstraints getGenerationConstraints()
        => new RoleGenerationConstraints(RoleGenerationMarkers.HAS_ABILITY);


    public override string english_name => "Vigilante";
    public override string english_description => TextHelper.toStringCap(Keywords.ABILITY) + ": Pick a " + TextHelper.toString(Keywords.ROLE) + ". " +
    "If the selected " + TextHelper.toString(Keywords.ROLE) + " is " + TextHelper.toString(Alignments.EVIL) + 
    " I " + TextHelper.toString(Keywords.KILL) + " them.\n" +
    "Otherwise nothing happens.";

    public override List<(DescriptionType, string)> english_extra_descriptions 
    { 
        get
        {
            List<(DescriptionType, string)> ret_val = new List<(DescriptionType, string)>();
            ret_val.Add((DescriptionType.SPECIAL, "I can " + TextHelper.toString(Keywords.TARGET) + " myself with my " + TextHelper.toString(Keywords.ABILITY) + "."));
            ret_val.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I always miss."));
            return ret_val;
        }
    }

    protected override Alignments getStartingAlignment() => Alignments.GOOD;
    protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(   Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, 
                                                                                                            CaseActionPayload _payload,
                                                                                                            int _ability_user_address,
                                                                                                            List<int> _target_addresses)
    {
        // This hook runs for every ability use, so other roles' abilities are ignored here.
        if (_ability_user_address != address)
            return _board;

        // Only the first target is read, matching the single target declared by numberTargets.
        target = _target_addresses[0];

        // With bad info the target is kept for the miss message, but no kill happens.
        if (has_bad_info)
            return _board;

        // Alignment is read from the role at that address on the current board. The board returned
        // by killAddress replaces the one passed in.
        if(always_kill || CaseHelper.getRolesInPlay(_board)[target].getVisualAlignment() == Alignments.EVIL)
            _board = case_ref.killAddress(target, this.maybe<RoleData>()).board;

        return _board;
    }

    /// <summary>
    /// Highlights only after the ability has been used and a target is set.
    /// </summary>
    public override bool has_hover_focus => ability_exhausted && !(target == -1);
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
            return false;

        return _occupent.maybe_a.value.getAddress() == target;
    }

    public override bool hasInfo => ability_exhausted;
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // A missing target is expected only with bad info. Otherwise an error is logged and an
        // empty string is returned.
        if(target == -1 && !has_bad_info)
        {
            Debug.LogError("Vigilante Target set to -1! This is not possible!");
            return "";
        }

        // Reports a miss when the role has bad info, or when the target does not show as evil and
        // always_kill is off. This mirrors the kill condition in onAbilityUsedAction.
        if (has_bad_info || (CaseHelper.getRolesInPlay(_snap.board)[target].getVisualAlignment() != Alignments.EVIL && !always_kill))
            return checkTranslationWithData(loc_fail_info_key, getNoInfoEnglish, target);

        return checkTranslationWithData(getInfoEnglish, target);
    }

    private string getInfoEnglish(string _data) => "Justice came for #" + _data + ".";
    private string getNoInfoEnglish(string _data) => "*I missed #" + _data + "*";

    // IHaveAbility
    bool IHaveAbility.abilityExhausted => ability_exhausted;
    /// <summary>
    /// The ability takes exactly one target. Self-targeting is allowed, and every role candidate is
    /// accepted.
    /// </summary>
    int IHaveAbility.numberTargets => 1;
    bool IHaveRoleAbility.allowSelfTarget => true;
    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate) => true;
    string IHaveAbility.getAbilityPrompt() => TextHelper.ab_selectRolesLocalised(1);

    /// <summary>
    /// Saves only the target; always_kill is not written.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return target.ToString();
    }

    private string loc_fail_info_key => $"{role} [fail]";
}
