/*
 * A clock-case killer that, whenever the clock reaches its next kill hour, kills one random
 * living, good-looking role cardinally adjacent to it, while it is not tainted, dead or arrested.
 * The kill hour starts at nine and moves up nine each time it is reached. The next kill hour and
 * the killed addresses are saved as a '#'-separated string, and the kill list drives the truth
 * text, the hover focus and the red reveal lines. Its generation constraint asks for an innocent
 * role in an adjacent position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;
using CaseCreation;

public class SerialKiller : ClockRoleData
{
    /// <summary>
    /// Hours between kills, which is also the number shown in the description.
    /// </summary>
    const int kill_hour = 9;
    /// <summary>
    /// Clock hour of the next kill. It starts at 9 and moves up by 9 each time it is reached.
    /// </summary>
    int next_kill;

    List<int> killed_targets = new List<int>();

    public SerialKiller(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
        next_kill = kill_hour;
    }

    public SerialKiller(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            string[] data = _save.unique_data.Split('#');
            // The save format is the next kill hour, '#', then comma-separated addresses, e.g.
            // "18#7". Bad data resets the next kill to hour 9 with no kills.
            next_kill = int.Parse(data[0]);
            killed_targets = StaticHelper.fromStringCommaSeperate(data[1]);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Problem loading role {0}! ({1}) Error: {2}", role, _save.unique_data, e));

            next_kill = kill_hour;
            killed_targets = new List<int>();
        }
    }

    public override Roles role { get { return Roles.SERIAL_KILLER; } }
    public override string english_name { get { return "Serial Killer"; } }
    public override string english_description
    {
        get { return string.Format(
            "Every {0} hours, I {1} an {2} {3} if possible.\n{4}.",
            kill_hour, TextHelper.toString(Keywords.KILL), TextHelper.toString(Keywords.CARDINALLY_ADJACENT), TextHelper.goodRole, TextHelper.iLieAndPretendSuspected
            );
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get
        {
            List<(DescriptionType, string)> retval = new List<(DescriptionType, string)>();
            retval.Add((DescriptionType.SPECIAL, "I will always be " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " to at least 1 " + TextHelper.goodRole + "."));
            retval.Add((DescriptionType.SPECIAL, "When I am " + TextHelper.arrested + ", " + TextHelper.toString(Keywords.DEAD) + " or " + TextHelper.tainted + ", I do not " + TextHelper.toString(Keywords.KILL) + "."));
            return retval;
        }
    }

    public override string credits { get { return "Wanderer77"; } }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED); }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(
            new PositionRoleGC(
                RoleClassifications.INNOCENT,
                GCPosition.ADJACENT,
                DisguiseConstraintType.ALWAYS_IGNORE,
                1,
                false,
                true
                )
            );
    }

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { throw new NotImplementedException(); }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time)
    {
        if (tainted || dead || arrested) { return _board; }

        // This is checked once, not in a loop. If the time jumps from 8 to 20, one kill happens
        // and the next kill hour becomes 18, which has already passed, so another kill can follow
        // on the next time pass.
        if (_new_time >= next_kill)
        {
            // The kill hour moves forward before the target search, so a turn with no adjacent
            // good role still uses up that kill.
            next_kill += kill_hour;

            // Targets are picked by visible alignment, so a role disguised as good can be killed
            // and a good role shown as evil is spared. Dead roles are excluded.
            List<RoleData> possible_targets = CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size).Where(_r => _r.getVisualAlignment() == Alignments.GOOD && !_r.getIsDead()).ToList();

            if (possible_targets.Count == 0) { return _board; }

            RoleData target = possible_targets.getRandomElementFromList(random);

            case_ref.killAddress(target.getAddress(), this.maybe<RoleData>());

            // Recording the address lets the truth text, hover focus and red reveal lines point at
            // each victim.
            killed_targets.Add(target.getAddress());
        }

        // The method ends with the base time-pass handler. The early returns for a tainted, dead
        // or arrested killer, or for no targets, skip that handler.
        return base.onTimePassedAction(_board, _rep, _new_time);
    }

    public override string getUniqueSaveData()
    {
        return next_kill.ToString() + "#" + StaticHelper.toStringCommaSeperated(killed_targets);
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
