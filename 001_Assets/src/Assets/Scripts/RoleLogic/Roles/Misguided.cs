/*
 * Defines a role that has no actions of its own and only shapes its disguise.
 * generateDisguiseCharacteristics asks for an underling that is not in play. can_be_disguise keeps
 * other roles from pretending to be this one. Apart from that, the class supplies only description
 * text and credits, and it keeps no extra save data.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class Misguided : RoleData
{
    public Misguided(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) 
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public Misguided(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random,
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role { get { return Roles.MISGUIDED; } }
    public override string english_name { get { return "Misguided"; } }

    public override string english_description
    {
        get
        {
            return "I " + TextHelper.toString(Keywords.PRETEND) + " to be a " + TextHelper.toString(Keywords.NOT_IN_PLAY) + " " + TextHelper.revealed + " " + TextHelper.toString(RoleClassifications.UNDERLING) + ".";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _out = new List<(DescriptionType, string)>();
            // The class itself overrides no action methods, so this text describes behaviour it
            // gets through its disguise setup and the base class.
            _out.Add((DescriptionType.SPECIAL, 
                "I do not " + TextHelper.toString(Keywords.PRETEND) + " to be " + TextHelper.tainted + " which means I do the actions of the " + TextHelper.underlingRole + " I am " + TextHelper.pretending + " to be."));
            return _out;
        }
    }

    public override string credits { get { return "Fernlight"; } }

    public override bool hasInfo { get { return false; } }

    public override bool can_be_disguise
    { get { return false; } }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // The disguise pool is roles not in play with the underling classification and an empty
        // role list. The final false is passed through as given.
        return new DisguiseCharacteristics(DisguiseTarget.NOT_IN_PLAY, new List<RoleClassifications>()
        {
            RoleClassifications.UNDERLING
        }, new List<Roles>(), false);
    }

    /// <summary>
    /// Empty unique data, because no state beyond the base class is kept.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return "";
    }
}
