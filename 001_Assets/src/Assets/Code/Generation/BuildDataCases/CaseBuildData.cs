/*
 * Holds the settings used to generate one case (type, difficulty, board size, quirks, role ratios,
 * reward) and turns them into a Case on demand. The generating constructor copies the inputs. It
 * then either keeps a given board size and raises the ratio data's address range to fit it, or
 * picks 3x3 or 4x4 from difficulty and the ratio minimums. buildCase creates the concrete case
 * once from the current lead and caches it, and updateBuiltCase replaces that cache. toSave writes
 * the settings, the cached case and any subclass string, so the save constructor can restore them.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using Save;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CaseBuildData
{
    public CaseType case_type;
    public float difficulty_01 = 0;
    public Vector2Int board_size;
    public string case_description = "";

    public CaseRatioBuilderData ratio_builder_data;
    public Maybe<CaseQuirks> quirk_added;
    public List<CaseQuirks> case_quirks;
    /// <summary>
    /// Empty until buildCase runs or a save with a built case is loaded; once set, buildCase
    /// returns it unchanged.
    /// </summary>
    Maybe<Case> built_case;

    public Roles icon;
    public CaseReward case_reward;

    public CaseBuildData(CaseType _case_type, Maybe<Vector2Int> _board_size, List<CaseQuirks> _quirks,
        Maybe<CaseQuirks> _new_quirk, CaseRatioBuilderData _ratio_data, float _diff, System.Random _rng)
    {
        case_type = _case_type;

        // Runs first so ratio_builder_data already refers to _ratio_data; the address change below
        // goes through that same object and is seen there.
        setUpBasics(_quirks, _new_quirk, _ratio_data, _diff);

        // if has a board size, use it. Else, set up automatically
        if (_board_size.is_some)
        {
            board_size = _board_size.value;
            // Integer division: a 4x4 board gives 8, a 3x3 board gives 4.
            int highest_min_required = board_size.x * board_size.y / 2; // half of total address
            // Both bounds are raised to at least half the board, e.g. the default 6-12 on a 4x4
            // becomes 8-12, while on a 3x3 it stays 6-12.
            _ratio_data.address_size = new GaldeRex.Generic.MinMaxInt(
                Mathf.Max(highest_min_required, _ratio_data.address_size.min),
                Mathf.Max(_ratio_data.address_size.max, highest_min_required)
            );
        }
        else setUpBoardSizeFromDifficultyAndRatio(_rng);
    }

    /// <summary>
    /// Returns this so it can be chained straight after the constructor.
    /// </summary>
    public CaseBuildData setCaseReward(CaseReward _case_reward)
    {
        case_reward = _case_reward;
        return this;
    }

    void setUpBasics(List<CaseQuirks> _quirks, Maybe<CaseQuirks> _new_quirk, CaseRatioBuilderData _ratio_data,
        float _diff)
    {
        difficulty_01 = _diff;
        ratio_builder_data = _ratio_data;
        // The quirk list is copied before the new quirk is appended, so the caller's list is left
        // as it was.
        case_quirks = _quirks.copy().addIfSome(_new_quirk);
        quirk_added = _new_quirk;
        built_case = new Maybe<Case>();
    }

    void setUpBoardSizeFromDifficultyAndRatio(System.Random _rng)
    {
        // if higher difficulty, higher chance of 3x3 (to reduce possible addresses)

        if (difficulty_01 > 0.35f) // everything can only be done on 4x4 onwards
        {
            board_size = new Vector2Int(4, 4);
            return;
        }

        // Sum of every classification's minimum; with the default ratios that is 1+0+1+0 = 2, so
        // the default address minimum of 6 wins below.
        int sum_total_of_all = ratio_builder_data.getMinRatioFromClassifications();
        int min_rand_score = Mathf.Max(sum_total_of_all, ratio_builder_data.address_size.min);

        // 50% chance max (if max difficulty)
        if (min_rand_score <= 7 && _rng.Next(0, 50) > difficulty_01 * 100)
        {
            board_size = new Vector2Int(3, 3); // none of the starting numbers too high and is high enough chance
            // The lower bound keeps every required minimum; the upper bound holds a 3x3 case to at
            // most 7 addresses.
            ratio_builder_data.address_size = new GaldeRex.Generic.MinMaxInt(min_rand_score, 7); //limit max to 7
        }
        else board_size = new Vector2Int(4, 4);
    }

    public CaseBuildData(CaseBuildDataSave _data)
    {
        case_type = _data.case_type;
        board_size = _data.board_size;
        difficulty_01 = _data.difficulty_01;
        ratio_builder_data = _data.ratio_builder_data;
        quirk_added = _data.quirk_added;
        case_quirks = _data.case_quirks.copy();
        case_quirks = _data.case_quirks;
        // A saved case is rebuilt against the current lead; without one, the case is built lazily
        // by buildCase later.
        built_case = _data.built_case.is_some
            ? CaseSave.toCase(_data.built_case.value, GameHandler.State.current_lead).maybe()
            : new Maybe<Case>();
        case_reward = _data.getReward();
    }

    /// <summary>
    /// Uses the current lead's roles as the role pool.
    /// </summary>
    public Case buildCase() => buildCase(GameHandler.State.current_lead.value.lead_roles);

    public Case buildCase(List<Roles> _available_roles)
    {
        // Later calls skip this block, so _available_roles only matters on the first call.
        if (!built_case.is_some)
        {
            switch (case_type)
            {
                case CaseType.CLOCK: // this case used to build clock case as tutorial
                    // The lead is cast to the type matching the case, and its reputation (or chips
                    // and cost multiplier for the casino) seeds the new case.
                    var office_lead = GameHandler.State.current_lead.value as Leads.OfficeLead;
                    built_case =
                        new Maybe<Case>(new ClockCase(office_lead.reputation, this,
                            _available_roles));
                    // not tutorial anymore, just leftover name
                    break;
                case CaseType.DOCKS:
                    var docks_lead = GameHandler.State.current_lead.value as Leads.DocksLead;
                    built_case = new Maybe<Case>(new DocksCase(docks_lead.reputation, this, _available_roles));
                    break;
                case CaseType.CASINO:
                    var casino_lead = GameHandler.State.current_lead.value as Leads.CasinoLead;
                    built_case = new Maybe<Case>(new CasinoCase(casino_lead.chips, casino_lead.cost_multi, this, _available_roles));
                    break;
                default:
                    UnityEngine.Debug.LogError($"No build case function set up for case type {case_type}!");
                    break;
            }
        }

        return built_case.value;
    }

    public void updateBuiltCase(Func<Case, Case> _case_update)
    {
        // Calls buildCase first so there is always a case to hand to the update, then stores
        // whatever the update returns.
        built_case = _case_update(buildCase()).maybe();
    }

    /// <summary>
    /// Subclasses override this to carry their extra settings as one string in the save; the base
    /// adds none.
    /// </summary>
    protected virtual string getUniqueData() => "";
    public CaseBuildDataSave toSave() => new CaseBuildDataSave(this, built_case, getUniqueData());
}
