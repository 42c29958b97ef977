/*
 * Defines a good meddler role that, when its disguise is set and it is not tainted, picks one
 * underling in play, clears that underling's disguise, flags it force-disguised and remembers its
 * address. That remembered address drives the truth text, the hover focus check and a white reveal
 * line. It also round-trips through the unique save string. The role's own disguise profile
 * targets in-play underlings without revealing, and it cannot serve as a disguise for others.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Wannabe : RoleData
{
    /// <summary>
    /// Address of the revealed underling, where -1 means none was chosen and so gives no truth line
    /// or reveal line. A failed parse on load leaves it at -1, because the field initializer runs
    /// before the constructor body.
    /// </summary>
    private int target_address = -1;

    public Wannabe(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
        if (is_true_self)
            role_info.disguise_tainted = true;
    }

    public Wannabe(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Reads back what getUniqueSaveData wrote, so "7" restores target 7 and "-1" restores
            // the no-target state.
            target_address = int.Parse(_save.unique_data);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Failed to load {role}! ({_save.unique_data}) Error: {_e}");
        }


    }

    public override Roles role => Roles.WANNABE;

    public override string english_name => "Wannabe";

    public override string english_description => $"I {TextHelper.toString(Keywords.PRETEND)} to be a {TextHelper.tainted} {TextHelper.toString(Keywords.IN_PLAY)} {TextHelper.revealed} {TextHelper.toString(RoleClassifications.UNDERLING)}.\nOne {TextHelper.toString(Keywords.IN_PLAY)} {TextHelper.toString(RoleClassifications.UNDERLING)} is {TextHelper.revealed}.";

    public override List<(DescriptionType type, string text)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType type, string description)> list = new List<(DescriptionType type, string description)>();
            list.Add((DescriptionType.SPECIAL, $"I may {TextHelper.toString(Keywords.REVEAL)} a {TextHelper.toString(Keywords.ROLE)} that is not {TextHelper.pretending}."));
            list.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTainted} I do not {TextHelper.toString(Keywords.REVEAL)} another {TextHelper.underlingRole}."));
            return list;
        }
    }

    public override bool hasInfo => false;

    public override bool can_be_disguise => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        const DisguiseTarget target = DisguiseTarget.IN_PLAY;
        const bool reveals = false;
        List<RoleClassifications> classifications = new List<RoleClassifications>()
        {
            RoleClassifications.UNDERLING,
        };
        List<Roles> is_not_roles = new List<Roles>()
        {

        };
        DisguiseCharacteristics ret = new DisguiseCharacteristics(target, classifications, is_not_roles, reveals);
        return ret;
    }

    public override string getTruthString()
    {
        return (target_address != -1 ? checkTranslationWithData(loc_default_truth_key, getTruthEnglish, target_address) + "\n" : "") + base.getTruthString();
    }

    private string getTruthEnglish(string _data)
    {
        return $"I revealed #{_data}.";
    }

    public override bool has_truth_hover_focus => target_address > 0;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == target_address;
    }

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        if(target_address != -1)
            return getRevealLineToTarget(target_address, RevealLineColour.WHITE, _snap);
        return new List<RevealLineSettings>();
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onDisguiseSet(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        if (!tainted)
        {
            // Candidates are in-play roles whose visible classification is underling. One that
            // disguises gets weight 5 and one that does not gets weight 3, so a disguising and a
            // plain underling carry 5 and 3 out of a total of 8.
            Maybe<RoleData> chosen = CaseHelper.getRolesInPlay(_board).Values
                   .Where(_e => _e.getVisualClassification() == RoleClassifications.UNDERLING)
                   .Select(_r => _r.getDisguiseCharacteristics(case_ref).disguises ? (_r, 5) : (_r, 3)).ToList()
                   .weightedChoose(random);
            // With no underling in play, the board and target_address are left unchanged.
            if(!chosen.is_some)
            {
                Debug.LogError("Wannabe could not find a role to reveal??? This should be impossible.");
                return _board;
            }
            // The chosen role loses its disguise and is flagged force-disguised, and its address
            // becomes the target read by the truth, hover and reveal-line overrides.
            chosen.value.setDisguise(new Maybe<RoleData>(), false);
            chosen.value.setForcedDisguised(true);
            target_address = chosen.value.getAddress();

        }
        return _board;

    }

    public override string getUniqueSaveData()
    {
        return $"{target_address}";
    }
}
