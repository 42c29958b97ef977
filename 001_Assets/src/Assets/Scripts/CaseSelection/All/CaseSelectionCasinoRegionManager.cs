/*
 * Builds the casino variant of the case selection screen. After wiring controller support it
 * requires a casino region state. It then sets up the case handler, fills the chips and
 * cost-multiplier labels, and starts the slot machine with that state. The starting chip count is
 * also kept in previous_chips.
 */
namespace CaseSelection {
  using UnityEngine;
  using XNode;

  using GaldeRex.Maybe;
  using GaldeRex.UI;
  using GaldeRex.Coroutines;
  using ControllerSupport;
  using Audio;
  using System;
  using TMPro;

  using Localisation;
  using GaldeRex.Extensions.Collections;

  public class CaseSelectionCasinoRegionManager : CaseSelectionRegionSpecificManager, BraleRo.IAmLocalised {
    #region Inner
    #region References
    [Header("References")]
    [SerializeField] CaseSelectionHandler               handler = default;
    [SerializeField] CaseSelectionRegionControllerSupport selection_controller_support = default;
    [SerializeField] CasinoSlotMachine slot_machine = default;
    [SerializeField] TMP_Text           chips = default;
    [SerializeField] TMP_Text multi = default;
    #endregion
    #region Internal Data
    int previous_chips = default;

    CoroutineRunner chips_text_runner = default;
    #endregion

    #region Properties
    protected BraleRo.AssetKey localisation_asset { get { return LocalisationHelper.misc_asset; } }
    string loc_chips_key { get { return "CsSelectionManager [chips]"; } }
    string loc_multi_key { get { return "CsSelectionManager [multi]"; } }
    #endregion
    #endregion

    #region External
    private void Awake() {
      chips_text_runner = new CoroutineRunner(this);
    }
    /// <summary>
    /// Controller support is set up first, so it is wired even when the state check below fails and
    /// the rest of the screen is left alone.
    /// </summary>
    public override void setUp(_dep_RegionState _region, CaseSelectionInputHandler _input_handler) {
      selection_controller_support.setUp(_input_handler);
      _dep_CasinoRegionState state = _region as _dep_CasinoRegionState;
      // Any other region state logs an error and stops here. The handler, the labels and the slot
      // machine are then left not set up.
      if (state == null) {
        Debug.LogError("Needs a casino region state in the casino region!!!");
        return;
      }
      // The case handler is given a callback that does nothing.
      handler.setUp(_input_handler.getPlayerInput(), (_c) => {});
      chips.text = LocalisationHelper.checkTranslationWithData (localisation_asset, loc_chips_key, englishChips, state.chips);
      previous_chips = state.chips;
      // The multiplier label always starts at 1 here. The "0.0" format keeps one decimal, which
      // gives "Cost Multi: x1.0" in English.
      multi.text = LocalisationHelper.checkTranslationWithData (localisation_asset, loc_multi_key, englishMulti, 1.ToString("0.0"));
      // Passing true marks the slot machine as available, so betting is allowed when the state has
      // enough chips. Its signed chip results come back through updateChips.
      slot_machine.setUp (state, updateChips, true);
    }
    #endregion

    #region Internal
    private void updateChips (int _chips_diff) {
      throw new NotImplementedException ("AAAA");
    }

    private void setChipsText(int _chips) {
      chips_text_runner.run(
        CoroutineLibrary.countdownReplace (chips, LocalisationHelper.checkTranslation (localisation_asset, loc_chips_key, () => englishChips(LocalisationHelper.text_marker_1)), LocalisationHelper.text_marker_1, previous_chips, _chips, 1f, CoroutineExtensions.easeInOutFunc));
      previous_chips = _chips;
    }

    /// <summary>
    /// English fallback that shows the chip count out of a fixed 1000, e.g. "Chips: 250/1000".
    /// </summary>
    private string englishChips (string _data) => $"Chips: {_data}/1000";
    private string englishMulti(string _data) => $"Cost Multi: x{_data}";
    #endregion
  }
}
