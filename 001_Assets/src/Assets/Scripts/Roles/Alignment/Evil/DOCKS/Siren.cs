/*
 * Defines an evil Docks role that taints each surrounding role not already lying or tainted at
 * every round start, unless it is arrested, dead or tainted, and records those addresses. Its
 * single-target ability picks a surrounding role, forces it truthful, and taints every other
 * truthful role in play. It then resets info for all of them so their announcements are rebuilt.
 * The chosen address is kept in ab_target for the info text. Both ab_target and the tainted
 * address list are written to the unique save string and read back from it, split on '#'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Siren : DocksRoleData, IHaveRoleAbility
{
    /// <summary>
    /// -1 means no ability target has been picked; generateDocksInfoString logs an error and
    /// returns empty text while it holds this value.
    /// </summary>
    private int ab_target = -1;
    /// <summary>
    /// Addresses tainted by onRoundStartAction, kept across rounds and stored after the '#' in the
    /// save string.
    /// </summary>
    private List<int> tainted_addresses = new List<int>();
    public Siren(
        int _address,
        Vector2Int _board_position,
        System.Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) {}

    public Siren(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        // Expects ab_target, a '#', then the list in the form written by getUniqueSaveData. A
        // string without '#' makes __split[1] throw, and any parse failure falls back to no target
        // and an empty list.
        try {
            var __split = _save.unique_data.Split('#');
            ab_target = int.Parse(__split[0]);
            tainted_addresses = StaticHelper.fromStringCommaSeperate(__split[1]);
        }
        catch(Exception __e) {
            Debug.LogError("Loading Failed! " + role + "! (" + _save.unique_data + ") Error: " + __e);
            ab_target = -1;
            tainted_addresses = new List<int>();
        }
    }
    public override Roles role => Roles.SIREN;
    public override string english_name => "Siren";
    public override string english_description =>
        "I " + TextHelper.toString(Keywords.TAINT) + " all "
            + TextHelper.toString(Keywords.TRUTHFUL) + " "
            + TextHelper.surroundingNeighbours + ".\n"
            + TextHelper.toStringCap(Keywords.ABILITY) + ": Pick a "
            + TextHelper.surroundingNeighbour + ". I make them "
            + TextHelper.toString(Keywords.TRUTHFUL) + " but "
            + TextHelper.toString(Keywords.TAINT) + " all other "
            + TextHelper.toString(Keywords.TRUTHFUL) + " " + TextHelper.roles + " "
            + TextHelper.toString(Keywords.IN_PLAY) + ". All "
            + TextHelper.announcement + " are restated. If I am "
            + TextHelper.arrested + ", my "
            + TextHelper.toString(Keywords.ABILITY) + " will not work.";
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> __ret
                = new List<(DescriptionType, string)>();
            __ret.Add((
                DescriptionType.SPECIAL,
                "The " + TextHelper.toString(Keywords.ROLE)
                    + " picked with my " + TextHelper.toString(Keywords.ABILITY)
                    + " will immidiatly become "
                    + TextHelper.toString(Keywords.TRUTHFUL) + " but can be "
                    + TextHelper.tainted + " by other " + TextHelper.roles + " later on."
            ));
            __ret.Add((
                DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmTainted + ", I do not " + TextHelper.toString(Keywords.TAINT)
                    + " any " + TextHelper.toString(Keywords.ROLE) + " and my "
                    + TextHelper.toString(Keywords.ABILITY) + " will not work."
            ));
            return __ret;
        }
    }
    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(new RoleGenerationMarkers[1] {
            RoleGenerationMarkers.TAINTS
        });
    }

    bool IHaveAbility.abilityExhausted => ability_exhausted;
    int IHaveAbility.numberTargets => 1;
    bool IHaveRoleAbility.allowSelfTarget => false;
    /// <summary>
    /// Accepts candidates on or around this role's board position; allowSelfTarget being false
    /// keeps the Siren itself out.
    /// </summary>
    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate)
        => CaseHelper.isSurroundingOrOn(_roll_candidate.getBoardPosition(), board_position);
    string IHaveAbility.getAbilityPrompt() =>
        checkTranslation(loc_default_ability_prompt_key, getAbilityPromptEnglish);
    private string getAbilityPromptEnglish() {
        return "Select 1 surrounding role.";
    }

    /// <summary>
    /// Info only exists once the ability has been used.
    /// </summary>
    public override bool hasInfo => ability_exhausted;
    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) {
        if(ab_target == -1) {
            Debug.LogError(
                "Trying to generate info before target has been picked! " + role + "!"
            );
            return "";
        }

        // The target address is passed as data and substituted into englishInfo's text.
        return checkTranslationWithData(englishInfo, ab_target);
    }
    private string englishInfo(string _data)
        => "I released #" + _data + " from my spell in exchange for everyone else!";

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
    onAbilityUsedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        int _ability_user_address,
        List<int> _target_addresses
    ) {
        if(_ability_user_address != address) {
            return _board;
        }
        // The target is stored before the tainted/arrested check, so the info line still names the
        // pick even when the effect is skipped.
        ab_target = _target_addresses[0];
        if(tainted || arrested) {
            return _board;
        }

        // ab_target must be a key of this dictionary, or the indexer throws.
        Dictionary<int, RoleData> __roles = CaseHelper.getRolesInPlay(_board);
        __roles[ab_target].forceTruth();
        __roles[ab_target].resetInfo();
        // Handles every role in play except the Siren and its pick. Roles already lying or tainted
        // keep their state, but all of them get resetInfo so their announcements are regenerated.
        foreach(var __role in __roles) {
            if(__role.Key == address || __role.Key == ab_target) {
                continue;
            }
            if(!__role.Value.getIsLyingOrTainted()) {
                __role.Value.setTainted(true);
            }
            __role.Value.resetInfo();
        }
        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
    onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        List<RoleData> _suspects
    ) {
        if(arrested || dead || tainted) {
            return _board;
        }

        // This local list holds only this Siren's neighbours; the original _suspects is still what
        // the base call receives.
        List<RoleData> __suspects = CaseHelper.getSurroundingRolesFromGridPos(
            _board, board_position, case_ref.board_size
        );
        foreach(var __suspect in __suspects) {
            // Roles already lying or tainted are skipped, so their addresses are not recorded in
            // tainted_addresses.
            if(__suspect.getIsLyingOrTainted()) {
                continue;   
            }

            __suspect.setTainted(true);
            tainted_addresses.Add(__suspect.getAddress());
        }

        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <summary>
    /// For example, target 4 is written as "4#" followed by the address list, which the loading
    /// constructor splits back apart on '#'.
    /// </summary>
    public override string getUniqueSaveData()
        => ab_target.ToString() + "#" + StaticHelper.toStringCommaSeperated(tainted_addresses);
    protected override bool isLiar() => false;
}
