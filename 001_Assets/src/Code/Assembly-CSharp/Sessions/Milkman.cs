/*
 * Milkman role for the clock variant, a good meddler that turns evil once the clock reaches hour
 * 24. The switch happens in the time-passed hook and is one-way. It is marked by triggered, which
 * also swaps the truth text for a fixed line. The role writes no role-specific save data.
 */
using System;
using System.Collections.Generic;
using Save;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;

public class Milkman : ClockRoleData {

    bool triggered = false;
    /// <summary>
    /// Compared with _new_time using &gt;=, so a tick that jumps past 24 still triggers. The
    /// lying-or-tainted text writes 24 directly instead of reading this field.
    /// </summary>
    int hour_trigger = 24;

    public Milkman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {
    }
    public Milkman(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
    }

    public override Roles role => Roles.MILKMAN;
    public override string english_name => "Milkman";
    public override string english_description => $"After the {hour_trigger}th hour I become {TextHelper.toString(Alignments.EVIL)}.";
    public override List<(DescriptionType type, string text)> english_extra_descriptions {
        get {
            return new List<(DescriptionType, string)>() {
                (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I do not change my {TextHelper.toString(Keywords.ALIGNMENT)} after the 24th hour.")
            };
        }
    }

    public override bool hasInfo => false;

    public override string getTruthString() {
        // Until the switch has happened, the base truth text is used.
        if (!triggered) { return base.getTruthString(); }
        return checkTranslation(loc_default_truth_key, getTruthEnglish);
    }

    string getTruthEnglish() {
        return "I became evil when midnight struck!";
    }

    protected override Alignments getStartingAlignment() => Alignments.GOOD;
    protected override RoleClassifications getStartingClassification() => RoleClassifications.MEDDLER;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time) {
        // Needs good info, alive, not arrested and not already evil. Example: ticks at 23 and then
        // 25 flip on 25, and triggered stops later ticks from repeating it.
        if(_new_time >= hour_trigger && !has_bad_info && !triggered && !arrested && !dead && alignment != Alignments.EVIL) {
            triggered = true;
            alignment = Alignments.EVIL;
            // When this instance is not the role's true self, the true self's alignment is set as
            // well, so both report evil.
            if (!is_true_self) {
                true_self.value.setAlignment(Alignments.EVIL);
            }
        }
        // The base time hook is not called, and the board is returned unchanged.
        return _board;
    }

    public override string getUniqueSaveData() {
        return "";
    }
}
