/*
 * Sets up the clock variant of the case selection screen. The case handler and controller support
 * are wired to the shared input handler, and the reputation clip is placed from the clock region
 * state's reputation.
 */
namespace CaseSelection {
  using GaldeRex.Serializable;
  using UnityEngine;
  using GaldeRex.UI;
  using ControllerSupport;

  using GaldeRex.Maybe;
  using GaldeRex.Coroutines;
  using System.Collections;
  using Audio;

  public class CaseSelectionClockRegionManager : CaseSelectionRegionSpecificManager {
    #region Inner
    #region References
    [Header("References")]
    [SerializeField] CaseSelectionHandler handler = default;
    [SerializeField] ProgressBar region_progress = default;
    [SerializeField] CaseSelectionReputationManager reputation_manager = default;
    [SerializeField] CaseSelectionRegionControllerSupport selection_controller_support = default;
    #endregion
    #endregion

    #region External
    /// <summary>
    /// Input is wired before the type check, so it happens for any region state passed in.
    /// </summary>
    public override void setUp(_dep_RegionState _region, CaseSelectionInputHandler _input_handler) {
      handler.setUp (_input_handler.getPlayerInput());
      selection_controller_support.setUp (_input_handler);
      _dep_ClockRegionState clock_state = _region as _dep_ClockRegionState;
      // Only a clock region state moves the reputation clip; other state types are skipped without
      // an error. setReputation places the clip at once, so the reputation manager's setUp does
      // not need to have run.
      if (clock_state != null) {
        reputation_manager.setReputation (clock_state.reputation);
      }
    }
    #endregion

    #region Internal
    private IEnumerator setProgress(float _last_region, int _current) {
      region_progress.setProgressInstant (_last_region, 100);
      yield return CoroutineLibrary.wait(0.5f);
      region_progress.setProgress (_current, 100);
      CoroutineLibrary.start (progressPop (_last_region, _current), this);
    }

    private IEnumerator progressPop(float _starting_prog, int _progress) {
      if (_starting_prog == _progress) {
        yield break;
      }
      float t = 0.0f;
      float duration = 1.0f;
      float next = 0.0f;
      float start_pop = (_starting_prog * 2.0f - 100) * 0.01f;
      float final_pop = (_progress * 2 - 100) * 0.01f;
      while (t < duration) {
        if (t >= next) {
          next += 0.1f;
          float pitch_factor = start_pop + ((final_pop - start_pop) * (t / duration));
          AudioHandler.Sfx.playSfxWithParam (Sfx.POP, "PopPitch", pitch_factor, 0.65f);
        }
        t += Time.deltaTime;
        yield return null;
      }
    }
    #endregion
  }
}
