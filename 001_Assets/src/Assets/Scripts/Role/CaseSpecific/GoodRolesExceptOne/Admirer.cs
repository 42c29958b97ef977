/*
 * Defines the Admirer role. It has no info, no hover focus and no unique save data, so both
 * constructors just pass their arguments to RoleData. What this class adds is its disguise, an
 * innocent one aimed at DisguiseTarget.SUSPECTED, and a generation constraint that asks for a
 * LocationTypes.U_CLUE location in play.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Admirer : RoleData
{
    public Admirer( int _address,
                    Vector2Int _board_position,
                    System.Random _random,
                    Maybe<RoleData> _true_self)
                    : base(_address,          _board_position,    _random,    _true_self) { }
    public Admirer( Save.RoleDataSave _save,
                    Maybe<Save.RoleInfoSave> _info,
                    Maybe<Save.RoleDataSave> _disguise,
                    System.Random _random,
                    Func<Save.RoleDataSave, RoleData> _from_save)
                    : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.U_ADMIRER;

    public override string english_name => "Admirer";
    public override string english_description => "When I am " + TextHelper.toString(Keywords.IN_PLAY) + ", I add a " + TextHelper.toString(LocationTypes.U_CLUE) + " " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + 
    " to a " + TextHelper.underlingRole + " . " + TextHelper.iLieAndPretendSuspectedInnocent + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret_val = new List<(DescriptionType, string)>();
            ret_val.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", my behaviour does not change."));
            return ret_val;
        }
    }

    /// <summary>
    /// Every case gets the same disguise: the innocent disguise for DisguiseTarget.SUSPECTED. The
    /// case reference is not read.
    /// </summary>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.SUSPECTED);
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // The location requirement is built with DisguiseConstraintType.NEVER_IGNORE, where other
        // roles use IGNORE_WHEN_LYING for some of their constraints.
        return new RoleGenerationConstraints(new InPlayLocationGC(LocationTypes.U_CLUE, DisguiseConstraintType.NEVER_IGNORE));
    }

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    public override bool has_hover_focus => false;

    /// <summary>
    /// Empty because this class keeps no state beyond the base class, and its save constructor
    /// reads nothing back.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return "";
    }
}
