/*
 * An evil traitor clock-case role that turns roles into rats. At round start it converts one
 * random uninvestigated role that looks innocent. After that, each time the clock reaches the next
 * conversion hour, it converts one more uninvestigated non-rat role, and that hour then moves up
 * three. Each conversion builds a new rat at the victim's address and position, links it to the
 * victim and registers it on the board. Only the next conversion hour is saved, as a plain
 * integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;

public class RatKing : ClockRoleData
{
    /// <summary>
    /// Hours between conversions, which is also the number shown in the description.
    /// </summary>
    int trigger_target = 3;

    /// <summary>
    /// Clock hour of the next due conversion. It starts at 3 and moves up by trigger_target after
    /// each conversion.
    /// </summary>
    int moving_trigger_time = 3;

    /// <summary>
    /// Addresses converted during the current time pass. The list is reset at the start of each
    /// pass and reported to the clock case at its end.
    /// </summary>
    List<int> previous_victims = new List<int>();

    public RatKing(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        moving_trigger_time = int.Parse(_save.unique_data);
    }

    public RatKing(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public override Roles role { get { return Roles.RAT_KING; } }
    public override string english_name { get { return "Rat King"; } }
    public override string english_description { get { return "I " + TextHelper.toString(Keywords.TRANSFORM) + " a random " + TextHelper.innocentRole + " into a " + TextHelper.toString(Roles.RAT) + ". " + string.Format("Every {0} hours, I {1} another {2} into a {3}.\n{4}.", trigger_target, TextHelper.toString(Keywords.TRANSFORM), Keywords.ROLE, TextHelper.toString(Roles.RAT), TextHelper.iLieAndPretendNotInPlay); } }

    public override bool hasInfo { get { return false; } }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }

    public override string getTruthString()
    {
        return checkTranslation(loc_default_truth_key, getTruthEnglish) + "\n" + base.getTruthString();
    }

    string getTruthEnglish() { return "RATS!"; }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        throw new NotImplementedException();
    }

    public override string getUniqueSaveData()
    {
        return moving_trigger_time.ToString();
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.EVIL;
    }
    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.TRAITOR;
    }

    private Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> increaseTheRatArmy(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, bool _innocent_only = false)
    {
        // Candidates exclude the Rat King itself, investigated roles and existing rats; with
        // _innocent_only set, they must also look innocent. When there is no candidate, the board
        // is returned unchanged.
        List<RoleData> targets = CaseHelper.getRolesInPlay(_board).Values.Where(_e => _e.getAddress() != address && !_e.getIsInvestigated() && _e.role != Roles.RAT && (!_innocent_only || _e.getVisualClassification() == RoleClassifications.INNOCENT)).ToList();
        if (targets.Count == 0) { return _board; }

        RoleData target = targets.getRandomElementFromList(random);

        RoleData new_rat = CaseHelper.createRole(Roles.RAT, target.getAddress(), target.getBoardPosition(), random, new Maybe<RoleData>());
        new_rat.setCaseRef(case_ref);

        (new_rat as Rat).setVictim(target);

        previous_victims.Add(new_rat.getAddress());

        return CaseHelper.registerRoleChange(_board, new_rat.getBoardPosition(), new_rat);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        return increaseTheRatArmy(_board, true);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time)
    {
        if (tainted || dead || arrested) { if (!case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED)) { return _board; } }

        previous_victims = new List<int>();

        // This loops to catch up: with the next conversion at 3 and a new time of 7, conversions
        // fire for hours 3 and 6 and the next is set to 9. The hour advances even when no target
        // is found.
        while (_new_time >= moving_trigger_time)
        {
            _board = increaseTheRatArmy(_board);

            moving_trigger_time += trigger_target;
        }

        // The clock case is told only when at least one conversion happened during this pass.
        if (previous_victims.Count > 0) { clock_case.roleChangeDuringTimePass(previous_victims); }

        return _board;
    }
}
