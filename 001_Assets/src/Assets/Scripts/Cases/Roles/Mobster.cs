/*
 * An evil underling with no info and no unique save data that lies and takes a good disguise as an
 * in-play role.
 */
using System;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;

public class Mobster : RoleData
{
    public Mobster(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self) : base(_address,
        _board_position, _random, _true_self)
    {
    }

    public Mobster(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.MOBSTER;
    public override string english_name => "Mobster";

    public override string english_description =>
        TextHelper.iLieAndPretendInPlay + ".";

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.IN_PLAY);
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    /// <summary>
    /// Together with getStartingClassification, this fixes the starting alignment EVIL and the
    /// classification UNDERLING in place of what the base class would return.
    /// </summary>
    protected override Alignments getStartingAlignment()
    {
        return Alignments.EVIL;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.UNDERLING;
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
