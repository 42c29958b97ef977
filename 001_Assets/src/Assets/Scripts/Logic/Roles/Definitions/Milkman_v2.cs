/*
 * A clock-case meddler that starts good and, at round start, may turn evil by tainting one
 * adjacent neighbour who looks innocent. The tainted neighbour's address goes into taint_target,
 * which stays -1 while no taint has happened. getTruthString reads it to choose between the base
 * truth and the evil truth. taint_target is saved as decimal text and parsed back on load, falling
 * back to -1 if parsing fails. Its generation constraint is a PositionRoleGC on the innocent
 * classification in an adjacent position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using UnityEngine;
using GaldeRex.Maybe;
using Save;
using CaseCreation;

public class Milkman_v2 : ClockRoleData
{
    private int taint_target = -1;

    public Milkman_v2(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Milkman_v2(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            taint_target = int.Parse(_save.unique_data);
        }
        catch (Exception e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {e}");
            taint_target = -1;
        }
    }

    public override Roles role => Roles.MILKMAN;
    public override string english_name => "Milkman";

    public override string english_description =>
        $"I might be {TextHelper.toString(Alignments.EVIL)}. If I am, I also {TextHelper.toString(Keywords.TAINT)} an {TextHelper.innocent} {TextHelper.adjacentNeighbour}.";

    public override List<(DescriptionType type, string text)> english_extra_descriptions => new List<(DescriptionType type, string text)>
    {
        (DescriptionType.SPECIAL,
            $"I have a 50% chance of being {TextHelper.toString(Alignments.EVIL)} and {TextHelper.tainting} a random {TextHelper.innocent} {TextHelper.adjacentNeighbour}."),
        (DescriptionType.SPECIAL, $"I always have an {TextHelper.innocent} {TextHelper.adjacentNeighbour}."),
        (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I do not {TextHelper.toString(Keywords.TAINT)} any of my {TextHelper.adjacentNeighbours} and my {TextHelper.toString(Keywords.ALIGNMENT)} does not change."),
    };

    public override RoleGenerationConstraints getGenerationConstraints() =>
        new RoleGenerationConstraints(new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.ADJACENT,
            DisguiseConstraintType.IGNORE_WHEN_LYING, 1, false, true));

    public override bool hasInfo => false;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        List<RoleData> _suspects)
    {
        // random.Next(0, 2) returns 0 or 1, so an untainted, living Milkman goes ahead half the
        // time.
        if (tainted || dead || random.Next(0, 2) == 1)
        {
            return _board;
        }

        // Filters on the visible classification, so a role that merely appears innocent is a
        // candidate.
        List<RoleData> candidates = CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size)
            .Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();

        // With no candidate nothing changes, not even the alignment.
        if (candidates.Count == 0)
        {
            return _board;
        }

        RoleData newTaint = candidates.getRandomElementFromList(random);

        newTaint.setTainted(true);
        // If this runs again after a taint, the newest target overwrites taint_target.
        taint_target = newTaint.getAddress();
        // Alignment becomes evil only after a taint has succeeded, so an evil Milkman always has a
        // recorded target.
        setAlignment(Alignments.EVIL);

        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public override string getTruthString()
    {
        if (taint_target == -1)
        {
            return base.getTruthString();
        }

        return checkTranslationWithData(loc_default_truth_key, englishEvilTruth, taint_target);
    }

    private string englishEvilTruth(string _data)
    {
        return $"I became evil and tainted #{_data}.";
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    /// <summary>
    /// When there was no taint this saves "-1", which parses back to the -1 marker.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return $"{taint_target}";
    }
}
