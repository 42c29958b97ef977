/*
 * Taints one role that looks innocent at round start, choosing among adjacent or non-adjacent
 * candidates according to the case's visual reputation status, and remembers that role's address.
 * The stored address then drives the truth text, the hover focus and a purple reveal line. It is
 * written as unique save data and read back by the save constructor, so a loaded Detractor shows
 * the same target without choosing again. When the Detractor is tainted, the status is neither
 * NEUTRAL nor EXCEPTIONAL, or no candidate exists, nothing is tainted and the address stays -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;
using CaseCreation;

public class Detractor : RoleData
{
    public override Roles role => Roles.DETRACTOR;
    public override string english_name => "Detractor";

    public override string english_description =>
        "If you have " + TextHelper.excellentReputation + " at the start of the case, I " +
        TextHelper.toString(Keywords.TAINT) + " an " + TextHelper.innocentRole + " I am not " +
        TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " to. If you have " + TextHelper.goodReputation +
        " at the start of the case, I " + TextHelper.toString(Keywords.TAINT) + " an " +
        TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " " + TextHelper.innocentRole + ". " +
        TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();

            _ret.Add((DescriptionType.SPECIAL, "If you have " + TextHelper.poorReputation + " at the start of the case, I " +
                                               TextHelper.toString(Keywords.TAINT) + " no one."));
            
            _ret.Add((DescriptionType.SPECIAL,
                "I am always " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " to at least 1 " +
                TextHelper.innocentRole + "."));
            
            _ret.Add((DescriptionType.LYING_OR_TAINTED,
                "When I am " + TextHelper.tainted + " I "  + TextHelper.toString(Keywords.TAINT) + " no one."));
            
            return _ret;
        }
    }
    
    /// <summary>
    /// -1 means no target has been chosen; getTruthString, has_truth_hover_focus and getRevealLines
    /// all test for it.
    /// </summary>
    private int target_address = -1;

    public Detractor(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Detractor(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // -1 is passed as the default, which keeps the no-target sentinel for a save with nothing
        // usable in it.
        target_address = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // The TAINTS marker plus two position constraints, one for an innocent adjacent role and
        // one for an innocent non-adjacent role, so each reputation branch in onRoundStartAction
        // can have a candidate.
        return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS,
            new List<AdvancedGenerationConstraint>
            {
                new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.ADJACENT,
                    DisguiseConstraintType.ALWAYS_IGNORE),
                new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.NOT_ADJACENT,
                    DisguiseConstraintType.ALWAYS_IGNORE)
            });
    }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;
    
    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    public override string getTruthString()
    {
        // The tainted-target line is prefixed only when a target exists: with target 5 the result
        // is taintedOneLocalised(5), then a newline, then the base truth text.
        return (target_address == -1 ? "" : TextHelper.taintedOneLocalised(target_address) + "\n") +
               base.getTruthString();
    }

    public override bool has_truth_hover_focus => !(target_address == -1);

    /// <summary>
    /// Only a role occupant can end the focus, and only when its address equals the stored target;
    /// a location occupant never matches.
    /// </summary>
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position,
        Either<RoleData, LocationData> _occupent) => _occupent.is_a && _occupent.maybe_a.value.getAddress() == target_address;

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        if (target_address != -1) return getRevealLineToTarget(target_address, RevealLineColour.PURPLE, _snap);
        return new List<RevealLineSettings>();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A tainted Detractor returns before reading the reputation, so it taints no one and its
        // target stays -1.
        if (tainted) return _board;
        // The visual status is read from case_ref, not passed in through the payload.
        var _reps = CaseHelper.getVisualReputationStatus(case_ref);
        
        List<RoleData> _possible_targets;
        RoleData _target;
        switch (_reps)
        {
            case ReputationStatus.NEUTRAL:
                // NEUTRAL picks among adjacent roles; this lookup needs the board size, while the
                // non-adjacent lookup below does not take it.
                _possible_targets = CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size)
                    .Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
                break;
            // EXCEPTIONAL picks among non-adjacent roles; both branches keep only roles whose
            // visual classification is INNOCENT.
            case ReputationStatus.EXCEPTIONAL:
                _possible_targets = CaseHelper.getNonAdjacentRolesFromGridPos(_board, board_position)
                    .Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
                break;
            // Any other status ends the action with the board unchanged.
            default:
                return _board;
        }

        // With no candidates nothing is tainted and target_address is left as it was.
        if (_possible_targets.Count == 0) return _board;
        // The pick uses the role's own Random, so the same seed gives the same target.
        _target = _possible_targets.getRandomElementFromList(random);
        _target.setTainted(true);
        target_address = _target.getAddress();
        return _board;
    }

    public override string getUniqueSaveData()
    {
        // Saved as a plain integer string, "-1" when no target was chosen, which is the form the
        // save constructor reads back.
        return $"{target_address}";
    }
}
