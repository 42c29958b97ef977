/*
 * Holds the back alleys region's run state: progress toward a cap of 100, health, money and an
 * item pouch. It builds each case's reward from the difficulty, and when a case is solved it
 * applies that reward together with the case's payload. The state is saved as JSON by
 * getUniqueData and read back by the save constructor, which resets to starting values if parsing
 * fails. The difficulty and progress properties are defined only for Regions.BACK_ALLEYS and throw
 * for any other region.
 */
using System;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class BackAlleysRegionStatev0_5_19 : RegionStatev0_5_19
{
	public static int max_progress = 100;

    public static int max_reputation = 6;

    public static int starting_health = 6;
    public static int starting_money = 25;

    public int region_progress;
	public int max_health = BackAlleysCase.default_max_health;
    public int health;
    public int money;

    public BackAlleysPouch pouch;

	public BackAlleysRegionStatev0_5_19(Regions _region) : base(_region)
	{
		region_progress = 0;
        health = starting_health;
        money = starting_money;
        // The pouch callbacks given here only log an error when invoked.
        pouch = new BackAlleysPouch(_i => { Debug.LogError("Trying to use item not in case?"); }, (_i, _f, _c) => { Debug.LogError("Trying to use item not in case?"); });
	}

	public BackAlleysRegionStatev0_5_19(RegionSaveDatav0_5_19 _save) : base(_save)
	{
		try
		{
			BackAlleyRegionUniqueSaveDatav0_5_19 data = JsonUtility.FromJson<BackAlleyRegionUniqueSaveDatav0_5_19>(_save.data);

			region_progress = data.region_progress;
            
			health = data.health;
            // max_health is not part of the saved data, so loading always sets it to the case
            // default.
            max_health = BackAlleysCase.default_max_health;
            money = data.money;
            pouch = new BackAlleysPouch(data.pouch, RandomExtensions.freshRandom(), _i => { Debug.LogError("Trying to use item not in case?"); }, (_i, _f, _c) => { Debug.LogError("Trying to use item not in case?"); });
        }
        catch(Exception e)
		{
			// Logs the raw saved text, then falls back to the same values a fresh state starts
			// with, including an empty pouch.
			Debug.LogError($"Something went wrong parsing save data!\n({_save.data})\nError:{e}");
            region_progress = 0;
			health = starting_health;
            max_health = BackAlleysCase.default_max_health;
            money = starting_money;
            pouch = new BackAlleysPouch(_i => { Debug.LogError("Trying to use item not in case?"); }, (_i, _f, _c) => { Debug.LogError("Trying to use item not in case?"); });
        }

	}

	public override CaseType case_type
	{
		get
		{
			return CaseType.BACK_ALLEYS;
		}
	}

	/// <summary>
	/// Progress as a fraction, e.g. 45 gives 0.45.
	/// </summary>
	public override float region_progress_01 => region_progress / 100f;

	protected override MinMaxFloat start_difficulty
	{
		get
		{
			if(region == Regions.BACK_ALLEYS)
			{
				return new MinMaxFloat(0f, 0.25f);
			}
			throw new ArgumentException($"No starting difficulty set for region {region}! (BackAlleysRegionState.start_difficulty)");
		}
	}

	protected override MinMaxFloat end_difficulty
	{
		get
		{
			if(region == Regions.BACK_ALLEYS)
			{
				return new MinMaxFloat(0.35f, 0.6f);
			}
			throw new ArgumentException($"No ending difficulty set for region {region}! (BackAlleysRegionState.end_difficulty)");
		}
	}

	private MinMaxFloat progress_per_case
	{
		get
		{
			if(region == Regions.BACK_ALLEYS)
			{
				return new MinMaxFloat(10, 13);
			}
			throw new ArgumentException($"No progress per case set for region {region}! (BackAlleysRegionState.progress_per_case)");
		}
	}

	private float progress_per_diff
	{
		get
		{
			if(region == Regions.BACK_ALLEYS)
			{
				return 18; 
			}
			throw new ArgumentException($"No progress per difficulty set for region {region}! (BackAlleysRegionState.progress_per_diff)");
		}
	}

	private MinMaxFloat getRewardCredits(float _diff)
	{
		// The credit range grows with difficulty: 0 gives 7 to 12, and 0.5 gives 12.25 to 18.
		return new MinMaxFloat(7 * (1 + (_diff * 1.5f)), 12 * (1 + _diff));
	}

	/// <summary>
	/// Region progress is 18 per unit of difficulty plus a random 10 to 13, rounded. At difficulty
	/// 0.5 a roll of 11.2 gives 9 + 11.2 = 20.2, so 20. Money is a rounded random pick from
	/// getRewardCredits.
	/// </summary>
	public override CaseReward createRewardForCase(float _diff, System.Random _random, bool _is_final_case, CaseBuildData _build_data, int _case_nb)
    {
		return new BackAlleysCaseReward(Mathf.RoundToInt((progress_per_diff * _diff) + progress_per_case.get(_random)), Mathf.RoundToInt(getRewardCredits(_diff).get(_random)), false);
    }

	public override bool isFinalCase()
	{
		return region_progress >= max_progress;
	}

	public override bool onCaseSolve(GameState _state, CaseActionPayload _payload)
	{
		// A payload or reward of another region's type is rejected, and no state is changed.
		if(!(_payload is BackAlleysCaseActionPayload payload) || !_state.case_reward.is_some || !(_state.case_reward.value is BackAlleysCaseReward back_alleys_reward))
		{
			Debug.LogError("Calling on case solve of the BackAlleyRegion is not allowed when you are not in the Back Alleys region! Please pass in a valid payload &/or reward!");
			return false;
        }

		// Progress is capped at max_progress, e.g. 95 + 12 gives 100, which also makes the method
		// return true.
		region_progress = Mathf.Min(region_progress + back_alleys_reward.region_progress, max_progress);
        money += back_alleys_reward.money_gained;
        // Pouch and health are taken whole from the payload and replace what was stored.
        pouch = payload.pouch;
        health = payload.current_health;

        return region_progress >= 100;
    }

	public override void onTutorialSolve()
	{
		base.onTutorialSolve();			// Note that this NEEDS to be the first thing here.
		
		// Only progress, health and money are reset; the pouch and max_health keep their values.
		region_progress = 0;
		health = starting_health;
        money = starting_money;
    }
	public override string getUniqueData() 
	{
        return JsonUtility.ToJson(new BackAlleyRegionUniqueSaveDatav0_5_19(region_progress, health, money, pouch.toSaveData()));
    }
}
