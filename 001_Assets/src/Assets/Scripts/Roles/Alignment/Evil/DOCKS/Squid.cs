/*
 * Defines an evil Docks role that hides one surrounding role at each round start unless it is
 * tainted or dead. It picks at random from its neighbours or, after setForcedTarget, always uses
 * the given address. The chosen address in target feeds the truth text and the end-of-game hover
 * highlight, and it is the only value written to the save string. Its disguise is requested as a
 * good disguise of the suspected kind.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using CaseCreation;

public class Squid : DocksRoleData
{
    /// <summary>
    /// Set only by setForcedTarget; when true, round start skips the random pick and does not run
    /// the base round-start handler.
    /// </summary>
    private bool forced_target = false;
    /// <summary>
    /// Address of the hidden role; -1 until a pick is made or loaded.
    /// </summary>
    private int target = -1;
    public Squid(
        int _address,
        Vector2Int _board_position,
        System.Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) {}

    public Squid(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        try {
            // A save string that is not an integer leaves target at -1 after logging.
            target = int.Parse(_save.unique_data);
        }
        catch(Exception __e) {
            Debug.LogError("Loading Failed! " + role + "! (" + _save.unique_data + ") Error: " + __e);
            target = -1;
        }
    }

    public override Roles role => Roles.SQUID;
    public override string english_name => "Squid";
    public override string english_description =>
        "I " + TextHelper.toString(Keywords.HIDE) + " a "
            + TextHelper.surroundingNeighbour + ". " + TextHelper.iLieAndPretendSuspected + ".";

    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(
            RoleGenerationMarkers.HIDES,
            new PositionRoleGC(
                GCPosition.SURROUNDING, DisguiseConstraintType.ALWAYS_IGNORE, 1, true
            )
        );
    }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(
        Case _case_ref
    ) {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
    onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        List<RoleData> _suspects
    ) {
        if(tainted || dead) {
            return _board;
        }

        // The forced address must be a key of the roles in play, or the indexer throws.
        if(forced_target) {
            CaseHelper.getRolesInPlay(_board)[target].setHidden(true);
            return _board;
        }

        List<RoleData> surrounding = CaseHelper.getSurroundingRolesFromGridPos(
            _board, board_position, case_ref.board_size
        );
        // With no neighbours the method logs, returns early and leaves target unchanged.
        if(surrounding.Count == 0) {
            Debug.LogError(role + " found no surrounding neighbours to hide!");
            return _board;
        }

        // Draws from the neighbour list with the role's own random source and stores the address
        // so the truth text and hover can find it later.
        RoleData __target = surrounding.getRandomElementFromList(random);
        target = __target.getAddress();
        __target.setHidden(true);

        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public void setForcedTarget(int _address) {
        forced_target = true;
        target = _address;
    }

    public override string getTruthString() {
        // Prefixes the hid line only once a target exists; with -1 the base truth string is
        // returned alone.
        return (target == -1 ? "" : TextHelper.hidOneLocalised(target) + "\n") + base.getTruthString(); 
    }

    /// <summary>
    /// True only for positive targets, so the unset -1 turns the hover check off.
    /// </summary>
    public override bool has_truth_hover_focus => target > 0;
    public override bool checkEndHoverTruthFocus(
        CaseSnapshot _snap,
        Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    ) {
        // Matches the cell holding a role whose address equals target; locations never match.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == target;
    }

    public override string getUniqueSaveData() => target.ToString();
}
