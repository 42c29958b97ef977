/*
 * A good role that stops the player from investigating the last uninvestigated role while it is
 * alive, unarrested and untainted. Each investigation runs checkForInvestigationBlocking, which
 * filters the board for living, unarrested, uninvestigated roles. When exactly one is left it
 * blocks that role, and when none are left it blocks the role just investigated. The blocked
 * address lives in stopped_investigation, with -1 meaning no block. That value is saved as unique
 * data and reloaded with int.Parse. When this role is killed or arrested, the block is lifted
 * using the same key string.
 */
using GaldeRex.Extensions.Vector;
using GaldeRex.Maybe;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TravelAgent : RoleData {

    // addess of role investigation was relocated to
    private int stopped_investigation = -1;

    public TravelAgent(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {
    }

    public TravelAgent(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Reads back the string written by getUniqueSaveData, so -1 restores an unblocked state;
        // int.Parse throws if the saved text is not an integer.
        stopped_investigation = int.Parse(_save.unique_data);
    }

    // ------------- Description stuff

    public override Roles role { get { return Roles.TRAVEL_AGENT; } }

    public override string english_name { get { return "Travel Agent"; } }

    public override string english_description
    {
        get
        {
           return "While I am " + TextHelper.aliveAndNotArrested + ", you cannot " + TextHelper.toString(Keywords.INVESTIGATE) + " the last " +  TextHelper.toString(Keywords.UNINVESTIGATED) + " " + TextHelper.toString(Keywords.ROLE) + ". " +  TextHelper.iLieAndPretendSuspected + ".";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions { 
        get 
        {
            List<(DescriptionType, string)> pairs = new List<(DescriptionType, string)>();
            // This matches the tainted check at the top of checkForInvestigationBlocking, which
            // returns before any block is placed.
            pairs.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", I do not stop you from " + TextHelper.investigating + " the last " + TextHelper.toString(Keywords.UNINVESTIGATED) + " " + TextHelper.toString(Keywords.ROLE) + "."));
            return pairs;
        }
    }

    // -------------- Case stuff

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // cant appear in a case with investigation stoppers already (would have to change neighbour setting required)
        return new RoleGenerationConstraints(RoleGenerationMarkers.INVESTIGATION_BLOCKER, new AvoidInPlayRoleTypeGC(RoleGenerationMarkers.INVESTIGATION_BLOCKER, DisguiseConstraintType.IGNORE_WHEN_LYING));
    }

    public override bool hasInfo { get { return false; } }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // The disguise is a good role that pretends to be suspected, as the description line
        // promises.
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        throw new System.NotImplementedException();
    }

    // -------------- Action responses

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        // The handler acts only when this role is the one killed and it has already blocked
        // someone; otherwise the board comes back unchanged and the base handler is not called.
        if (stopped_investigation == -1 || _murdered_address != address) return _board;

        Dictionary<int, RoleData> roles = CaseHelper.getRolesInPlay(_board);

        // The key must match the one passed with false when blocking, so true here lifts this
        // role's block.
        roles[stopped_investigation].setCanBeInvestigated(string.Format("#R_{0}", role), true);

        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        if (stopped_investigation == -1 || _arrested_address != address) return _board;

        Dictionary<int, RoleData> roles = CaseHelper.getRolesInPlay(_board);

        roles[stopped_investigation].setCanBeInvestigated(string.Format("#R_{0}", role), true);

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        // The board is returned as given, because blocking works by changing the role objects
        // rather than the dictionary.
        checkForInvestigationBlocking(_board, _investigated_address);

        return _board;
    }

    private void checkForInvestigationBlocking(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _address)
    {
        // A tainted, arrested or dead instance never blocks, and one that has already blocked does
        // not block a second role.
        if (tainted || arrested || dead || stopped_investigation != -1) return; // if we arent blocking, we dont want to block

        // get the remaining roles that havent been investigated
        List<RoleData> not_investigated_roles = CaseHelper.getRolesInPlay(_board).Values.Where(_r => !_r.getIsInvestigated() && !_r.getIsDead() && !_r.getIsArrested()).ToList();
        
        // If every living, unarrested role is already investigated, the block falls on _address,
        // the role being investigated.
        if (not_investigated_roles.Count == 0)
        {
            // -1 means no address was given, so there is nothing to block.
            if (_address == -1) return;

            // we know there are no more valid people to block, so block this one!
            RoleData role_to_block = CaseHelper.getRolesInPlay(_board)[_address];

            role_to_block.setCanBeInvestigated(string.Format("#R_{0}", role), false);
            stopped_investigation = _address;

            // if now untargetable, have to uninvestigate!
            if (!role_to_block.canBeInvestigated(_board))
            {
                role_to_block.uninvestigateOuter();
            }

            return;
        }

        // With two or more candidates left it waits; for example, with 3 left nothing happens, and
        // once an investigation leaves 1, that one is blocked.
        if (not_investigated_roles.Count != 1) return; // if we have more choices, we wait until we dont

        // only one left, so block that one!
        stopped_investigation = not_investigated_roles[0].getAddress();
        not_investigated_roles[0].setCanBeInvestigated(string.Format("#R_{0}", role), false);
    }

	public override string getUniqueSaveData()
	{
		return stopped_investigation.ToString();
	}

    public override string getTruthString()
    {
        // When a block exists, the localised blocked-address line goes before the base truth text.
        return (stopped_investigation == -1 ? "" : TextHelper.blockedOneLocalised(stopped_investigation) + "\n") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => stopped_investigation != -1;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Hover focus ends only on a role occupant (is_a) whose address equals the blocked one;
        // location occupants never match.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == stopped_investigation;
    }
}
