/*
 * Defines a casino cheater role that, at round start, taints innocent-looking roles found in the
 * in-play role lookup under the value of the case's left or right card, and remembers their
 * addresses. That address list is read by the truth text, the end-of-case hover highlight and the
 * save string. The save constructor restores the list, so a reloaded case shows the same targets.
 * A tainted VIP taints nobody, and it disguises itself as a good role not in play.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class VIP : CasinoRoleData {

    /// <summary>
    /// Addresses of the roles this VIP tainted, in the order they were tainted; nothing here
    /// removes repeats, so a role can appear twice when both cards share a value.
    /// </summary>
    private readonly List<int> tainted_targets = new List<int>();

    public VIP(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
        _address, _board_position, _random, _true_self) { }

    public VIP(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        // Replaces the empty list with the one parsed from the unique save data written by
        // getUniqueSaveData.
        tainted_targets = RoleHelper.tryLoadListFromUniqueData(role, _save);
    }

    public override Roles role => Roles.VIP;
    public override string english_name => "VIP";
    public override string english_description => "I " + TextHelper.toString(Keywords.TAINT) + " all " +
                                                  TextHelper.innocentRoles + " that have an " +
                                                  TextHelper.toString(Keywords.ADDRESS) + " equal to one of your starting " + TextHelper.cardsValues + ". " + TextHelper.iLieAndPretendNotInPlay + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var retVal = new List<(DescriptionType, string)>();
            retVal.Add((DescriptionType.SPECIAL, TextHelper.faceCards_cap + " have no " + TextHelper.value + " and point to no " + TextHelper.addresses + "."));
            retVal.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmTainted + ", I do not " + TextHelper.toString(Keywords.TAINT) + " any " + TextHelper.toString(Keywords.ROLE) + "."));
            return retVal;
        }
    }

    public override string credits => "calbeDex";

    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS);
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override bool hasInfo => false;
    public override string generateInfoString(CaseSnapshot _snap) {
        return "";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
        onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
            List<RoleData> _suspects) {
        // A tainted VIP skips both the tainting and the base round-start action, and returns the
        // board untouched.
        if (tainted) return _board;
        var board_roles = CaseHelper.getRolesInPlay(_board);

        // Only values up to 10 are looked up, so face cards taint nobody; for example, a left card
        // of 7 and a right card of 12 checks only the role found under 7.
        if (casino_case.left_card.value <= 10)
            checkTaintRole(board_roles.tryGet(casino_case.left_card.value));
        if (casino_case.right_card.value <= 10)
            checkTaintRole(board_roles.tryGet(casino_case.right_card.value));
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    private void checkTaintRole(Maybe<RoleData> _role) {
        // Returns without doing anything when no role matches or the match does not look innocent,
        // so such roles are neither tainted nor recorded.
        if (!_role.is_some || _role.value.getVisualClassification() != RoleClassifications.INNOCENT) return;
        _role.value.setTainted(true);
        tainted_targets.Add(_role.value.getAddress());
    }

    public override string getTruthString() {
        // Adds a localised list of tainted addresses, followed by a newline, in front of the base
        // text, but only when at least one target was recorded.
        return (tainted_targets.Count > 0 ? TextHelper.taintedManyLocalised(tainted_targets) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => true;
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Highlights only role occupants whose address was recorded; locations never match.
        return _occupent.is_a && tainted_targets.Contains(_occupent.maybe_a.value.getAddress());
    }

    public override string getUniqueSaveData() {
        // Writes the addresses as comma-separated text, which the save constructor reads back.
        return StaticHelper.toStringCommaSeperated(tainted_targets);
    }

}
