/*
 * Defines an evil Docks role that hides the player's fuel amount. At each round start, if it is
 * not tainted, dead or arrested, it sets the Docks case's fuel to hidden. Its own arrest or death
 * reveals the fuel again, unless it is tainted or already in the other state. A later round start
 * hides the fuel again only if the role is by then neither dead nor arrested. It keeps no state of
 * its own, so its save string is empty.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Vandal : DocksRoleData {
    public Vandal(
        int _address,
        Vector2Int _board_position,
        System.Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) {}

    public Vandal(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {}

    public override Roles role => Roles.VANDAL;
    public override string english_name => "Vandal";
    public override string english_description =>
        "While I am " + TextHelper.aliveAndNotArrested + ", the amount of "
            + TextHelper.toString(Keywords.FUEL) + " you have is hidden. "
            + TextHelper.iLieAndPretendSuspected + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> __ret = new List<(DescriptionType, string)>();
            __ret.Add((
                DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmTainted + ", I do not hide your "
                    + TextHelper.toString(Keywords.FUEL) + "."
            ));
            return __ret;
        }
    }
    public override string credits => "Tinker";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(
        Case _case_ref
    ) {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
    onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        List<RoleData> _suspects
    ) {
        // Re-applied every round, so the fuel stays hidden for as long as these checks pass.
        if(tainted || dead || arrested) {
            return _board;
        }

        docks_case.setFuelHidden(true);

        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
    onArrestAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        int _arrested_address
    ) {
        // Reacts only to its own arrest; when it is already dead or tainted, this returns without
        // clearing the flag or calling the base handler.
        if(_arrested_address != address || dead || tainted) {
            return _board;
        }

        docks_case.setFuelHidden(false);

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
    onKillAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        int _murdered_address,
        Maybe<RoleData> _killer
    ) {
        // Mirrors onArrestAction for its own death, skipping the reveal if it is arrested or
        // tainted at that point.
        if(_murdered_address != address || arrested || tainted) {
            return _board;
        }

        docks_case.setFuelHidden(false);

        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    public override bool hasInfo => false;

    /// <summary>
    /// Nothing to persist; the behaviour depends only on the base flags checked above.
    /// </summary>
    public override string getUniqueSaveData() {
        return "";
    }
}
