/*
 * A clock-case killer that, each time the clock passes its next trigger hour, kills one
 * uninvestigated, living, unarrested role in play, weighted toward innocent and meddler roles. The
 * trigger hour moves up four hours per kill. The next trigger hour and the killed addresses are
 * kept in fields, written to a '#'-separated save string and read back by the save constructor.
 * The killed list then drives the truth text, the hover focus and the red reveal lines. While dead
 * or arrested it keeps killing only under the haunted quirk, and while tainted it never does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;

public class Hitman : ClockRoleData
{
    private const int trigger_hours = 4;
    /// <summary>
    /// Next clock hour at which a kill is due. It grows by four after each kill, so it stays one
    /// step ahead of the hours already handled.
    /// </summary>
    int trigger_target = trigger_hours;
    /// <summary>
    /// Addresses of every role this Hitman has killed, in kill order.
    /// </summary>
    List<int> killed_targets = new List<int>();
    public Hitman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
        trigger_target = trigger_hours;
    }
    public Hitman(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // The save format is the trigger hour, '#', then the comma-separated kill list, e.g.
            // "8#3,5". Any parse failure, including a missing '#', falls back to the starting
            // trigger hour with no kills.
            string[] data = _save.unique_data.Split('#');
            trigger_target = int.Parse(data[0]);
            killed_targets = StaticHelper.fromStringCommaSeperate(data[1]);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Loading Failed! {0}! ({1}) Error: {2}", role, _save.unique_data, e));
            trigger_target = trigger_hours;
            killed_targets = new List<int>();
        }
    }

    public override Roles role { get { return Roles.HITMAN; } }
    public override string english_name { get { return "Hitman"; } }
    public override string english_description
    {
        get { return string.Format(
            "Every {0} hours, if I am not {1} or {2}, I {3} one {4} {5}.",
            trigger_hours, TextHelper.arrested, TextHelper.toString(Keywords.DEAD), TextHelper.toString(Keywords.KILL), TextHelper.toString(Keywords.UNINVESTIGATED), TextHelper.toString(Keywords.ROLE)
            )
            + "\n" + TextHelper.iLieAndPretendNotInPlay + "."; }
    }

    public override bool hasInfo { get { return false; } }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }
    public override string generateInfoString(CaseSnapshot _snap) { throw new NotImplementedException(); }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time)
    {
        if (tainted || ((dead || arrested) && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED))) { return _board; }

        // This loops rather than checking once, so a jump of several hours catches up every missed
        // kill. With the target at 4 and a new time of 9, kills fire for 4 and 8 and the target
        // ends at 12.
        while (_new_time - trigger_target >= 0)
        {
            List<RoleData> roles = CaseHelper.getRolesInPlay(_board).Values.Where(_x => !_x.getIsInvestigated() && !_x.getIsDead() && !_x.getIsArrested()).ToList();

            if (case_ref.hasMarkerQuirk(CaseQuirks.DEADLY_AIM))
            {
                // Under the deadly aim quirk only roles that look good are candidates, and the
                // choice among them is uniform rather than weighted.
                roles = roles.Where(_e => _e.getVisualAlignment() == Alignments.GOOD).ToList();
            }

            // With no eligible role left, the method returns at once without moving the trigger,
            // so the same due hour is tried again on the next time pass.
            if (roles.Count == 0) { return _board; }

            int random_target = -1;
            if (case_ref.hasMarkerQuirk(CaseQuirks.DEADLY_AIM))
            {
                random_target = roles.getRandomElementFromList(random).getAddress();
                _board = case_ref.killAddress(random_target, this.maybe<RoleData>()).board;
            }
            else
            {
                // Innocent and meddler roles weigh 20, underlings 5 and all others 1. With one
                // innocent and one other role, the innocent is chosen 20 times in 21.
                random_target = roles.Select(_e => (_e, CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.INNOCENT || CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.MEDDLER ? 20 :
                                                                                                                                      CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.UNDERLING ? 5 : 1 ))
                                                      .ToList().weightedChoose(random).value.getAddress();
                _board = case_ref.killAddress(random_target, this.maybe<RoleData>()).board;
            }

            
            killed_targets.Add(random_target);
            trigger_target += trigger_hours;
        }

        return _board;
    }

    public override string getUniqueSaveData()
    {
        return trigger_target.ToString() + "#" + StaticHelper.toStringCommaSeperated(killed_targets);
    }

    public override string getTruthString() { return (killed_targets.Count > 0 ? TextHelper.killedManyLocalised(killed_targets) + "\n" : "") + base.getTruthString(); }
    public override bool has_truth_hover_focus { get { return killed_targets.Count > 0; } }
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && killed_targets.Contains(_occupent.maybe_a.value.getAddress());
    }

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        if (killed_targets.Count != 0) { return getRevealLineToTargets(RevealLineColour.RED, _snap, killed_targets); }
        return new List<RevealLineSettings>();
    }
}
