/*
 * Rewards a case grants, with one subclass per case kind. The base keeps the syndicate clue flag,
 * and each subclass flattens its own numbers into a comma-separated string via getData, which
 * toSave stores beside the flag. Each save constructor splits and parses that string back. If
 * parsing fails it logs the error and uses fixed defaults, while the flag, restored first in the
 * base constructor, is kept.
 */
using BraleRo;
using Localisation;
using Save;
using System;
using UnityEngine;

public abstract class CaseReward
{
    public bool syndicate_clue; // if this case rewards syndicate code or not
    protected abstract string getData();

    public CaseReward(bool _has_clue)
    {
        syndicate_clue = _has_clue;
    }

    /// <summary>
    /// Runs before the subclass constructor, so the flag is restored even when the subclass data
    /// fails to parse.
    /// </summary>
    public CaseReward(CaseRewardSave _save)
    {
        syndicate_clue = _save.syndicate_clue;
    }

    public CaseRewardSave toSave() => new CaseRewardSave(syndicate_clue, getData());
}

public class ClockCaseReward : CaseReward
{
    public int region_progress = 0;
    public int reputation_gain = 0;

    public ClockCaseReward(int _region_progress, int _reputation_gain, bool _syndicate_clue) : base(_syndicate_clue)
    {
        region_progress = _region_progress;
        reputation_gain = _reputation_gain;
    }

    public ClockCaseReward(CaseRewardSave _save) : base(_save)
    {
        try
        {
            // Expects the format written by getData, e.g. "2,1" gives region progress 2 and
            // reputation gain 1; a missing second value or a non-number lands in the catch.
            var vals = _save.data.Split(',');
            region_progress = int.Parse(vals[0]);
            reputation_gain = int.Parse(vals[1]);
        }
        catch (Exception e)
        {
            Debug.LogError($"(Clock Case Reward) Something went wrong parsing save data ('{_save.data}')! Error: {e}");
            //default vals
            region_progress = 0;
            // On failure the reward falls back to 0 progress and 1 reputation.
            reputation_gain = 1;
        }
    }

    protected override string getData() => $"{region_progress},{reputation_gain}";
}

public class DocksCaseReward : CaseReward
{
    public int region_progress_per_arrest = 0;
    public int reputation_gain = 0;

    public DocksCaseReward(int _region_prog, int _rep_gain, bool _syndicate_clue) : base(_syndicate_clue)
    {
        region_progress_per_arrest = _region_prog;
        reputation_gain = _rep_gain;
    }

    /// <summary>
    /// Same "progress,reputation" format as the clock reward; here the progress counts per arrest.
    /// </summary>
    public DocksCaseReward(CaseRewardSave _save) : base(_save)
    {
        try
        {
            var vals = _save.data.Split(',');
            region_progress_per_arrest = int.Parse(vals[0]);
            reputation_gain = int.Parse(vals[1]);
        }
        catch (Exception e)
        {
            Debug.LogError($"(Docks Case Reward) Something went wrong parsing save data ('{_save.data}')! Error: {e}");
            //default vals
            region_progress_per_arrest = 0;
            reputation_gain = 1;
        }
    }

    protected override string getData() => $"{region_progress_per_arrest},{reputation_gain}";
}

public class CasinoCaseReward : CaseReward
{
    public int chips_gained = 0;

    public CasinoCaseReward(int _chips, bool _syndicate_clue) : base(_syndicate_clue)
    {
        chips_gained = _chips;
    }

    public CasinoCaseReward(CaseRewardSave _save) : base(_save)
    {
        try
        {
            // A single number, e.g. "15" gives 15 chips; a failure gives 0.
            chips_gained = int.Parse(_save.data);
        }
        catch (Exception e)
        {
            Debug.LogError($"(Casino Case Reward) Something went wrong parsing save data ('{_save.data}')! Error: {e}");
            //default vals
            chips_gained = 0;
        }
    }

    protected override string getData() => $"{chips_gained}";
}

public class BackAlleysCaseReward : CaseReward
{
    public int region_progress = 0;
    public int money_gained = 0;

    public BackAlleysCaseReward(int _region_prog, int _money_gain, bool _syndicate_clue) : base(_syndicate_clue)
    {
        region_progress = _region_prog;
        money_gained = _money_gain;
    }

    public BackAlleysCaseReward(CaseRewardSave _save) : base(_save)
    {
        try
        {
            var vals = _save.data.Split(',');
            // Format is "progress,money"; a failure gives 0 progress and 1 money.
            region_progress = int.Parse(vals[0]);
            money_gained = int.Parse(vals[1]);
        }
        catch (Exception e)
        {
            Debug.LogError(
                $"(Back Alley Case Reward) Something went wrong parsing save data ('{_save.data}')! Error: {e}");
            //default vals
            region_progress = 0;
            money_gained = 1;
        }
    }

    protected override string getData() => $"{region_progress},{money_gained}";
}
