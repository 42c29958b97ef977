/*
 * Tracks the chip count of one casino lead across its cases and passes it to each new CasinoCase.
 * Chips go out through createCase. They come back in applyReward, which replaces the lead's total
 * with the chips the case ended on plus the reward's chips_gained. uniqueSaveData writes chips and
 * cost_multi together as a small JSON struct, and the save constructor reads them back.
 */
using System;
using System.Collections.Generic;

using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;

using UnityEngine;

using Random = System.Random;


namespace Leads
{
public class CasinoLead : Lead
{
    public static int starting_chips = 200;
    public static int starting_syndicate_chips = 150;

    public override CaseType case_type => CaseType.CASINO;
    public int chips { get; private set; } = starting_chips;
    public float cost_multi { get; private set; } = 1;


    public CasinoLead(List<Roles> _available, Vector2Int _grid_size, MinMaxFloat _diff, int _lead_length, RoleSetInfoStruct _prime_suspect_set, int _starting_chips) : base(_available, _grid_size, _diff, _lead_length, _prime_suspect_set)
    {
        chips = _starting_chips;
    }

    public CasinoLead(Save.LeadSaveData _save) : base(_save)
    {
        try {
            // Reads the JSON written by uniqueSaveData, where Item1 is the chip count and Item2 is
            // the cost multiplier. If parsing fails, loading carries on with 100 chips and a
            // multiplier of 1.
            var data = JsonUtility.FromJson<ChipsSaveData>(_save.unique_data);
            chips = data.Item1;
            cost_multi = data.Item2;
        } catch (Exception e) {
            Debug.LogError($"Failed to load Casino Lead!\nData: {_save.unique_data}\nError: {e}");
            chips = 100; cost_multi = 1;
        }
    }

    ////////////////////////////////////////////////
    //               Lead Subclass                //
    ////////////////////////////////////////////////
    private CaseRatioBuilderData createCaseRatioBuilder()
    {
        CaseRatioBuilderData data = new CaseRatioBuilderData(lead_roles, case_address_size);
        // Forces one traitor into each of the last forced_end_traitor_cases cases of the lead.
        if (current_case >= max_case - forced_end_traitor_cases) {
            data.setForced(RoleClassifications.TRAITOR, 1);
        }
        return data;
    }

    public override Case createCase(GameState _state)
    {
        return new CasinoCase(this, chips, cost_multi, case_difficulty, createCaseRatioBuilder());
    }

    public override Case createRandomCase(Random _rng)
    {
        current_case = _rng.Next(0, max_case);
        // A board 3 wide becomes 4x4 when the roll lands on 2 to 6, which is five of the seven
        // outcomes.
        if (current_board_size.x == 3 && _rng.Next(0, 7) > 1) {
            setBoardSize(new Vector2Int(4, 4), _force:true);
        }
        // Chips scale with board size: a 4x4 board gives 32 plus 0 to 59, so 32 to 91 chips.
        chips = (current_board_size.x + current_board_size.y) * 4 + _rng.Next(0, 60);
        return new CasinoCase(this, chips, 1, case_difficulty, createCaseRatioBuilder());
    }

    protected override void applyReward(Case _case, CaseReward _reward)
    {
        if (_case is not CasinoCase case_ || _reward is not CasinoCaseReward reward) {
            Debug.LogError("Cannot apply reward to casino lead without both a casino case and a casino reward!");
            return;
        }

        // The achievement fires when the case ended with more chips than the lead held going into
        // it.
        if (case_.chips > chips) {
            SteamHelper.tryAchieve(Achiements.SUCCESSFUL_GAMBLER);
        }
        
        // The lead's total is overwritten, not added to, so chips spent during the case are lost.
        chips = case_.chips + reward.chips_gained;
    }

    public void increaseChips(int _chips)
    {
        chips += _chips;
    }

    public override CaseReward createCaseReward(GameState _state)
    {
        return new CasinoCaseReward(0, false);
    }
    

    ////////////////////////////////////////////////
    //                   Save                     //
    ////////////////////////////////////////////////
    [Serializable]
    private struct ChipsSaveData
    {
        public int Item1;
        public float Item2;
    }

    public override string uniqueSaveData()
    {
        return JsonUtility.ToJson(new ChipsSaveData { Item1 = chips, Item2 = cost_multi });
    }
}
}
