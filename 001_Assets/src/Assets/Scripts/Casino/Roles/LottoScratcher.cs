/*
 * Lotto Scratcher's role ability takes two alive, unarrested roles, and it may target itself. When
 * the ability fires for this role, it records the targets and whether every one looks evil; with
 * good info, an all-evil pick pays out ability_reward chips. The info line reports success or
 * failure from all_evil, swapped under bad info. The special extra description shows both possible
 * lines in place of its markers.
 */
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LottoScratcher : CasinoRoleData, IHaveRoleAbility
{
    // Public.
    public override Roles role { get { return Roles.LOTTO_SCRATCHER; } }
    public override string english_name { get { return "Lotto Scratcher"; } }
    public override string english_description {
        get {
            return TextHelper.toStringCap(Keywords.ABILITY) + ": Pick 2 " + TextHelper.toString(Keywords.ALIVE) + " and " + TextHelper.toString(Keywords.UNARRESTED) + " " + TextHelper.roles +
                ". If they are both " + TextHelper.toString(Alignments.EVIL) + ", I give you " + ability_reward + " " + TextHelper.chips_with_link + ".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> _d = new List<(DescriptionType, string)>();

            _d.Add((DescriptionType.SPECIAL,
                "If the " + TextHelper.roles + " picked are both " + TextHelper.toString(Alignments.EVIL) + ", I will " + TextHelper.toString(Keywords.ANNOUNCE) + " \"" + loc_marker_1 + "\". Otherwise I will " +
                TextHelper.toString(Keywords.ANNOUNCE) + " \"" + loc_marker_2 + "\"."));

            _d.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + ", I will never give you " + TextHelper.chips_with_link + " and I will "+ TextHelper.toString(Keywords.ANNOUNCE) + " the wrong statement.")); 
            
            return _d;
        }
    }
    protected override string fillExtraDescription(string _description, DescriptionType _type) {
        // Only the special description carries the markers: marker 1 becomes the success line and
        // marker 2 the miss line.
        if ( _type != DescriptionType.SPECIAL ) return _description;

        return _description.Replace(loc_marker_1, checkTranslation(infoSolvedEnglish)).Replace(loc_marker_2, checkTranslation(loc_wrong_info_key, infoWrongEnglish));
    }

    public override string credits { get { return "Wind"; } }
    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(   RoleGenerationMarkers.HAS_ABILITY,
                                                new ClassificationRatioGC(RoleClassifications.UNDERLING, 2, DisguiseConstraintType.NEVER_IGNORE));
    }

    /// <summary>
    /// Info exists only after the ability has been spent.
    /// </summary>
    public override bool hasInfo { get { return ability_exhausted; } }

    public bool abilityExhausted        { get { return ability_exhausted; } }
    public int numberTargets               { get { return 2; } }
    public bool allowSelfTarget         { get { return true; } }

    public bool validateTarget(RoleData _roll_candidate) {
        // Dead or arrested candidates are rejected.
        return !_roll_candidate.getIsArrested() && !_roll_candidate.getIsDead();
    }
    public string getAbilityPrompt() {
        // The prompt is looked up under the default prompt key, with the English text as the
        // builder.
        return checkTranslation(loc_default_ability_prompt_key, getAbilityPromptEnglish);
    }
    private string getAbilityPromptEnglish() {
        return "Select two alive and unarrested roles.";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>                   _board, 
        CaseActionPayload                                           _payload,
        int                                                         _ability_user_address, 
        List<int>                                                   _target_addresses) {
        ///                     If its not us, whatever.
        if ( _ability_user_address != address) return _board;
        ///                     Data.
        targets     = _target_addresses;
        // Stores the picked addresses as given.
        var _board_roles    = CaseHelper.getRolesInPlay(_board);
        // True when no target has a non-evil visible alignment; for example, #3 evil and #6 good
        // gives false. An empty target list would count as all evil.
        all_evil            = !targets.Any(_a => _board_roles[_a].getVisualAlignment() != Alignments.EVIL );

        // Bad info never pays, even on an all-evil pick.
        if ( all_evil && !has_bad_info ) {
            casino_case.gainChips(ability_reward);
        }

        return _board;
    }

    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap) {
        // Good info reports success only for an all-evil pick. Bad info reports success only when
        // the pick was not all evil, so that message always contradicts the result.
        if ( has_bad_info ? !all_evil : all_evil )
            return checkTranslation(infoSolvedEnglish);
        else
            return checkTranslation(loc_wrong_info_key, infoWrongEnglish);
    }

    private string infoSolvedEnglish() {
        return "You solved it!";
    }

    private string infoWrongEnglish() {
        return "Better luck next time!";
    }

    /// <summary>
    /// Nothing is written for this role, so all_evil and targets are not part of the save.
    /// </summary>
    public override string getUniqueSaveData() { return ""; }

    // Framework.
    private const int ability_reward    = 30;
    // Client.
    private string loc_wrong_info_key   { get { return role + " [info_wrong]"; } }
    /// <summary>
    /// Stays false until the ability is used.
    /// </summary>
    private bool                    all_evil;
    private List<int>               targets         = new ();

    // Classes.
    private enum B_InfoType {
        TRUSTWORTHY, PRETENDING, LYING, TAINTED
    }

    public LottoScratcher(int _address, Vector2Int _board_position, System.Random _random,
                        Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) {}
    public LottoScratcher(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) 
        : base(_save, _info, _disguise, _random, _from_save)
    {}
}
