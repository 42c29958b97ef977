/*
 * Defines a role that, when it is arrested, obscures every role around its grid cell. It pretends
 * to be a suspected innocent. Whether that has happened is held in obscured_neighbours.
 * onArrestAction sets it, getUniqueSaveData writes it as "t" or "f", and the save constructor
 * reads it back. The flag then drives the extra truth line and the hover focus on the neighbouring
 * cells.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using CaseCreation;

public class Vicious : RoleData
{
    /// <summary>
    /// Starts false. This class only ever sets it to true and never clears it.
    /// </summary>
    private bool obscured_neighbours;
    public Vicious(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public Vicious(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random,
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
        // Only the exact text "t" loads as true. "f" or any other text loads as false.
        obscured_neighbours = _save.unique_data == "t";
    }

    public override Roles role { get { return Roles.VICIOUS; } }
    public override string english_name { get { return "Vicious"; } }

    public override string english_description
    {
        get
        {
            return TextHelper.ipretendSuspectedInnocent +
                   ". When I am " + TextHelper.arrested + ", I " + TextHelper.toString(Keywords.OBSCURE) + " all " +
                   TextHelper.toString(Keywords.S_NEIGHBOURS) + ".";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _out = new List<(DescriptionType, string)>();
            _out.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", I do not " + TextHelper.toString(Keywords.OBSCURE) + " any " + 
                                                                     TextHelper.roles + " when I am " +
                                               TextHelper.arrested + "."));
            return _out;
        }
    }


    public override string credits { get { return "Kit kit"; } }


    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // The disguise is the shared innocent disguise, drawn from suspected roles.
        return CaseHelper.getInnocentDisguise(DisguiseTarget.SUSPECTED);
    }
    

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Generation uses the surrounding position, the same area onArrestAction obscures.
        return new RoleGenerationConstraints(new PositionRoleGC(
            GCPosition.SURROUNDING,
            DisguiseConstraintType.NEVER_IGNORE, 1, true));
    }

    public override bool hasInfo { get { return false; } }

    public override string getTruthString()
    {
        return (obscured_neighbours ? checkTranslation(loc_default_truth_key, getTruthEnglish) + "\n" : "") +
            base.getTruthString();
    }

    private string getTruthEnglish()
    {
        return "I obscured all my neighbours when I was arrested.";
    }

    public override bool has_truth_hover_focus
    {
        get { return obscured_neighbours; }
    }

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // isSurroundingOrOn also accepts this role's own cell, so that cell is excluded
        // explicitly. Only role occupants get focus, not locations, and only after the neighbours
        // were obscured.
        return (obscured_neighbours && _occupent.is_a && 
                CaseHelper.isSurroundingOrOn(_position, board_position) && _position != board_position);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        int _arrested_address)
    {
        // The role reacts only to its own arrest. It does nothing if it has bad info or is dead.
        if (_arrested_address != address || has_bad_info || dead)
        {
            return _board;
        }

        List<RoleData> _neighbours = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size);

        // Every role in the surrounding cells is obscured, whatever its alignment. An empty
        // neighbour list still sets the flag.
        _neighbours.ForEach(_r=>
        {
            _r.setObscured(true);
        });
        obscured_neighbours = true;

        return _board;
    }

    public override string getUniqueSaveData()
    {
        if (!obscured_neighbours)
        {
            return "f";
        }
        return "t";
    }
}
