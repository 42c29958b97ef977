/*
 * Runs a docks-case role that announces how much fuel the boat would need to reach this role's
 * tile, using the boat's own cost calculation, or 0 when the boat is already there. While the role
 * is alive, each boat move clears its info so it follows the boat. With bad info an offset of 1 to
 * 3 is drawn once, added to every announcement and saved so it survives reloading.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Maybe;
using Localisation;
using Save;

public class Navigator : DocksRoleData {

    /// <summary>
    /// 0 means no offset chosen yet, since a chosen offset is always 1 to 3.
    /// </summary>
    private int wrong_offset;

    public Navigator(int _address, Vector2Int _board_position, System.Random _random , Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self ) {
    }

    public Navigator(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, System.Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        try {
            // Reads the integer written by getUniqueSaveData; on failure it resets to 0, so a new
            // offset is drawn at the next lie.
            this.wrong_offset = int.Parse(_save.unique_data);
        }
        catch(System.Exception _e) {
            Debug.LogError(string.Format("Loading Failed! {0}! ({1}) Error: {2}", this.role, _save.unique_data, _e));
            this.wrong_offset = 0;
        }
    }


    public override Roles role => Roles.NAVIGATOR;
    public override string english_name => "Navigator";
    public override string english_description => "I " + TextHelper.toString(Keywords.ANNOUNCE) + " how much " + TextHelper.toString(Keywords.FUEL) + " the " + TextHelper.toString(Keywords.BOAT) + " would need to reach me.";
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>() {
        (DescriptionType.SPECIAL, TextHelper.iAmSelfConfirm),
        (DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I will " + TextHelper.toString(Keywords.ANNOUNCE) + " a random wrong amount of fuel. The difference to the real value will stay the same the entire case.")
    };
    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(new RoleGenerationMarkers[1]);
    }

    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) {
        // When the boat is already on this tile, the role reports 0 and skips the cost
        // calculation.
        var dist = _snap.docks_payload.boat.position == this.board_position ? 0 : _snap.docks_payload.boat.fuelCostToPosition(this.board_position);
        if(this.has_bad_info) {
            if(this.wrong_offset == 0) {
                this.wrong_offset = this.random.Next(1, 4);
            }
            // Example: a real cost of 4 with offset 2 announces 6; the offset then stays fixed for
            // later moves.
            return this.checkTranslationWithData(this.englishInfo, dist + this.wrong_offset);
        }
        else {
            return this.checkTranslationWithData(this.englishInfo, dist);
        }
    }

    private string englishInfo(string _data) {
        return "The boat needs " + _data + " fuel to reach me.";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
        // A dead navigator keeps its last info; otherwise the reset makes the next request use the
        // new boat position.
        if(this.dead) {
            return _board;
        }
        this.resetInfo();
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData() {
        return this.wrong_offset.ToString();
    }
}
