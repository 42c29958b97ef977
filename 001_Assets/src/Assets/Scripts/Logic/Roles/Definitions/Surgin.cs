/*
 * A clock role that acts once, when the time first reaches trigger_hour, and may kill a random
 * living role that looks innocent. ability_tripped makes it one-shot, victim records the killed
 * address or -1, and force_kill can replace the coin flip. The save string is empty before the
 * trigger and is "t" followed by the victim afterwards. The save constructor reads it back, and
 * setDisguiseData also trips the ability when a clock case is already past the hour. victim feeds
 * the truth text, the hover focus and a red reveal line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using UnityEngine;
using GaldeRex.Maybe;
using Save;

public class Surgin : ClockRoleData
{
    private int trigger_hour = 12;
    private bool ability_tripped = false;
    private int victim = -1;
    /// <summary>
    /// When empty, a coin flip decides. Some(false) skips the kill, and Some(true) always attempts
    /// one.
    /// </summary>
    private Maybe<bool> force_kill = new Maybe<bool>();

    public Surgin(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) :
        base(_address,
            _board_position, _random, _true_self)
    {
    }

    public Surgin(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save,
        _info, _disguise,
        _random, _from_save)
    {
        try
        {
            // For example, "t7" gives tripped with victim 7, "t-1" gives tripped with no victim,
            // and "" gives untripped with victim -1.
            ability_tripped = _save.unique_data.StartsWith("t");
            string targetData = _save.unique_data.Replace("t", "");

            victim = _save.unique_data.Length == 0 ? -1 : Int32.Parse(targetData);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to load {role}!\nData: {_save.unique_data}\nError: {e}");
            // A save that fails to load marks the ability as tripped, so it cannot fire later.
            ability_tripped = true;
            victim = -1;
        }
    }

    public override Roles role => Roles.SURGIN;
    public override string english_name => "Surgeon";

    public override string english_description =>
        $"On the {trigger_hour}th hour I might {TextHelper.toString(Keywords.KILL)} an {TextHelper.innocentRole}.";

    public override List<(DescriptionType type, string text)> english_extra_descriptions => new List<(DescriptionType
        type, string text)>
    {
        (DescriptionType.SPECIAL,
            $"I {TextHelper.toString(Keywords.KILL)} 50% of the time."),
        (DescriptionType.LYING_OR_TAINTED,
            $"{TextHelper.whenIAmLyingOrTainted} I never {TextHelper.toString(Keywords.KILL)}."),
    };

    public override bool hasInfo => false;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time)
    {
        if (_new_time >= trigger_hour && !dead && !arrested && !ability_tripped)
        {
            // The ability is tripped before any roll, so the hour is spent even when bad info,
            // force_kill false or a lack of victims stops the kill.
            ability_tripped = true;
            if (!has_bad_info)
            {
                if (force_kill.is_some && !force_kill.value)
                {
                    return _board;
                }

                // A kill is attempted when force_kill is true, when random.Next(0, 2) gives 0, or
                // when the case has the MEDICAL_BREAKTHROUGH quirk.
                if (force_kill.is_some || random.Next(0, 2) == 0 ||
                    case_ref.hasMarkerQuirk(CaseQuirks.MEDICAL_BREAKTHROUGH))
                {
                    // Candidates are living roles whose visible classification is innocent.
                    List<RoleData> victims = CaseHelper.getRolesInPlay(_board).Values
                        .Where(_e => _e.getVisualClassification() == RoleClassifications.INNOCENT && !_e.getIsDead())
                        .ToList();

                    if (victims.Count == 0)
                    {
                        return _board;
                    }

                    victim = victims.getRandomElementFromList(random).getAddress();

                    // Returns the board produced by the kill rather than the incoming one.
                    return case_ref.killAddress(victim, this.maybe<RoleData>()).board;
                }
            }
        }

        return _board;
    }

    protected override void setDisguiseData(Case _case_ref)
    {
        if (_case_ref == null)
        {
            return;
        }

        // If a clock case has already passed the trigger hour, the ability counts as used.
        if (_case_ref as ClockCase is ClockCase clockCase && clockCase.getTrueHoursPassed() >= trigger_hour)
        {
            ability_tripped = true;
        }
    }

    /// <summary>
    /// Called from outside to set force_kill; with no argument it forces the kill.
    /// </summary>
    public void forceKillAtTrigger(bool _true = true)
    {
        force_kill = _true.maybe();
    }

    public override string getTruthString()
    {
        return victim != -1
            ? checkTranslationWithReplace(loc_default_truth_key,
                () => getTruthEnglish(trigger_hour.ToString(), victim.ToString()),
                trigger_hour, victim)
            : base.getTruthString();
    }

    private string getTruthEnglish(string _data, string _data_2)
    {
        return $"At {_data}h, I killed #{_data_2}";
    }

    public override bool has_truth_hover_focus => victim > 0;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position,
        Either<RoleData, LocationData> _occupent)
    {
        // Hover focus ends on an occupant that is a role with the victim's address.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == victim;
    }

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        return victim != -1 ? getRevealLineToTarget(victim, RevealLineColour.RED, _snap) : new List<RevealLineSettings>();
    }

    public override string getUniqueSaveData()
    {
        if (!ability_tripped)
        {
            return "";
        }

        return $"t{victim}";
    }
}
