/*
 * Defines a casino role that, at round start, taints one random neighbouring role that looks
 * innocent. Its paid ability later reports whether a chosen role is tainted. Round start stores
 * the tainted address in tainted_target, and the ability event stores the chosen address in
 * abil_choice and spends chips. generateInfoString then reads that role's taint flag from a
 * snapshot and inverts it when this role has bad info. Both addresses use -1 for "not set" and are
 * saved as a comma pair that the save constructor parses back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using Save;
using CaseCreation;

public class Barista : CasinoRoleData, IHaveRoleAbility, IHaveAbility
{
    /// <summary>
    /// Flat chip cost. onAbilityUsedAction charges it, and defaultFillDescription writes it into
    /// the description text.
    /// </summary>
    private const int ability_cost = 2;

    /// <summary>
    /// Address of the role tainted at round start. It stays -1 when this role has bad info, is dead
    /// or arrested, or finds no candidate.
    /// </summary>
    private int tainted_target = -1;
    /// <summary>
    /// Address picked with the ability, or -1 until the ability is used; generateInfoString treats
    /// -1 as not yet used.
    /// </summary>
    private int abil_choice = -1;

    public Barista(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
        
    }

    public Barista(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Expects the format written by getUniqueSaveData, so "5,12" gives tainted_target 5
            // and abil_choice 12. If parsing fails, any field not yet assigned keeps -1.
            string[] args = _save.unique_data.Split(',');
            tainted_target = int.Parse(args[0]);
            abil_choice = int.Parse(args[1]);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {_e}");
        }
    }

    public override Roles role => Roles.BARISTA;

    public override string english_name => "Barista";

    public override string english_description => $"I {TextHelper.toString(Keywords.TAINT)} a {TextHelper.toString(Keywords.SURROUNDING)} {TextHelper.innocentRole}.\n{TextHelper.ability_with_cost_marker}: Pick a {TextHelper.toString(Keywords.ROLE)}, I {TextHelper.toString(Keywords.ANNOUNCE)} if they are {TextHelper.tainted}.";

    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        // The cost never scales, so the snapshot is not needed and this uses the same fill as the
        // snapshot-free path.
        return defaultFillDescription(_description);
    }

    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _extras = new List<(DescriptionType, string)>();
            _extras.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, I do not {TextHelper.toString(Keywords.TAINT)} any {TextHelper.toString(Keywords.ROLE)} and {TextHelper.iAnnounceOppositeOfTrue}"));
            return _extras;
        }
    }

    public override string credits => "Sam P. & R. Quinn";

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(
            RoleGenerationMarkers.HAS_ABILITY,
            new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.SURROUNDING, DisguiseConstraintType.IGNORE_WHEN_LYING, 1, false, true)
        ).addMarker(RoleGenerationMarkers.TAINTS);
    }

    public bool allowSelfTarget => false;
    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;

    public bool validateTarget(RoleData _roll_candidate)
    {
        // Accepts any role on or next to this role's cell; self is ruled out separately through
        // allowSelfTarget.
        return CaseHelper.isSurroundingOrOn(_roll_candidate.getBoardPosition(), board_position);
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectSurroundingRolesLocalised(numberTargets);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A lying or tainted, dead or arrested Barista taints nobody, as the extra description
        // states. Returning early also skips the base round-start action.
        if(has_bad_info || dead || arrested){
            return _board;
        }
        // Filters by visual classification, so a role that only appears innocent can be picked.
        List<RoleData> candidates = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size).Where(_r=>_r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
        if(candidates.Count == 0){
            Debug.LogError($"{role} could not find any valid targets to taint!");
            return _board;
        }
        // Uses this role's own random source, so the pick follows the case's generator.
        RoleData target = candidates.getRandomElementFromList(random);
        target.setTainted(true);
        tainted_target = target.getAddress();
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // Every role receives each ability event, and only the role whose address matches acts on
        // it.
        if(_ability_user_address != address){
            return _board;
        }
        if(_target_addresses.Count < 1){
            Debug.LogError($"{role} Ability target list was empty!");
            return _board;
        }
        // Only the first target is kept, which matches numberTargets of 1.
        abil_choice = _target_addresses[0];
        casino_case.spendChips(ability_cost);
        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    public override bool hasInfo => ability_exhausted && abil_choice > 0;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        if(abil_choice == -1){
            Debug.LogError($"{role} trying to generate info before ability has been used!");
            return "";
        }
        // Looks up the occupant at the chosen address in the given snapshot. With bad info the
        // answer flips, so a tainted target is reported as not tainted.
        bool answer = _snap.address_occupents[abil_choice].getIsTainted();
        if(has_bad_info){
            answer = !answer;
        }
        if(answer){
            return checkTranslationWithData(englishInfo, abil_choice);
        }else{
            return checkTranslationWithData(loc_no_taint_key, englishNotTaintedInfo, abil_choice);
        }
    }

    private string englishInfo(string _data) => $"#{_data} is tainted.";
    private string englishNotTaintedInfo(string _data) => $"#{_data} is not tainted.";

    /// <summary>
    /// Adds a line naming the tainted role only once a taint has been recorded.
    /// </summary>
    public override string getTruthString() => $"{(tainted_target == -1 ? "" : TextHelper.taintedOneLocalised(tainted_target) + "\n")}{base.getTruthString()}";

    public override bool has_end_info_hover_focus => true;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // On the end screen, highlights only the cell holding the role this Barista tainted.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == tainted_target;
    }

    public override string getUniqueSaveData()
    {
        // Written as "tainted,choice", for example "-1,-1" before anything happens; the save
        // constructor reads this format.
        return $"{tainted_target},{abil_choice}";
    }

    /// <summary>
    /// Translation key for the "not tainted" answer; the tainted answer uses the call without an
    /// explicit key.
    /// </summary>
    private string loc_no_taint_key => $"{role} [info_nt]";
}
