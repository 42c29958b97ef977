/*
 * Defines a role that, once it has been investigated, obscures the next other role the player
 * investigates, only once. It pretends to be a suspected innocent. The obscured role's address is
 * held in target_address. onInvestigationAction sets it, getUniqueSaveData writes it, and the save
 * constructor reads it back. The same field feeds the truth string, the hover focus and the black
 * reveal line.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class Jinx : RoleData
{
    /// <summary>
    /// -1 means no role has been obscured yet. After it holds an address, the guard in
    /// onInvestigationAction blocks any further obscuring.
    /// </summary>
    private int target_address = -1;

    public Jinx(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) 
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public Jinx(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random,
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
        // Unique data that does not parse is logged, and the role loads as if nothing had been
        // obscured, so the rest of the load still goes ahead.
        try
        {
            target_address = int.Parse(_save.unique_data);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Loading failed! {role}! Error: {_e}");
            target_address = -1;
        }
    }

    public override Roles role { get { return Roles.JINX; } }
    public override string english_name { get { return "Jinx"; } }

    public override string english_description
    {
        get
        {
            return TextHelper.whenInvestigated + ", I " + TextHelper.toString(Keywords.OBSCURE) + " the next " + TextHelper.toString(Keywords.ROLE) + " you " +
                   TextHelper.toString(Keywords.INVESTIGATE) + ".\n" +
                TextHelper.ipretendInPlayInnocent + ".";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _out = new List<(DescriptionType, string)>();
            _out.Add((DescriptionType.SPECIAL, "I will not " + TextHelper.toString(Keywords.OBSCURE) + " any " + TextHelper.roles + " if I am " + 
                                               TextHelper.toString(Keywords.DEAD) + " or " +
                                               TextHelper.arrested + "."));
            return _out;
        }
    }

    public override string credits {  get { return "Moonbeam"; }}


    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(RoleGenerationMarkers.OBSCURES);
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // The disguise is drawn from suspected roles of the innocent classification, as the
        // description's pretend line says.
        return new DisguiseCharacteristics(DisguiseTarget.SUSPECTED, new List<RoleClassifications>(){RoleClassifications.INNOCENT}, new List<Roles>(), true);
    }

    public override bool hasInfo { get { return false; } }


    public override string getTruthString()
    {
        return (target_address != -1 ? TextHelper.obscuredOneLocalised(target_address) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus
    {
        get { return target_address > 0; }
    }

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return (_occupent.is_a && _occupent.maybe_a.value.getAddress() == target_address);
    }

    

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        // With no target there is nothing to point at, so an empty list is returned.
        if (target_address != -1)
        {
            return getRevealLineToTarget(target_address, RevealLineColour.BLACK, _snap);
        }
        return new List<RevealLineSettings>();
    }


    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        int _investigated_address)
    {
        // The role acts only after it has itself been investigated. It ignores the investigation
        // of its own address and stops after its first target. Being dead, arrested or having bad
        // info also leaves the board unchanged. Example: the Jinx is investigated, then address 7
        // is: target_address becomes 7 and role 7 is obscured. Investigating 9 afterwards does
        // nothing.
        if (!investigated || _investigated_address == address || target_address != -1 || dead || arrested || has_bad_info)
        {
            return _board;
        }

        target_address = _investigated_address;
        // The target is found by address in the roles-in-play lookup. The board dictionary is
        // returned as it came in.
        CaseHelper.getRolesInPlay(_board)[target_address].setObscured(true);
        return _board;
    }

    public override string getUniqueSaveData()
    {
        return (target_address).ToString();
    }
}
