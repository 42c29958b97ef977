/*
 * Implements a clock-region role that makes two extra hours pass when it is itself investigated
 * while untainted, alive and unarrested; it disguises as a suspected good role.
 */
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using System.Collections.Generic;

public class Taciturn : ClockRoleData
{
    const int extra_hours = 2;

    public Taciturn(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }
    
    public Taciturn(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.TACITURN;

    public override string english_name => "Taciturn";
    public override string english_description => $"When {TextHelper.investigated} an extra {extra_hours} hours pass. {TextHelper.iLieAndPretendSuspected}.";
    
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        // Investigating any other address, or a tainted, dead or arrested taciturn, leaves the
        // board unchanged and skips the base handler.
        if (_investigated_address != address || tainted || dead || arrested)
        {
            return _board;
        }

        // The board returned by waitTime replaces the incoming one, so base sees the state after
        // the extra hours.
        _board = clock_case.waitTime(extra_hours).board;
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
