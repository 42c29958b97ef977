/*
 * Defines a good meddler role that, at round start, picks a random other role in play as its
 * target and can only be investigated after that target has been. The target's address is held in
 * introvert_num. getUniqueSaveData writes it out and the save constructor reads it back. It drives
 * both canBeInvestigated and the extra line in the truth string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class Introvert : RoleData
{
    /// <summary>
    /// Address of the chosen target. -1 means none has been picked yet, and getTruthString then
    /// leaves out the target line.
    /// </summary>
    public int introvert_num = -1;
    public Introvert(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, 
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random,   _from_save)
    {
        // int.Parse throws if the saved text is not a number. The text normally comes from
        // getUniqueSaveData, which writes the integer, -1 included.
        introvert_num = int.Parse(_save.unique_data);
    }

    public Introvert(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) 
        : base(_address, _board_position, _random,  _true_self)
    {
    }

    public override Roles role { get { return Roles.INTROVERT; } }
    public override string english_name { get { return "Introvert"; } }

    public override string english_description
    {
        get
        {
            return
                $"I pick a {TextHelper.toString(Keywords.TARGET)}, I cannot be {TextHelper.investigated} until my {TextHelper.toString(Keywords.TARGET)} has been {TextHelper.investigated}.";
        }
    }

    public override bool hasInfo { get { return false; } }

    public override string getTruthString()
    {
        return (introvert_num == -1 ? "" : checkTranslationWithData(loc_default_truth_key, getTruthEnglish, introvert_num) + "\n") + base.getTruthString();
    }

    private string getTruthEnglish(string _data)
    {
        return $"I couldn't be investigated until #{_data} was.";
    }


    public override string getUniqueSaveData()
    {
        return introvert_num.ToString();
    }
    
    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        List<RoleData> _suspects)
    {
        // Candidates are the keys of getRolesInPlay minus this role's own address, so the role
        // never targets itself. The pick uses the role's own random source.
        introvert_num = CaseHelper.getRolesInPlay(_board).Keys.Where(_e=>_e != address).ToList().getRandomElementFromList(random);
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public override bool canBeInvestigated(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        // Both the base check and the target rule must pass. When has_bad_info is true, the target
        // rule is waived.
        return base.canBeInvestigated(_board) && (CaseHelper.getRolesInPlay(_board)[introvert_num].getIsInvestigated() || has_bad_info);
    }
}
