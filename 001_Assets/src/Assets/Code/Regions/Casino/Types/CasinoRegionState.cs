/*
 * Holds the casino region's run state: a chip count that must reach chips_target, the number of
 * cases played, and whether the slot machine is available. Chip rewards grow by a factor of 1.2
 * for each case played and are estimated at the case's difficulty. A solved case replaces the chip
 * count with the payload's chips plus the reward. The state is saved as comma-separated text
 * holding chips, cases played and a t/f flag, and the save constructor parses it in the same
 * order.
 */
using System;
using GaldeRex.Extensions;
using GaldeRex.Generic;
using Save;
using UnityEngine;

public class CasinoRegionStatev0_5_19 : RegionStatev0_5_19
{
    public static int chips_target = 1000;
    public static int starting_chips = 50;

    public int chips;

    /// <summary>
    /// How many cases have been played
    /// </summary>
    public int cases_played;
    /// <summary>
    /// The multiplier used to estimate cost to win based on the number of cases completed
    /// </summary>
    public float cost_multi
    {
        get
        {
            switch (cases_played)
            {
                case 0: return 1f;
                case 1: return 1.5f;
                case 2: return 2f;
                case 3: return 3f;
                case 4: return 4f;
                case 5: return 5f;
                case 6: return 6f;
                case 7: return 8f;
                case 8: return 10f;
                case 9: return 12f;
                case 10: return 15f;
                case 11: return 18f;
                case 12: return 21f;
                case 13: return 25f;
                // Past 13 cases the multiplier grows by 5 per case, e.g. 14 cases gives 30 and 15
                // gives 35.
                default: return 25 + ((cases_played - 13) * 5);
            }
        }
    }

    public bool slot_machine_available { get; private set; } = true;

	protected override MinMaxFloat start_difficulty
    {
        get
        {
            return new MinMaxFloat(0.05f, 0.25f);
        }
    }
	protected override MinMaxFloat end_difficulty
    {
        get
        {
            return new MinMaxFloat(0.4f, 0.6f);
        }
    }

    private MinMaxFloat chips_reward_base
    {
        get { return new MinMaxFloat(70, 115); }
    }
    private MinMaxFloat chips_rewards
    {
        get
        {
            // After 3 cases the base range is scaled by 1.2^3 = 1.728, about 121 to 199.
            return chips_reward_base * Mathf.Pow(1.2f, cases_played);
        }
    }
    private MinMaxInt random_chip_reward
    {
        get { return new MinMaxInt(0,10); }
    }
    public CasinoRegionStatev0_5_19(Regions _region) : base(_region)
    {
        chips = starting_chips;
        cases_played = 0;
    }
    public CasinoRegionStatev0_5_19(RegionSaveDatav0_5_19 _save) : base(_save)
    {
        try
        {
            // Fields must come in the order getUniqueData writes them. Fewer than three fields, or
            // a field that is not a number, throws and goes to the catch.
            string[] split = _save.data.Split(',');
            int index = 0;
            chips = int.Parse(split[index++]);
            cases_played = int.Parse(split[index++]);
            // Only the exact text t counts as available.
            slot_machine_available = split[index++] == "t";
        }
        catch (Exception e)
        {
            Debug.LogError($"Something went wrong parsing save data! Error:{e}");
            chips = starting_chips;
            cases_played = 0;
            // Unlike a fresh state, a failed load leaves the slot machine unavailable.
            slot_machine_available = false;
        }
    }

    public override CaseType case_type
    {
        get
        {
            return CaseType.CASINO;
        }
    }

    /// <summary>
    /// Clamped, so 250 chips gives 0.25 and 1500 gives 1.
    /// </summary>
    public override float region_progress_01 => Mathf.Clamp01((float)chips / (float)chips_target);

    public override CaseReward createRewardForCase(float _diff, System.Random _random, bool _is_final_case, CaseBuildData _build_data, int _case_nb)
    {
        if (!_is_final_case)
        {
            // Chips are rounded up from the scaled range's estimate at _diff, then a random amount
            // from the 0 to 10 range is added.
            return new CasinoCaseReward(
                Mathf.CeilToInt(chips_rewards.estimate(_diff)) + random_chip_reward.get(_random),
                false
                );
        }
        // The final case gives no chips and carries the true flag instead.
        return new CasinoCaseReward(0, true);
	}

    public override bool isFinalCase()
    {
        return chips >= chips_target;
    }

    public override bool onCaseSolve(GameState _state, CaseActionPayload _payload)
    {
        if(!(_payload is CasinoCaseActionPayload payload) || !_state.case_reward.is_some || !(_state.case_reward.value is CasinoCaseReward casino_reward))
        {
            Debug.LogError("Calling on case solve of the CasinoRegionState is not allowed when you are not in the casino region! Please pass in a valid payload and/or reward!");
            return false;
        }

        // The payload's chip count replaces the stored one before the reward is added, e.g. 300
        // held plus a 150 reward gives 450.
        chips = payload.chips + casino_reward.chips_gained;
        cases_played++;

        return chips >= chips_target;
    }

    public override void onTutorialSolve()
    {
        base.onTutorialSolve();			// Note that this NEEDS to be the first thing here.
		
        // The slot machine flag keeps its current value.
        chips = starting_chips;
        cases_played = 0;
    }
    public override string getUniqueData()
    {
        return $"{chips},{cases_played},{(slot_machine_available ? "t" : "f")}";
    }
    public void setSlotMachineAvailable()
    {
        slot_machine_available = true;
    }

    
}
