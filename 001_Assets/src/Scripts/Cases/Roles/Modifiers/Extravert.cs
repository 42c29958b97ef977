/*
 * Implements a lying role that disguises itself as a suspected good role. At each round start it
 * marks itself and one random surrounding neighbour as investigated. The generation constraint
 * places it beside at least one other role, which the round-start code relies on to find a
 * neighbour.
 */
using System;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;
using CaseCreation;

public class Extravert : RoleData {
    public Extravert(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

    public Extravert(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public override Roles role { get { return Roles.EXTRAVERT; } }
    public override string english_name { get { return "Extravert"; } }

    public override string english_description {
        get {
            return $"I start {TextHelper.investigated}. One of my {TextHelper.surroundingNeighbours} " +
                $"starts {TextHelper.investigated}. {TextHelper.iLieAndPretendSuspected}.";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> temp = new List<(DescriptionType, string)>();

            temp.Add((DescriptionType.SPECIAL, $"I am always {Keywords.SURROUNDING.toString()} at least 1 other {Keywords.ROLE.toString()}."));

            temp.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTaintedMyBehaviourRemains));

            return temp;
        }
    }

    public override string credits { get { return "Tallowfen"; } }

    /// <summary>
    /// A surrounding-position constraint with count 1, which guarantees a neighbour for the
    /// round-start pick.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(
            new PositionRoleGC(GCPosition.SURROUNDING, DisguiseConstraintType.NEVER_IGNORE, 1, true)
        );
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
        // Picks a good disguise from the suspected roles.
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    /// <summary>
    /// Marks the role as a liar. The effect is applied in RoleData.
    /// </summary>
    protected override bool isLiar() {
        return true;
    }

    public override bool hasInfo { get { return false; } }

    public override string generateInfoString(CaseSnapshot _snap) {
        // hasInfo is false, and this throws if it is called.
        throw new System.NotImplementedException();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        // Marks itself investigated first, even if the neighbour lookup below finds no neighbours.
        setInvestigatedOuter(false);
            
        List<RoleData> neighbours = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size);
        // With no neighbours it logs an error and returns early, which also skips the base
        // round-start action.
        if (neighbours.Count == 0) {
            Debug.LogError($"{role} started with no neighbours? This should not be possible!");
            return _board;
        }

        // Picks one surrounding neighbour at random to mark as investigated.
        neighbours.getRandomElementFromList(random).setInvestigatedOuter(false);

        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <summary>
    /// There is no state to persist.
    /// </summary>
    public override string getUniqueSaveData() { return ""; }
}
