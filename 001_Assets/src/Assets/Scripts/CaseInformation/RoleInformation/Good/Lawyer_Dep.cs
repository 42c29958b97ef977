/*
 * A good innocent role with no information, no action handlers and no saved state. Its effect,
 * which limits the reputation cost of arresting a good role to 1, appears only in its description
 * text.
 */
using System;
using GaldeRex.Extensions.String;
using GaldeRex.Maybe;
using UnityEngine;

public class Lawyer_dep : RoleData
{

    public Lawyer_dep(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }
    public Lawyer_dep(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    public override Roles role { get { return Roles.S_LAWYER; } }
    public override string english_name { get { return "Lawyer"; } }
    /// <summary>
    /// This class supplies only the text; it overrides no arrest handler that would apply the
    /// reduced penalty.
    /// </summary>
    public override string english_description { get { return "While I am " + TextHelper.investigated + ", " + TextHelper.toString(Keywords.UNARRESTED) + ", and " + TextHelper.toString(Keywords.ALIVE) + ", " + TextHelper.asKeyword("arresting", Keywords.ARREST) + " a " + TextHelper.goodRole + " now only reduces your " + TextHelper.toString(Keywords.REPUTATION) + " by " + "1".bold() + "."; } }

    public override bool hasInfo => false;
    public override string generateInfoString(CaseSnapshot _snap)
    {
        throw new NotImplementedException();
    }

    public override string getUniqueSaveData()
    {
        // Nothing needs restoring, so an empty string is saved, and neither constructor parses
        // unique data.
        return "";
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }
    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }
}
