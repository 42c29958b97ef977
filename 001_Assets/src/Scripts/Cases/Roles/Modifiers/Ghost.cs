/*
 * Defines a lying role that disguises itself as an innocent role in play and sets itself obscured
 * at every round start before the base round action runs. It keeps no saved state and produces no
 * info text.
 */
using System;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using static TextHelper;
using Random = System.Random;

public class Ghost : RoleData {
    public Ghost(
        int _address,
        Vector2Int _board_position,
        Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) { }

    public Ghost(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.GHOST; } }

    public override String english_name { get { return "Ghost"; } }

    public override String english_description {
        get {
            return $"I {Keywords.OBSCURE.toString()} myself. {TextHelper.iLieAndPretendInPlayInnocent}.";
        }
    }

    public override List<(DescriptionType, String)> english_extra_descriptions {
        get {
            List<(DescriptionType, String)> temp = new List<(DescriptionType, String)>();

            temp.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTaintedMyBehaviourRemains}"));

            return temp;
        }
    }

    /// <summary>
    /// Marks the role as a liar. The effect is applied in RoleData.
    /// </summary>
    protected override Boolean isLiar() { return true; }

    public override RoleGenerationConstraints getGenerationConstraints() {
        // The OBSCURES marker tells case generation that this role obscures.
        return new RoleGenerationConstraints(RoleGenerationMarkers.OBSCURES);
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
        // Picks an innocent disguise from roles in play.
        return CaseHelper.getInnocentDisguise(DisguiseTarget.IN_PLAY);
    }

    public override bool hasInfo { get { return false; } }

    public override String generateInfoString(CaseSnapshot _snap) {
        // hasInfo is false, and this throws if it is called.
        throw new NotImplementedException();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        // Sets obscured on every round start, not just once, and then the base round action runs.
        obscured = true;
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <summary>
    /// There is no state to persist.
    /// </summary>
    public override String getUniqueSaveData() { return ""; }
}
