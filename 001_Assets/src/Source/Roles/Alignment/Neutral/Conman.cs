/*
 * The Conman is a role that disguises as a good role in play and, when arrested, is revealed as
 * that disguise rather than as CONMAN. isLiar returns false, so it does not lie. It has no info
 * and no unique save data.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;

public class Conman : RoleData
{
    public Conman(int _address, UnityEngine.Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Conman(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.CONMAN;

    /// <summary>
    /// With a disguise, reveals show the disguised role; with none, it falls back to CONMAN.
    /// </summary>
    public override Roles reveal_as => disguise.is_some ? disguise.value.role : role;

    public override string english_name => "Conman";

    public override string english_description => "I " + TextHelper.toString(Keywords.PRETEND) + " to be an " + TextHelper.inPlayRole + ".\nWhen I am " + TextHelper.arrested + ", I am not " + TextHelper.revealed + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> l = new List<(DescriptionType, string)>()
            {
                (DescriptionType.SPECIAL, "Unlike most other " + TextHelper.underlingRoles + ", I do not " + TextHelper.toString(Keywords.LIE) + "!")
            };
            return l;
        }
    }

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.IN_PLAY);
    }

    /// <summary>
    /// Returning false keeps this role truthful despite its disguise.
    /// </summary>
    protected override bool isLiar()
    {
        return false;
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
