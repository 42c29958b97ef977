/*
 * Runs a docks-case role that starts investigated and makes moving the boat onto its tile cost one
 * less fuel. The reduction is a callback added to the boat's fuel cost changes, both at round
 * start and when a saved case is loaded. The callback gives no reduction while the role has bad
 * info, is dead or is arrested. The role has no info and no unique save data.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Maybe;
using Localisation;
using Save;

public class Mechanic : DocksRoleData, ISpecialLoad {

    private const int fuel_cost_reduction = 1;

    public Mechanic(int _address, Vector2Int _board_position, System.Random _random , Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self ) {
    }

    public Mechanic(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, System.Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
    }


    public override Roles role => Roles.MECHANIC;
    public override string english_name => "Mechanic";
    public override string english_description => "Moving the " + TextHelper.toString(Keywords.BOAT) + " onto me costs " + Mechanic.fuel_cost_reduction + " less fuel. Starts " + TextHelper.investigated + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>() {
        (DescriptionType.SPECIAL, TextHelper.iAmSelfConfirm),
        (DescriptionType.SPECIAL, "I start " + TextHelper.investigated + " even when I am " + TextHelper.lying + " or " + TextHelper.tainted + "."),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", the cost of moving the " + TextHelper.toString(Keywords.BOAT) + " onto me is not reduced.")
    };

    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(new RoleGenerationMarkers[1]);
    }

    public override bool hasInfo => false;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        this.setInvestigatedOuter(false);
        // Registers the cost callback through the case's boat constructor action; onCaseLoaded
        // repeats this for a loaded case.
        this.docks_case.doBoatConstructorAction(_b => _b.fuel_cost_changes.Add(this.changeFuelCost));
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseLoaded(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board) {
        this.docks_case.doBoatConstructorAction(_b => _b.fuel_cost_changes.Add(this.changeFuelCost));
        return _board;
    }

    /// <summary>
    /// Returns -1 for a move onto this tile. It returns 0 for any other tile, and also while the
    /// role has bad info, is dead or is arrested.
    /// </summary>
    private int changeFuelCost(DocksBoat _boat, Vector2Int _position) {
        if(_position != this.board_position || this.has_bad_info || this.dead || this.arrested) {
            return 0;
        }
        return -Mechanic.fuel_cost_reduction;
    }

    public override string getUniqueSaveData() {
        return "";
    }
}
