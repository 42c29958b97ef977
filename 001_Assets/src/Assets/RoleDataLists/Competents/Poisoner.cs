/*
 * Defines an evil role that appears suspected and, at the start of each round, taints one randomly
 * chosen neighbour that currently looks innocent. It does nothing when it is itself tainted. The
 * chosen neighbour's address is written to the save as a plain decimal string and read back on
 * load. That address drives a truth line, a hover focus and a purple reveal line pointing at the
 * neighbour. The value -1 means no target has been chosen.
 */
using System.Collections.Generic;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using System;
using System.Linq;
using UnityEngine;

public class Poisoner : RoleData
{
    /// <summary>
    /// Address of the tainted neighbour, or -1 when none has been chosen; the truth, hover and
    /// reveal members each compare against -1 before using it.
    /// </summary>
    int target_address = -1;

    public Poisoner(int _address,
                    Vector2Int _board_position,
                    System.Random _random,
                    Maybe<RoleData> _true_self)
    : base(_address,
           _board_position,
           _random,
           _true_self)
    {
    }

    public Poisoner(RoleDataSave _save,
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
        // Restores the target from the string written by getUniqueSaveData, falling back to -1 (no
        // target) when nothing usable is stored.
        target_address = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
    }

    public override Roles role => Roles.POISONER;

    public override string english_name => "Poisoner";

    public override string english_description => "I " + TextHelper.toString(Keywords.TAINT) + " a random " + TextHelper.toString(RoleClassifications.INNOCENT) + " " + TextHelper.surroundingNeighbour + ".\n" + TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.LYING_OR_TAINTED, "When I am " + TextHelper.tainted + " I do not " + TextHelper.toString(Keywords.TAINT) + " my " + TextHelper.toString(Keywords.TARGET) + "."));
            return ret;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    => new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS);

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    => throw new System.NotImplementedException();

    /// <summary>
    /// Prepends the tainted-target line only when a target exists, so a Poisoner without a target
    /// shows just the base truth.
    /// </summary>
    public override string getTruthString()
    => (target_address == -1 ? "" : TextHelper.taintedOneLocalised(target_address) + "\n") + base.getTruthString();

    public override bool has_truth_hover_focus => target_address != -1;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    => _occupent.is_a && _occupent.maybe_a.value.getAddress() == target_address;

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        if(target_address != -1)
        {
            return getRevealLineToTarget(target_address, RevealLineColour.PURPLE, _snap);
        }
        return new List<RevealLineSettings>();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A tainted Poisoner picks no target and leaves the board untouched, matching the extra
        // description.
        if(tainted)
        {
            return _board;
        }

        // Filters on visual classification, so a neighbour disguised as innocent can be chosen,
        // while an innocent showing another classification cannot.
        List<RoleData> surrounding = CaseHelper.getSurroundingRolesFromGridPos(_board, this.board_position, this.case_ref.board_size).Where(_e => _e.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
        // With no innocent-looking neighbour nothing is tainted, and target_address keeps whatever
        // value it already held.
        if(surrounding.Count == 0)
        {
            return _board;
        }
        RoleData target = surrounding.getRandomElementFromList(random);
        // The taint is set on the role object taken from the board, and its address is kept for
        // the truth text, reveal line and save.
        target.setTainted(true);
        target_address = target.getAddress();
        return _board;
    }

    public override string getUniqueSaveData()
    => "" + target_address;
}
