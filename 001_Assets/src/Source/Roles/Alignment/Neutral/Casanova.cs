/*
 * Casanova is an evil underling that has no round actions of its own. Its placement around the
 * Romantic's lover comes from the CasanovaGC generation constraint built with ROMANTIC. It
 * disguises as a suspected good role, has no info and stores no unique save data.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;

public class Casanova : RoleData
{
    public Casanova(int _address, UnityEngine.Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public Casanova(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.CASANOVA;

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // The constraint is given ROMANTIC as the role it works around.
        return new RoleGenerationConstraints(new CasanovaGC(Roles.ROMANTIC));
    }

    public override string english_name => "Casanova";

    public override string english_description => "I am " + TextHelper.toString(Keywords.SURROUNDING) + " the " + TextHelper.toString(Roles.ROMANTIC) + "'s lover unless the " + TextHelper.toString(Roles.ROMANTIC) + " is " + TextHelper.lyingOrTainted + ".\nI charm the " + TextHelper.toString(Roles.ROMANTIC) + "'s lover and run away with them.\n" + TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> l = new List<(DescriptionType, string)>()
            {
                (DescriptionType.LYING_OR_TAINTED, "When I am " + TextHelper.tainted+" I do not charm the "+TextHelper.toString(Roles.ROMANTIC)+"'s lover.")
            };
            return l;
        }
    }

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    /// <summary>
    /// The starting alignment and classification below make it count as an evil underling.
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
        // There is no state to save.
        return "";
    }
}
