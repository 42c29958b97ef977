/*
 * Tracks the back alleys region's health, credits and item pouch between cases. A new region
 * starts from the static defaults. A loaded region parses its JSON save string and falls back to
 * the defaults if parsing throws. After a solved case, onCaseSolve copies health from the payload
 * and adds the reward's money. getUniqueData writes the same three values back as JSON for the
 * save.
 */
using UnityEngine;
using System;
using GaldeRex.Extensions.Random;

public class _dep_BackAlleysRegionState : _dep_RegionState {
    public static int starting_health = 6;
    public static int max_health = 6;
    public static int starting_credits = 20;

    public int    health;
    public int    credits;

    public BackAlleysPouch        pouch;

    public override CaseType case_type { get { return CaseType.BACK_ALLEYS; } }

    public _dep_BackAlleysRegionState(Nodes.Logic.RegionDataGraph _graph) : base(_graph) {
        health  = starting_health;
        credits = starting_credits;
        // Both pouch callbacks only log an error, so using an item through the region state
        // outside a case does nothing else.
        pouch   = new BackAlleysPouch(
                _i => {
                    UnityEngine.Debug.LogError("Trying to use item not in case?");
                }, (_i, _f, _c) => {
                    UnityEngine.Debug.LogError("Trying to use item not in case?");
                }
        );
    }
    
    public _dep_BackAlleysRegionState(Save._dep_RegionSaveData _save) : base(_save) {
        try {
            var real_data = JsonUtility.FromJson<Save.BackAlleyRegionUniqueSaveData>(_save.data);

            health  = real_data.health;
            // max_health is static, so this assignment changes it for every instance, on both the
            // success path and the fallback path.
            max_health = BackAlleysCase.default_max_health;

            credits = real_data.credits;
            pouch   = new BackAlleysPouch(real_data.pouch, GaldeRex.Extensions.Random.RandomExtensions.freshRandom(),
                    _i => {
                        UnityEngine.Debug.LogError("Trying to use item not in case?");
                    }, (_i, _f, _c) => {
                        UnityEngine.Debug.LogError("Trying to use item not in case?");
                    }
            );
        } catch(Exception e) {
            UnityEngine.Debug.LogError($"Something went wrong parsing save data!\n({_save.data})\nError:{e}");
            health  = starting_health;
            max_health = BackAlleysCase.default_max_health;

            credits = starting_credits;
            pouch   = new BackAlleysPouch(
                    _i => {
                        UnityEngine.Debug.LogError("Trying to use item not in case?");
                    }, (_i, _f, _c) => {
                        UnityEngine.Debug.LogError("Trying to use item not in case?");
                    }
            );
        }
    }

    public override void onCaseSolve(GameState _state, CaseActionPayload _payload) {
        if (_payload is BackAlleysCaseActionPayload bacap && _state.case_reward.is_some && _state.case_reward.value is BackAlleysCaseReward friend_reward) {
            // Health is replaced by the value the case ended with, while credits accumulate: 20
            // credits plus a reward of 15 gives 35.
            health      = bacap.current_health;
            credits     += friend_reward.money_gained;
        } else {
            UnityEngine.Debug.LogError("Calling on case solve of the ClockRegionState is not allowed when you are not in the clock region! Please pass in a valid payload &/or reward!");
        }
    }

    public override string getUniqueData() {
        return JsonUtility.ToJson(new Save.BackAlleyRegionUniqueSaveData(health, credits, pouch.toSaveData()));
    }
}
