/*
 * Runs the casino slot machine. setUp caps the bet from the region's chips, and the increase and
 * decrease buttons step the bet along fixed tiers. The bet size decides how many symbol sprites
 * the reels may land on. spin starts every spinner and collects the symbol index each one will
 * stop on; three seconds later it shows a win or loss text and reports the signed chip change
 * through the callback given to setUp. can_bet gates all three public actions and is cleared by
 * spin.
 */
namespace CaseSelection {
  using System.Collections.Generic;

  using UnityEngine;
  using UnityEngine.UI;
  using TMPro;

  using GaldeRex.Coroutines;
  using GaldeRex.Extensions.Collections;
  using GaldeRex.Extensions.Random;
  using GaldeRex.Maybe;
  using GaldeRex.Serializable;
  using GaldeRex.UI;
  using System;

  using Localisation;

  public class CasinoSlotMachine : MonoBehaviour, BraleRo.IAmLocalised {
    #region Inner
    #region References
    [Header("Inner References")]
    [SerializeField] List<CasinoSlotMachineSpinner> spinners = default;
    [SerializeField] TMP_Text betting_chips = default;
    [SerializeField] TMP_Text symbol_count_text = default;
    [SerializeField]  TMP_Text winning_text = default;
    [SerializeField] List<Sprite> symbol_sprites = default;
    [SerializeField] AdvancedButton increase_button = default;
    [SerializeField] AdvancedButton decrease_button = default;
    #endregion

    #region Internal Data
    /// <summary>
    /// Current stake. Its tier also decides symbol_count.
    /// </summary>
    int chips_bet = 10;
    int symbol_count = 3;
    /// <summary>
    /// Highest stake allowed, set in setUp to the chip total minus 15.
    /// </summary>
    int max_bet_possible = default;

    System.Random random = RandomExtensions.freshRandom();
    bool can_bet = default;
    Action<int> chips_used = default;


    #endregion

    #region Properties
    protected BraleRo.AssetKey localisation_asset { get { return LocalisationHelper.misc_asset; } }
    string loc_symbol_key { get { return "SlotMachine [symbols]"; } }
    string loc_win_big_key { get { return "SlotMachine [win_b]"; } }
    string loc_win_key { get { return "SlotMachine [win]"; } }
    string loc_lose_key { get { return "SlotMachine [lose]"; } }
    #endregion
    #endregion

    #region External
    public void setUp(_dep_CasinoRegionState _state, Action<int> _chips_used, bool _available) {
      // Example: 100 chips give a maximum of 85 and a starting bet of 10. 20 chips give a maximum
      // of 5 and a bet of 5. 12 chips give -3, so the bet is 0 and betting is off.
      max_bet_possible = _state.chips - 10 - Mathf.RoundToInt(5f);
      
      chips_bet = Mathf.Max(Mathf.Min(10, max_bet_possible), 0);

      // Betting needs both the caller's flag and a positive maximum.
      can_bet = _available && max_bet_possible > 0;
      chips_used = _chips_used;
      updateBetTextAndSymbolCount();
    }

    public void increaseBet() {
      if (!can_bet) {
        return;
      }
      // Bets step 5, 10, 25, 50, 75, 100, 150, 200 and so on, then are cut to max_bet_possible.
      // With a maximum of 40, for example, 25 becomes 40 rather than 50.
      if (chips_bet <= 5) {
        chips_bet = 10;
      } else if (chips_bet <= 10) {
        chips_bet = 25;
      } else if (chips_bet < 100) {
        chips_bet += 25;
      } else {
        chips_bet += 50;
      }
      chips_bet = Mathf.Min(chips_bet, max_bet_possible);

      updateBetTextAndSymbolCount();
    }

    public void decreaseBet() {
      if (!can_bet) {
        return;
      }
      // Above 50 the bet drops to the previous multiple of 50, e.g. 175 to 150, 150 to 100 and 85
      // to 50. Below that it falls through the 25, 10 and 5 tiers, and a bet of 5 or less is left
      // as it is.
      if (chips_bet > 50) {
        chips_bet -= (chips_bet % 50 == 0 ? 50 : chips_bet % 50);
      } else if (chips_bet > 25) {
        chips_bet = 25;
      } else if (chips_bet > 10) {
        chips_bet = 10;
      } else if (chips_bet > 5) {
        chips_bet = 5;
      }
      updateBetTextAndSymbolCount();
    }

    private void updateBetTextAndSymbolCount() {
      betting_chips.text = $"{chips_bet}{TextHelper.chips_sprite_link}";
      // Larger bets open more symbols, which makes matches less likely. A bet of 10 or less gives
      // 3 symbols, 11 to 25 gives 4, and above 500 gives 10. symbol_sprites must hold at least
      // symbol_count sprites for the range taken in spin.
      symbol_count = chips_bet <= 10 ? 3 :
                      chips_bet <= 25 ? 4 :
                      chips_bet <= 50 ? 5 :
                      chips_bet <= 100 ? 6 :
                      chips_bet <= 200 ? 7 :
                      chips_bet <= 350 ? 8 :
                      chips_bet <= 500 ? 9 :
                      10;
      symbol_count_text.text = $"{LocalisationHelper.checkTranslation(localisation_asset, loc_symbol_key, englishSymbols)}\n{symbol_count}";
    }

    private string englishSymbols() => "Symbols:";

    public void spin() {
      if (!can_bet) { return; }
      // can_bet is not set back to true in this class, so later bet changes and spins are ignored
      // until setUp runs again.
      can_bet = false;
      winning_text.text = "";
      List<Sprite> selected_symbols = symbol_sprites.GetRange(0, symbol_count);
      HashSet<int> unique_results = new HashSet<int>();
      for (int i = 0; i < spinners.Count; i++) {
        // From the third spinner on, if every earlier result differs, a 1-in-13 roll can fire
        // (Next returns 0 to 12, and it fires on 9). When it does, this spinner reuses one of the
        // earlier results, which guarantees at least a pair.
        if (i >= 2 && unique_results.Count == i && random.Next(0, 13) == 9) {
          unique_results.Add(spinners[i].spin (selected_symbols, random, 3f - (0.5f * i),
            unique_results.getRandomElement(random).maybe()));
        } else {
          // Durations shrink by half a second per spinner (3 s, 2.5 s, 2 s for the first three),
          // so the first spinner stops last.
          unique_results.Add(spinners[i].spin (selected_symbols, random, 3f - (0.5f * i)));
        }
      }

      // unique_results holds the distinct symbol indices: one entry means all spinners match, and
      // with three spinners two entries means a pair.
      int chips_won = chips_bet;
      // The 3 s wait equals the first spinner's duration, so the result appears once the last reel
      // stops.
      CoroutineLibrary.start(
        CoroutineLibrary.wait(
          3f,
          () => {
            // With a bet of 25 the callback receives +75 when all match, +25 for two distinct
            // symbols and -25 otherwise.
            if (unique_results.Count == 1) {
              winning_text.text = LocalisationHelper.checkTranslation (localisation_asset, loc_win_big_key, englishWinBig);
              chips_won *= 3;
            } else if (unique_results.Count == 2) {
              winning_text.text = LocalisationHelper.checkTranslation (localisation_asset, loc_win_key, englishWin);
              chips_won *= 1;
            } else {
              winning_text.text = LocalisationHelper.checkTranslation (localisation_asset, loc_lose_key, englishLost);
              chips_won *= -1;
            }
            chips_used.Invoke (chips_won);
          }
        ), this);
    }

    private string englishWinBig () => "YOU WON BIG!";
    private string englishWin () => "YOU WON!";
    private string englishLost () => "YOU LOST!";

    /// <summary>
    /// Links the bet buttons with the right-most case for controller navigation. Moving left from
    /// either button reaches the case, and the case's right neighbours are decrease, then increase.
    /// </summary>
    public void setUpSelectable(AdvancedButton _right_most_case) {
      increase_button.addLeftSelectable(_right_most_case);
      decrease_button.addLeftSelectable(_right_most_case);
      _right_most_case.addRightSelectables(decrease_button, increase_button);
    }
    #endregion
  }
}
