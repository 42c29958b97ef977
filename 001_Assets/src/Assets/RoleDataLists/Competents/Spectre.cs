/*
 * Defines an evil, suspected-looking role that obscures one in-play role at the start of each
 * round unless it is tainted. Normally the target is picked at random among in-play roles whose
 * true role type is not a meddler, which can include the Spectre itself. Calling
 * forceTargetAddress fixes the target instead. The chosen address is saved as a decimal string and
 * drives the truth line, hover focus and a black reveal line, with -1 meaning no target.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using System;
using UnityEngine;

public class Spectre : RoleData
{
    /// <summary>
    /// Set only by forceTargetAddress; when true, the round-start action obscures the given address
    /// instead of choosing at random.
    /// </summary>
    bool forced;
    /// <summary>
    /// Address of the obscured role, or -1 before any target is chosen or forced.
    /// </summary>
    int target_address = -1;

    public Spectre(int _address,
                   Vector2Int _board_position,
                   System.Random _random,
                   Maybe<RoleData> _true_self)
    : base(_address,
           _board_position,
           _random,
           _true_self)
    {
    }

    public Spectre(RoleDataSave _save,
                   Maybe<RoleInfoSave> _info,
                   Maybe<RoleDataSave> _disguise,
                   System.Random _random,
                   Func<RoleDataSave, RoleData> _from_save)
    : base(_save,
           _info,
           _disguise,
           _random,
           _from_save)
    {
        // Reads back the decimal address written by getUniqueSaveData; int.Parse throws if the
        // stored string is not an integer.
        target_address = int.Parse(_save.unique_data);
    }

    public override Roles role => Roles.SPECTRE;

    public override string english_name => "Spectre";

    public override string english_description => "I " + TextHelper.toString(Keywords.OBSCURE) + " one non-" + TextHelper.meddlerRole + " hiding its name, appearance, and information. Numbers are not " + TextHelper.obscured + ". \n" + TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, "I can " + TextHelper.toString(Keywords.OBSCURE) + " myself."));
            ret.Add((DescriptionType.LYING_OR_TAINTED, "When I am " + TextHelper.tainted + " I do not " + TextHelper.toString(Keywords.OBSCURE) + " my " + TextHelper.toString(Keywords.TARGET) + "."));
            return ret;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    => new RoleGenerationConstraints(RoleGenerationMarkers.OBSCURES);

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    => throw new System.NotImplementedException();

    public override string getTruthString()
    => (target_address == -1 ? "" : TextHelper.obscuredOneLocalised(target_address) + "\n") + base.getTruthString();

    public override bool has_truth_hover_focus => target_address > 0;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    => _occupent.is_a && _occupent.maybe_a.value.getAddress() == target_address;

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        if(target_address != -1)
        {
            return getRevealLineToTarget(target_address, RevealLineColour.BLACK, _snap);
        }
        // Without a target, the base reveal lines are returned unchanged.
        return base.getRevealLines(_snap);
    }

    /// <summary>
    /// Takes effect at the next round-start action, which is where the forced address is obscured.
    /// </summary>
    public void forceTargetAddress(int _target)
    {
        target_address = _target;
        forced = true;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        if(tainted)
        {
            return _board;
        }
        if(forced)
        {
            // Looks the forced address up among the in-play roles by address and obscures the role
            // it visually shows.
            CaseHelper.getRolesInPlay(_board)[target_address].getVisualRole().setObscured(true);
            return _board;
        }
        // Filters on the true role type, so a meddler disguised as something else stays excluded,
        // and a non-meddler disguised as a meddler stays eligible.
        List<RoleData> eligable_targets = CaseHelper.getRolesInPlay(_board).Values.Where(_e => CaseHelper.getClassificationFromRoleType(_e.role) != RoleClassifications.MEDDLER).ToList();
        RoleData target = eligable_targets.getRandomElementFromList(random);
        // Obscures the visual role rather than the role itself, the same as the forced branch.
        target.getVisualRole().setObscured(true);
        target_address = target.getAddress();
        return _board;
    }

    public override string getUniqueSaveData()
    => "" + target_address;
}
