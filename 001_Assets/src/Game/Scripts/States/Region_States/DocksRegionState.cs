/*
 * Holds the docks region's reputation under the same rules as the clock region. It is stored as an
 * integer string, parsed on load with starting_reputation as the fallback, and updated from the
 * case payload when a case is solved.
 */
using UnityEngine;
using System;
using System.Linq;
using GaldeRex.Extensions.Random;

using Random = UnityEngine.Random;

public class _dep_DocksRegionState : _dep_RegionState {
    public static int max_reputation    = 6;
    public static int starting_reputation = 5;

    public int reputation;

    public override CaseType case_type { get { return CaseType.DOCKS; } }

    public _dep_DocksRegionState(Nodes.Logic.RegionDataGraph _graph) : base(_graph) {
        reputation = starting_reputation;
    }
    
    public _dep_DocksRegionState(Save._dep_RegionSaveData _save) : base(_save) {
        try {
            reputation = int.Parse(_save.data);
        } catch(Exception e) {
            UnityEngine.Debug.LogError($"Something went wrong parsing save data! Error:{e}");
            reputation = starting_reputation;
        }
    }

    public override void onCaseSolve(GameState _state, CaseActionPayload _payload) {
        if (_payload is DocksCaseActionPayload dcap && _state.case_reward.is_some && _state.case_reward.value is DocksCaseReward friend_reward) {
            // Reputation comes from the payload, not from the stored value. The reward, doubled
            // under PUBLIC_FAVOUR, is added and the result is clamped into 1..max_reputation, so 4
            // with a gain of 1 gives 5, or 6 under the quirk.
            reputation = Mathf.Max(1, Mathf.Min(dcap.reputation + (CaseQuirkHelper.inPlay(case_quirks, CaseQuirks.PUBLIC_FAVOUR)
                ? friend_reward.reputation_gain * 2
                : friend_reward.reputation_gain), max_reputation));
        } else {
            UnityEngine.Debug.LogError("Calling on case solve of the ClockRegionState is not allowed when you are not in the clock region! Please pass in a valid payload &/or reward!");
        }
    }

    public override string getUniqueData() {
        return reputation.ToString();
    }
}
