/*
 * Keeps the casino region's chip count. It is saved as a bare integer string and restored with
 * int.Parse, falling back to starting_chips if the string does not parse.
 */
using UnityEngine;
using System;
using GaldeRex.Extensions.Random;

public class _dep_CasinoRegionState : _dep_RegionState {
    public static int   starting_chips = 50;

    public int      chips;

    public override CaseType case_type { get { return CaseType.CASINO; } }

    public _dep_CasinoRegionState(Nodes.Logic.RegionDataGraph _graph) : base(_graph) {
        chips = starting_chips;
    }
    
    public _dep_CasinoRegionState(Save._dep_RegionSaveData _save) : base(_save) {
        try {
            chips = int.Parse(_save.data);
        } catch(Exception e) {
            UnityEngine.Debug.LogError($"Something went wrong parsing save data! Error:{e}");
            chips = starting_chips;
        }
    }

    public override void onCaseSolve(GameState _state, CaseActionPayload _payload) {
        if (_payload is CasinoCaseActionPayload casap && _state.case_reward.is_some && _state.case_reward.value is CasinoCaseReward friend_reward) {
            // The payload carries the chips held at the end of the case, so the total is set from
            // it rather than added to the stored count: 30 held plus 15 gained gives 45.
            chips = casap.chips + friend_reward.chips_gained;
        } else {
            UnityEngine.Debug.LogError("Calling on case solve of the ClockRegionState is not allowed when you are not in the clock region! Please pass in a valid payload &/or reward!");
        }
    }

    public override string getUniqueData() {
        return chips.ToString();
    }
}
