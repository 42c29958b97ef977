/*
 * Bad Cop is a role that always disguises as the Good Cop, and generation requires a Good Cop in
 * play. It has no info and no unique save data. isLiar returns false, so it keeps its disguise but
 * does not lie. Per its description, using its pretended Good Cop ability makes roles evil.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BadCop : RoleData
{
    public BadCop(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public BadCop(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public override Roles role => Roles.BAD_COP;

    public override string english_name => "Bad Cop";

    public override string english_description => "I " + TextHelper.toString(Keywords.PRETEND) + " to be the " + TextHelper.toString(Roles.GOOD_COP) + ". When I am " + TextHelper.toString(Keywords.IN_PLAY) + ", the " + TextHelper.toString(Roles.GOOD_COP) + " is " + TextHelper.toString(Keywords.IN_PLAY) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List < (DescriptionType, string)> l = new List<(DescriptionType, string)>()
            {
                (DescriptionType.SPECIAL, "I do not " + TextHelper.toString(Keywords.LIE) + "! Using the "+ TextHelper.toString(Keywords.ABILITY) + " of the " + TextHelper.toString(Roles.GOOD_COP) + " I am " + TextHelper.pretending + " to be will make " + TextHelper.roles + " " + TextHelper.toString(Alignments.EVIL) + "!")
            };
            return l;
        }
    }

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // The disguise is fixed to GOOD_COP rather than chosen through CaseHelper.getGoodDisguise.
        return new DisguiseCharacteristics(Roles.GOOD_COP);
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // The generation constraint demands a GOOD_COP in play whenever this role is generated.
        return new RoleGenerationConstraints(new InPlayRequireRoleGC(Roles.GOOD_COP, DisguiseConstraintType.ALWAYS_IGNORE, true));
    }

    public override string getUniqueSaveData()
    {
        return "";
    }

    /// <summary>
    /// Returning false keeps this role truthful even though it is disguised.
    /// </summary>
    protected override bool isLiar()
    {
        return false;
    }
}
