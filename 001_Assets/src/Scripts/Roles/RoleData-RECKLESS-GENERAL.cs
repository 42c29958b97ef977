/*
 * Defines a docks role that may push the boat one square in a random cardinal direction whenever
 * another role is investigated or arrested. Both action hooks funnel into checkMoveBoat. That
 * method acts only while the general is investigated, alive, unarrested and without bad info, and
 * then only on half of its coin flips. Actions aimed at the general itself return the board
 * unchanged without calling the base handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

public class RecklessGeneral : DocksRoleData
{
    public RecklessGeneral(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public RecklessGeneral(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.RECKLESS_GENERAL; } }

    public override string english_name { get { return "Reckless General"; } }
    public override string english_description {
        get {
            return @"While I am " + TextHelper.investigated + @", " + TextHelper.toString(Keywords.ALIVE) + @" and " + TextHelper.toString(Keywords.UNARRESTED) + @", everytime you "
                + TextHelper.toString(Keywords.INVESTIGATE) + @" or " + TextHelper.toString(Keywords.ARREST) + @" a " + TextHelper.toString(Keywords.ROLE)
                + @", I might move the " + TextHelper.toString(Keywords.BOAT) + " in a random direction.";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extra = new List<(DescriptionType, string)>();
            extra.Add((DescriptionType.SPECIAL, "I have a 50% chance of moving the " + TextHelper.toString(Keywords.BOAT) + ". " + "This movement consumes your " + TextHelper.toString(Keywords.FUEL) + "."));
            extra.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I never move the " + TextHelper.toString(Keywords.BOAT) + "."));
            return extra;
        }
    }

    public override bool hasInfo { get { return false; } }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address) {
        // This returns before the base handler, so investigating the general itself neither
        // triggers a move nor runs the inherited behaviour.
        if (_investigated_address == address)
            return _board;

        checkMoveBoat();

        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address) {
        // This mirrors the investigation hook: arresting the general itself skips both the boat
        // check and the base handler.
        if (_arrested_address == address)
            return _board;

        checkMoveBoat();

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    void checkMoveBoat() {
        // random.Next(0, 2) yields 0 or 1, and a 1 exits early, so about one qualifying action in
        // two moves the boat. Because of short-circuit evaluation, no random number is drawn when
        // an earlier condition already fails.
        if (has_bad_info || arrested || dead || !investigated || random.Next(0, 2) == 1) // Coin flip
            return;

        // The candidates are the cardinal neighbours of the boat's current square, computed
        // against the board size. One of them is then picked at random using the role's own random
        // source.
        List<Vector2Int> neighbours = CaseHelper.getCardinalNeighboursFromPositionWithinGrid(docks_case.boat.position, case_ref.board_size);
        docks_case.moveBoatExternally(neighbours.getRandomElementFromList(random), 0);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
