/*
 * Chatter Box role for the clock variant, which advances the case clock when investigated. With
 * good info it makes two hours pass, or three if any role in its row looks evil. It does this by
 * calling the clock case's waitTime and returning the board that call produces. It keeps no
 * per-instance state, so it saves an empty string.
 */
using System;
using System.Collections.Generic;
using Save;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;

public class ChatterBox : ClockRoleData {
    
    /// <summary>
    /// Shared by every instance and also interpolated into the description, so changing it changes
    /// both the wait and the text.
    /// </summary>
    static int extra_normal = 2;

    public ChatterBox(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public ChatterBox(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
    }

    public override Roles role => Roles.CHATTER_BOX;
    public override string english_name => "Chatter Box";
    public override string english_description => $"When {TextHelper.investigated} an extra {extra_normal} hours pass. " +
        $"If at least 1 {TextHelper.evilRole} is in the same row as me, an additional extra hour passes.";
    public override List<(DescriptionType type, string text)> english_extra_descriptions {
        get {
            return new List<(DescriptionType, string)>() {
                (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} no extra time passes when you {TextHelper.toString(Keywords.INVESTIGATE)} me."),
                (DescriptionType.SPECIAL, $"When checking for {TextHelper.evilRoles} in my row, I do not check myself.")
            };
        }
    }

    public override bool hasInfo => false;

    protected override Alignments getStartingAlignment() => Alignments.GOOD;
    protected override RoleClassifications getStartingClassification() => RoleClassifications.MEDDLER;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address) {
        // Only the address check and has_bad_info gate the effect. A lying or tainted Chatter Box
        // returns the board unchanged.
        if(_investigated_address == address && !has_bad_info) {
            // Rows are matched on visual alignment, so a role counts by how it appears. Example:
            // one apparent evil in the row gives 2 + 1 = 3 hours, and none gives 2.
            int time = extra_normal + ((CaseHelper.getRolesInRow(_board, board_position, case_ref.board_size, _r => _r.getVisualAlignment() == Alignments.EVIL).Count > 0) ? 1 : 0);
            // The board returned by waitTime replaces the incoming one, so changes made while
            // those hours pass reach the caller.
            _board = clock_case.waitTime(time).board;
        }
        return _board;
    }

    public override string getUniqueSaveData() {
        return "";
    }
}
