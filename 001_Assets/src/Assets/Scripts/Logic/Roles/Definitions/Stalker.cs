/*
 * A role with a single-target ability. When its own ability is used on a surrounding neighbour, it
 * takes that neighbour's visible role as its disguise and, unless it has bad info, may kill them.
 * The IHaveRoleAbility members describe the targeting: one target, no self target, targets checked
 * by validateTarget, and exhaustion read from the base ability_exhausted. Generation adds the
 * HAS_ABILITY marker and a surrounding-position constraint. There is no role-specific save state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using CaseCreation;

public class Stalker : RoleData, IHaveRoleAbility
{
    /// <summary>
    /// Kill threshold that is compared against random.Next(0, 100) whenever the target is not
    /// tainted.
    /// </summary>
    private static int default_kill_chance = 50;

    public Stalker(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
        _address, _board_position, _random, _true_self)
    {
    }

    public Stalker(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save,
        _info, _disguise,
        _random, _from_save)
    {
    }

    public override Roles role => Roles.STALKER;

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(RoleGenerationMarkers.HAS_ABILITY,
            new PositionRoleGC(GCPosition.SURROUNDING, DisguiseConstraintType.NEVER_IGNORE, 1, true));
    }

    public override string english_name => "Stalker";

    public override string english_description =>
        $"{TextHelper.toStringCap(Keywords.ABILITY)}: Pick a {TextHelper.surroundingNeighbour}. I " +
        $"{TextHelper.toString(Keywords.PRETEND)} to be their {TextHelper.toString(Keywords.APPEARANCE)}. " +
        $"I might {TextHelper.toString(Keywords.KILL)} them. If they are {TextHelper.tainted}, I always " +
        $"{TextHelper.toString(Keywords.KILL)} them.";

    public override List<(DescriptionType type, string text)> english_extra_descriptions =>
        new List<(DescriptionType type, string text)>
        {
            (DescriptionType.SPECIAL,
                $"When I am not {TextHelper.lyingOrTainted}, the information I give when {TextHelper.pretending} will always " +
                $"be correct even if the {TextHelper.toString(Keywords.ROLE)} picked is {TextHelper.lyingOrTainted}."),
            (DescriptionType.SPECIAL,
                $"I have a 50% chance to {TextHelper.toString(Keywords.KILL)} the selected {TextHelper.toString(Keywords.TARGET)}."),
            (DescriptionType.LYING_OR_TAINTED,
                $"{TextHelper.whenIAmLyingOrTainted}, I never {TextHelper.toString(Keywords.KILL)}."),
        };

    public override bool hasInfo => false;

    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;
    public bool allowSelfTarget => false;

    /// <summary>
    /// A target must sit on or around this role's position, and its visible role must allow being
    /// used as a disguise.
    /// </summary>
    public bool validateTarget(RoleData _roll_candidate)
    {
        return CaseHelper.isSurroundingOrOn(_roll_candidate.getBoardPosition(),
                   board_position) &&
               _roll_candidate.getVisualRole().
                   can_be_disguise;
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectSurroundingRolesLocalised(1);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        int _ability_user_address, List<int> _target_addresses)
    {
        // Ability events from other users, or events with no targets, go to the base handler.
        if (_ability_user_address != address || _target_addresses.Count == 0)
        {
            return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
        }

        // Once the Stalker is disguised, further uses change nothing, so it takes a single
        // disguise.
        if (disguise.is_some)
        {
            return _board;
        }

        // Only the first address is used. The disguise copies the target's visible role, so a
        // disguised target passes on its cover role.
        RoleData roleData = CaseHelper.getRolesInPlay(_board)[_target_addresses[0]];
        RoleData visualRole = roleData.getVisualRole();

        overrideWithNewDisguise(visualRole.getVisualRole().role, true, false);
        // 50% chance to harm the target, unless they're tainted where it's always harm
        if (!has_bad_info)
        {
            // Taint is checked on the actual target, but the kill goes to the address of its
            // visible role. With bad info the disguise still applies, but no kill is attempted.
            if (roleData.getIsTainted() || random.Next(0, 100) <= default_kill_chance)
            {
                case_ref.killAddress(visualRole.getAddress(), this.maybe<RoleData>());
            }
        }

        // The changed role is registered at the Stalker's own position so the board reflects its
        // new disguise.
        return CaseHelper.registerRoleChange(_board, board_position, this);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
