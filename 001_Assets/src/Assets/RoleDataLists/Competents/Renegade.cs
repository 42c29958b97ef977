/*
 * Defines a role that pretends to be suspected, with its lying state recomputed at the start of
 * every round from its adjacent roles. isLiar returns false. onRoundStartAction sets lying to true
 * when at least one adjacent role appears evil, and clears it otherwise. No role-specific data is
 * saved.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Save;
using System;
using UnityEngine;

public class Renegade : RoleData
{
    public Renegade(int _address,
                    Vector2Int _board_position,
                    System.Random _random,
                    Maybe<RoleData> _true_self)
    : base(_address,
           _board_position,
           _random,
           _true_self)
    {
    }

    public Renegade(RoleDataSave _save,
                    Maybe<RoleInfoSave> _info,
                    Maybe<RoleDataSave> _disguise,
                    System.Random _random,
                    Func<RoleDataSave, RoleData> _from_save)
    : base(_save,
           _info,
           _disguise,
           _random,
           _from_save)
    {
    }

    public override Roles role => Roles.RENEGADE;
    public override string english_name => "Renegade";
    protected override bool getEnglishNamePrefixOption() => false;

    public override string english_description => TextHelper.ipretendSuspected + ". If any of my " + TextHelper.toString(Keywords.CA_NEIGHBOURS) + " are " + TextHelper.toString(Alignments.EVIL) + ", I " + TextHelper.toString(Keywords.LIE) + ".";

    public override string credits => "Community Designer Two";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    => throw new System.NotImplementedException();

    protected override bool isLiar()
    => false;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // Uses adjacent rather than surrounding roles, and visual alignment. An evil role
        // disguised as good therefore does not make the Renegade lie, while a good role that
        // appears evil does.
        if(CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size).Any(_r => _r.getVisualAlignment() == Alignments.EVIL))
        {
            // Both branches assign lying, so the value from an earlier round never carries over.
            lying = true;
        }
        else
        {
            lying = false;
        }
        return _board;
    }

    public override string getUniqueSaveData()
    => "";
}
