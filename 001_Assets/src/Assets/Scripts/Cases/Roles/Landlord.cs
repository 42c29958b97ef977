/*
 * At each round start, picks a random surrounding role, blocks investigation of it under a key
 * built from "#R_" and the role, and stores its address. When the Landlord itself is arrested or
 * killed, the same key is used to make that target investigable again. The address is saved as an
 * integer string and parsed back on load, and it also feeds the truth text and the hover focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;

public class Landlord : RoleData
{
    public override Roles role => Roles.LANDLORD;
    public override string english_name => "Landlord";

    public override string english_description =>
        "I pick a " + TextHelper.surroundingNeighbour + ". While I am " +
        TextHelper.aliveAndNotArrested + ", you cannot " + TextHelper.toString(Keywords.INVESTIGATE) + " them.\n" +
        TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();
            
            _ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", I do not stop you from " + TextHelper.investigating + " any of my " + TextHelper.surroundingNeighbours));
            
            return _ret;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Only the INVESTIGATION_BLOCKER marker, with no position constraints.
        return new RoleGenerationConstraints(new[] {RoleGenerationMarkers.INVESTIGATION_BLOCKER});
    }

    public override bool hasInfo => false;
    
    public Landlord(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Landlord(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // int.Parse throws on text that is not an integer; getUniqueSaveData always writes one,
        // "-1" included.
        target_address = int.Parse(_save.unique_data);
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    /// <summary>
    /// -1 means no target has been chosen yet; the truth text, the hover focus and
    /// setTargetInvestigationPossible all check for it.
    /// </summary>
    private int target_address = -1;

    public override string getTruthString()
    {
        return (target_address == -1 ? "" : TextHelper.blockedOneLocalised(target_address) + "\n") +
               base.getTruthString();
    }

    public override bool has_truth_hover_focus => !(target_address == -1);
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position,
        Either<RoleData, LocationData> _occupent) => _occupent.is_a && _occupent.maybe_a.value.getAddress() == target_address;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        //If tainted then we have no effect
        if (tainted) return _board;
        //Get all the surroudning roles from our position
        var _surroundings = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size);
        //If there are no surroundings then we have no effect
        if (_surroundings.Count == 0) return _board;
        //Randomly get one of the surroudning roles
        var _rnd_target = _surroundings.getRandomElementFromList(random);
        // Each round start overwrites the stored address with the new pick.
        target_address = _rnd_target.getAddress();
        // The key "#R_" plus the role must match the one in setTargetInvestigationPossible; that
        // call passes the two flags with the opposite values.
        _rnd_target.setCanBeInvestigated($"#R_{role}", false, true);
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // Reacts only to its own arrest; arrests of other roles return the board without calling
        // the base handler.
        if (_arrested_address != address) return _board;
        setTargetInvestigationPossible(_board);
        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address,
        Maybe<RoleData> _killer)
    {
        // Likewise reacts only to its own death, and then lifts the block through the same helper.
        if (_murdered_address != address) return _board;
        setTargetInvestigationPossible(_board);
        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    void setTargetInvestigationPossible(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        // If no target was ever chosen there is no block to lift.
        if (target_address == -1) return;
        var _in_play = CaseHelper.getRolesInPlay(_board);
        // Looks up the target by address among the roles in play and passes true, false with the
        // matching key.
        _in_play[target_address].setCanBeInvestigated($"#R_{role}", true, false);
    }
    
    public override string getUniqueSaveData()
    {
        // An integer string, "-1" when no target exists, which is what the save constructor
        // parses.
        return $"{target_address}";
    }
}
