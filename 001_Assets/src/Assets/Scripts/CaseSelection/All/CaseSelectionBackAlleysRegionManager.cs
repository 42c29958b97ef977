/*
 * Sets up the back-alleys variant of the case selection screen. setUp wires the case selection
 * handler and controller support to the shared input handler. Only when it is given a back-alleys
 * region state does it refresh the health display against the fixed maximum health and build the
 * shop from that same state.
 */
namespace CaseSelection {
  using System.Collections.Generic;

  using GaldeRex.Extensions.Random;
  using GaldeRex.Serializable;
  using GaldeRex.UI;

  using UnityEngine;

  using ControllerSupport;

  using GaldeRex.Maybe;
  using GaldeRex.Coroutines;
  using System.Collections;
  using Audio;
  using XNode;
  using Localisation;
  using TMPro;
  using GaldeRex.Extensions.Collections;


  public class CaseSelectionBackAlleysRegionManager : CaseSelectionRegionSpecificManager {
    #region Inner
    #region References
    [Header("References")]
    [SerializeField]     ProgressBar region_progress = default;
    [SerializeField] Visual.BackAlleysHealthVisualManager health_manager = default;
    [SerializeField]       BackAlleyShopManager shop_manager = default;
    [SerializeField]       CaseSelectionHandler selection_handler = default;
    [SerializeField]       CaseSelectionRegionControllerSupport selection_controller_support = default;
    #endregion

    #endregion

    #region External
    /// <summary>
    /// Input handling is wired before the state is checked, so it is set up for any region state
    /// passed in.
    /// </summary>
    public override void setUp(_dep_RegionState _region, CaseSelectionInputHandler _input_handler) {
      selection_handler.setUp (_input_handler.getPlayerInput());
      selection_controller_support.setUp (_input_handler);
      _dep_BackAlleysRegionState alleys_state = _region as _dep_BackAlleysRegionState;
      // A state of another region type leaves the health display and the shop untouched, and no
      // error is logged.
      if (alleys_state != null) {
        // Health is shown against the class-wide maximum, not against a value stored in the state.
        health_manager.renew(alleys_state.health, _dep_BackAlleysRegionState.max_health);
        shop_manager.setUpShop(alleys_state);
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
