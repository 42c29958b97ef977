/*
 * Runs a docks lead, whose progress is counted in evil arrests toward a goal instead of by case
 * count alone. Each DocksCase receives the current reputation and a fuel amount computed from
 * board size, difficulty setting and case difficulty. applyReward adds the case's arrests and sets
 * reputation from the case's ending value plus the reward gain, capped at max_reputation.
 * Reputation, arrests and the arrest goal are saved as three comma-separated integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using UnityEngine;

namespace Leads
{
public class DocksLead : Lead
{
    public const int max_reputation = 6;
    public const int starting_reputation = 5;
    
    public override CaseType case_type => CaseType.DOCKS;
    public int reputation { get; private set; } = starting_reputation;
    public int evil_arrested { get; private set; }
    public int needed_arrested { get; private set; } = 20;
    public override bool is_lead_completed => evil_arrested >= needed_arrested;
    /// <summary>
    /// Difficulty follows arrest progress, not case index. For example, 10 of 20 arrests estimates
    /// the range at 0.5, and progress is capped at 1 after the goal is passed.
    /// </summary>
    public override float case_difficulty => lead_difficulty.estimate(Mathf.Min((float)evil_arrested / needed_arrested, 1f));

    public DocksLead(List<Roles> _available, Vector2Int _grid_size, MinMaxFloat _diff, int _arrests_needed, RoleSetInfoStruct _prime_suspect_set) : base(_available, _grid_size, _diff, _arrests_needed, _prime_suspect_set)
    {
        needed_arrested = _arrests_needed;
    }

    public DocksLead(List<Roles> _available, Vector2Int _grid_size, MinMaxFloat _diff, int _arrests_needed, RoleSetInfoStruct _prime_suspect_set, List<Clue> _clues) : base(_available, _grid_size, _diff, _arrests_needed, 0, _prime_suspect_set, _clues)
    {
        needed_arrested = _arrests_needed;
    }

    public DocksLead(Save.LeadSaveData _save) : base(_save)
    {
        try {
            // Expects the "reputation,arrested,needed" order written by uniqueSaveData. A parse
            // failure or a missing field falls back to 5, 0 and 20.
            string[] data = _save.unique_data.Split(',');
            reputation = int.Parse(data[0]);
            evil_arrested = int.Parse(data[1]);
            needed_arrested = int.Parse(data[2]);
        } catch (Exception e) {
            Debug.LogError($"Failed to load Office Lead!\nData: {_save.unique_data}\nError: {e}");
            reputation = 5;
            evil_arrested = 0;
            needed_arrested = 20;
        }
    }


    ////////////////////////////////////////////////
    //               Lead Subclass                //
    ////////////////////////////////////////////////
    public override Case createCase(GameState _state)
    {
        return new DocksCase(this, reputation, calculateStartingFuel(), case_difficulty, createCaseRatioBuilder());
    }

    public override Case createRandomCase(System.Random _rng)
    {
        current_case = _rng.Next(0, max_case);
        if (current_board_size.x == 3 && _rng.Next(0, 7) > 1) {
            setBoardSize(new Vector2Int(4, 4), _force:true);
        }
        return new DocksCase(this, reputation, calculateStartingFuel(), case_difficulty, createCaseRatioBuilder());
    }

    private int calculateStartingFuel()
    {
        // A 4x4 board gives 1 + round(10.5 + 10.5) = 22 fuel. Easy adds 4, making 26. Challenge
        // subtracts (4 + 4) - 4 = 4, making 18. A case difficulty of 0.5 then adds round(1.1) = 1.
        int base_fuel = 1 + Mathf.RoundToInt((current_board_size.x-1)*3.5f + (current_board_size.y-1)*3.5f);

        if (GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.EASY) {
            base_fuel += 4;
        } else if (GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.CHALLENGE) {
            base_fuel -= (current_board_size.x + current_board_size.y) - 4;
        }

        return base_fuel + Mathf.RoundToInt((1 - case_difficulty) * 2.2f);
    }

    private CaseRatioBuilderData createCaseRatioBuilder()
    {
        CaseRatioBuilderData data = new CaseRatioBuilderData(lead_roles, case_address_size);

        // Because && binds before ||, a traitor is forced either on every fifth case of a board
        // wider than 3, or once arrests come within 3 of the goal. For example, with a goal of 20,
        // this starts at 17 arrests.
        if (current_board_size.x > 3 && current_case % 5 == 4 || evil_arrested >= needed_arrested - 3) {
            data.setForced(RoleClassifications.TRAITOR, 1);
        }
        return data;
    }

    public override CaseReward createCaseReward(GameState _state)
    {
        return new DocksCaseReward(0, 1, false);
    }

    protected override void applyReward(Case _case, CaseReward _reward)
    {
        if (_case is not DocksCase case_ || _reward is not DocksCaseReward reward) {
            Debug.LogError("Cannot apply reward to Dock lead without both a Dock case and a Dock reward!");
            return;
        }

        evil_arrested += case_.arrested_evils;
        
        // Any escaped evil costs one point of the reward's reputation gain, and the gain never
        // drops below zero.
        if (case_.anyEscapedEvils) {
            reward.reputation_gain = Mathf.Max(reward.reputation_gain - 1, 0);
        }
        
        // Reputation starts from the case's ending value, not the lead's stored one.
        reputation = Mathf.Min(case_.reputation + reward.reputation_gain, max_reputation);
    }

    public void increaseReputation(int _rep)
    {
        reputation = Mathf.Min(max_reputation, reputation + _rep);
    }


    ////////////////////////////////////////////////
    //                   Save                     //
    ////////////////////////////////////////////////
    public override string uniqueSaveData()
    {
        return $"{reputation},{evil_arrested},{needed_arrested}";
    }

    public void setNeededEvilArrested(int _value)
    {
        needed_arrested = _value;
    }
}
}
