/*
 * Defines two roles that disguise as a suspected innocent or meddler and react to arrests. The
 * assassin kills whatever address is being arrested, unless it is tainted, or is dead or arrested
 * without the haunted quirk. It records each victim for its truth text, hover focus and save data.
 * At round start the bomber places a bomb and a bomb threat on shuffled empty cells, then moves,
 * or swaps with another role, if it sits beside the bomb. When the bomber is arrested while
 * non-arrested, living evil roles remain, it kills every role adjacent to the bomb and calls the
 * bomb's explode.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Assassin : RoleData
{
    /// <summary>
    /// Addresses killed by this role, in kill order. They are saved as a comma-separated string and
    /// reloaded by the save constructor, and an address arrested twice is added twice.
    /// </summary>
    private List<int> killed = new List<int>();

    public Assassin(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            killed = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Problem loading role {role}! ({_save.unique_data}) Error: {_e}");
            // A malformed save string falls back to an empty list, so the truth and hover members
            // still get a valid list.
            killed = new List<int>();
        }
    }

    public Assassin(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public override Roles role => Roles.ASSASSIN;

    public override string english_name => "Assassin";
    protected override bool getEnglishNamePrefixOption()
    {
        return false;
    }

    public override string english_description => $"I {TextHelper.toString(Keywords.KILL)} every {TextHelper.toString(Keywords.ROLE)} you try to {TextHelper.toString(Keywords.ARREST)}. {TextHelper.iLieAndPretendNotInPlay}.";

    public override bool hasInfo => false;
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // Suspected innocent or meddler disguise with reveals set and no excluded roles; the
        // bomber uses the same profile.
        const DisguiseTarget with = DisguiseTarget.SUSPECTED;
        const bool reveals = true;
        List<RoleClassifications> classifications = new List<RoleClassifications>()
        {
            RoleClassifications.INNOCENT,
            RoleClassifications.MEDDLER
        };
        List<Roles> is_not_roles = new List<Roles>()
        {

        };
        DisguiseCharacteristics ret = new DisguiseCharacteristics(with, classifications, is_not_roles, reveals);
        return ret;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // A tainted assassin never acts, but a dead or arrested one still acts under the haunted
        // quirk. For example, dead with HAUNTED kills the arrested address, while dead without it
        // returns the board unchanged.
        if (tainted || ((dead || arrested) && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED)))
            return _board;
        // The arrested address is killed even when it is not this role, and the result of
        // killAddress is not used here.
        case_ref.killAddress(_arrested_address, this);
        killed.Add(_arrested_address);
        return _board;
    }

    public override string getUniqueSaveData()
    {
        return StaticHelper.toStringCommaSeperated(killed);
    }

    public override string getTruthString()
    {
        // The localised victim list is prepended only when at least one kill was recorded.
        return (killed.Count > 0 ? TextHelper.killedManyLocalised(killed) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => killed.Count > 0;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && killed.Contains(_occupent.maybe_a.value.getAddress());
    }
}
public class Bomber : RoleData
{
    public Bomber(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public Bomber(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }


    public override Roles role => Roles.BOMBER;

    public override string english_name => "Bomber";

    public override string english_description => $"Adds 2 {TextHelper.toString(LocationTypes.BOMB_THREAT)} to the {TextHelper.toString(Keywords.BOARD)}. One of these is a {TextHelper.toString(LocationTypes.BOMB)}. When I am {TextHelper.arrested}, unless I am the last {TextHelper.toString(Alignments.EVIL)}, the {TextHelper.toString(LocationTypes.BOMB)} detonates {TextHelper.killing} any {TextHelper.toString(Keywords.CARDINALLY_ADJACENT)} {TextHelper.roles}. I am never next to the {TextHelper.toString(LocationTypes.BOMB)}.\n{TextHelper.iLieAndPretendNotInPlay}.";
    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        const DisguiseTarget with = DisguiseTarget.SUSPECTED;
        const bool reveals = true;
        List<RoleClassifications> classifications = new List<RoleClassifications>()
        {
            RoleClassifications.INNOCENT,
            RoleClassifications.MEDDLER
        };
        List<Roles> is_not_roles = new List<Roles>()
        {

        };
        DisguiseCharacteristics ret = new DisguiseCharacteristics(with, classifications, is_not_roles, reveals);
        return ret;
    }
    protected override Alignments getStartingAlignment()
    {
        return Alignments.EVIL;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.TRAITOR;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // After shuffling, dequeuing yields the bomb cell, then the threat cell, then the
        // candidate cells for moving the bomber.
        Queue<Vector2Int> empty_spaces = CaseHelper.getEmptySpaces(_board).toQueue();
        Vector2Int selected_space;
        // With no empty cell nothing is placed and the bomber stays put.
        if (empty_spaces.Count == 0)
        {
            Debug.LogError("No space for the bomb on the board!");
            return _board;
        }
        empty_spaces = empty_spaces.shuffle(random);

        selected_space = empty_spaces.Dequeue();
        _board[selected_space] = CaseHelper.createLocation(LocationTypes.BOMB, selected_space, random).toEitherB<RoleData, LocationData>().maybe();


        // With a single empty cell only the bomb is placed.
        if (empty_spaces.Count != 0)
        {
            Vector2Int threat_space = empty_spaces.Dequeue();
            _board[threat_space] = CaseHelper.createLocation(LocationTypes.BOMB_THREAT, threat_space, random).toEitherB<RoleData, LocationData>().maybe();
        }
        else
        {
            Debug.LogError("There is no space on the board for the bomb threat!");
        }
        // The bomber is relocated only when cardinalDistance puts it within 1 of the bomb, keeping
        // the description's promise that it is never next to the bomb.
        if (CaseHelper.cardinalDistance(selected_space, board_position) <= 1)
        {
            // The first choice is to move into a remaining empty cell more than 1 from the bomb.
            // The old cell is cleared and the board is returned through recalculateAddresses.
            while (empty_spaces.Count > 0)
            {
                Vector2Int space = empty_spaces.Dequeue();
                if (CaseHelper.cardinalDistance(space, selected_space) > 1)
                {
                    Vector2Int prev_space = board_position;
                    _board[prev_space] = new Maybe<Either<RoleData, LocationData>>();
                    board_position = space;
                    _board = CaseHelper.registerRoleChange(_board, space, this);
                    return CaseHelper.recalculateAddresses(_board);

                }
            }
            // The second choice is to swap cells with a role in play that stands more than 1 from
            // the bomb. Both roles are registered at their new cells before addresses are
            // recalculated.
            List<RoleData> roles_in_play = CaseHelper.getRolesInPlay(_board).Values.toListSafe();
            roles_in_play.shuffle(random);
            foreach (RoleData role in roles_in_play)
            {
                Vector2Int space = role.getBoardPosition();
                if (CaseHelper.cardinalDistance(space, selected_space) > 1)
                {
                    Vector2Int prev_space = board_position;
                    role.setBoardPosition(prev_space);
                    _board = CaseHelper.registerRoleChange(_board, prev_space, role);
                    board_position = space;
                    _board = CaseHelper.registerRoleChange(_board, space, this);
                    return CaseHelper.recalculateAddresses(_board);
                }
            }
            // If neither move works, the bomber stays beside the bomb and the base round-start
            // action runs.
            Debug.LogError("Bomber beside bomb but can't move???");
            return base.onRoundStartAction(_board, _payload, _suspects);

        }
        return _board;
    }
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // Only the bomber's own arrest can detonate the bomb.
        if (_arrested_address != address)
            return _board;
        // The bomber does nothing if it is tainted, or if the board has no evil role that is
        // neither arrested nor dead.
        if (tainted || CaseHelper.getAllNotArrestedOrDeadEvil(_board).Count <= 0)
            return _board;
        Dictionary<LocationTypes, LocationData> locations = CaseHelper.getLocationsInPlay(_board);
        if (!locations.ContainsKey(LocationTypes.BOMB))
            return _board;
        // Each role adjacent to the bomb cell, bounded by the case's board size, is killed. The
        // board is threaded through each killAddress result, so each kill sees the board left by
        // the one before.
        List<RoleData> adj_roles = CaseHelper.getAdjacentRolesFromGridPos(_board, locations[LocationTypes.BOMB].getBoardPosition(), case_ref.board_size);
        foreach (RoleData r in adj_roles)
        {
            _board = case_ref.killAddress(r.getAddress(), this).board;
        }
        (locations[LocationTypes.BOMB] as Bomb).explode();
        Debug.Log("BOOOOOMMMMM....?");
        return _board;

    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
