/*
 * A good meddler role tied to a target chosen at round start. The target is picked by a weighted
 * random draw over the roles in play and stored in fanatic_num, which is saved as unique data. If
 * that target is arrested or killed while this role is alive, unarrested and free of bad info, it
 * kills itself through case_ref.killAddress. If this role is killed, reputation drops by one
 * through the clock or docks case's external setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

// the fanatic who dis when target dead
public class Fanatic_dep : RoleData
{
    /// <summary>
    /// -1 until a target is drawn in onRoundStartAction.
    /// </summary>
    private int fanatic_num = -1;


    public Fanatic_dep(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Restores the target address from the string written by getUniqueSaveData.
        fanatic_num = int.Parse(_save.unique_data);
    }


    public Fanatic_dep(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    public override Roles role { get { return Roles.S_FANATIC; } }

    public override string english_name { get { return "Fanatic"; } }

    public override string english_description { get { return "I pick a " + TextHelper.toString(Keywords.TARGET) + ". If my " + TextHelper.toString(Keywords.TARGET) + " " + TextHelper.dies + ", I " + TextHelper.die + ". If my " + TextHelper.toString(Keywords.TARGET) + " is " + TextHelper.arrested + ", I " + TextHelper.die + ". If I " + TextHelper.die + ", you lose one " + TextHelper.toString(Keywords.REPUTATION) + "."; } }

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        throw new NotImplementedException();
    }

    public override string getUniqueSaveData()
    {
        return fanatic_num.ToString();
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }
    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // Innocent and meddler roles get weight 8, underlings 4 and all others 2; for example,
        // with two innocents and one other role the total is 18, so each innocent has an 8/18
        // chance.
        List<(RoleData,int)> choices = CaseHelper.getRolesInPlay(_board).Values.Select(_e => (_e, (CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.INNOCENT || CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.MEDDLER) ? 8 : (CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.UNDERLING ? 4 : 2) )).ToList();

        fanatic_num = choices.weightedChoose(random).value.getAddress();
        return _board;
    }
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        if (_arrested_address == fanatic_num && !has_bad_info && !getIsDead() && !getIsArrested())
        {
            // killAddress returns a result whose board replaces the local one, so the base handler
            // sees this role as dead.
            _board = case_ref.killAddress(address, this.maybe<RoleData>()).board;
        }
        return base.onArrestAction(_board, _payload, _arrested_address);
    }
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        // Reputation drops only when this role itself is the one killed.
        if (_murdered_address == this.getAddress() && !has_bad_info && !getIsArrested())
        {
            // The new reputation is the payload's value minus 1; only clock and docks cases are
            // handled, and any other case type logs an error.
            if (_payload is ClockCaseActionPayload c_payload && case_ref is ClockCase clock) clock.setReputationExternally(c_payload.reputation - 1);
            else if (_payload is DocksCaseActionPayload d_payload && case_ref is DocksCase docks) docks.setReputationExternally(d_payload.reputation - 1);
            else Debug.LogError(string.Format("{0} onKillAction is not set up for given payload! {1}! Cast Type: {2}", role, _payload.GetType(), case_ref.case_type));
        }

        // The dead check stops a second self-kill when this role is already dead.
        if (_murdered_address == fanatic_num && !has_bad_info && !getIsDead() && !getIsArrested())
        {
            _board = case_ref.killAddress(address, this.maybe<RoleData>()).board;
        }
        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }
}
