/*
 * Sets up the back-alley shop screen from a region state. It shows the starting credits, deals a
 * different random item type into each shop slot, and passes the drag parent and the state to the
 * pouch visual manager. setUpShop is the entry point and must run first, because it creates both
 * the random source and the credits runner.
 */
namespace CaseSelection {
  using System.Collections.Generic;
  using UnityEngine;
  using GaldeRex.Serializable;
  using UnityEngine.UI;
  using GaldeRex.Coroutines;
  using Audio;
  using TMPro;
  using System;

  using Localisation;
  using GaldeRex.Extensions.Random;
  using GaldeRex.Extensions.Collections;


  public class BackAlleyShopManager : MonoBehaviour, BraleRo.IAmLocalised {
    #region Inner
    #region References
    [Header("References")]
    [SerializeField] TMP_Text money_text = default;
    [SerializeField] List<BackAlleyShopItemSlot> item_slots = default;

    [SerializeField] Visual.ItemVisualHelper item_visualiser = default;
    [SerializeField] Visual.BackAlleysPouchVisualManager pouch_manager = default;
    [SerializeField] RectTransform drag_parent = default;
    #endregion

    #region Internal Data
    /// <summary>
    /// Credit count copied from the region state in setUpShop. It stays at zero until then.
    /// </summary>
    int current_moneys = 0;

    System.Random random = default;

    CoroutineRunner credits_runner = default;
    #endregion

    #region Properties
    protected BraleRo.AssetKey localisation_asset { get { return LocalisationHelper.misc_asset; } }
    string loc_credits_key { get { return "BAShopManager [credits]"; } }
    #endregion
    #endregion

    #region External
    public void setUpShop(_dep_BackAlleysRegionState _alley_state) {
      random = RandomExtensions.freshRandom();
      credits_runner = new CoroutineRunner(this);

      current_moneys = _alley_state.credits;
      // The credit number is joined with the credits sprite link and passed as data. For 40
      // credits the English fallback reads "Credits: 40" followed by the sprite link.
      money_text.text = LocalisationHelper.checkTranslationWithData (localisation_asset, loc_credits_key, englishCredits, _alley_state.credits + TextHelper.credits_sprite_link);
      List<BackAlleysItemType> potential_items = new List<BackAlleysItemType>().addAll<BackAlleysItemType>();
      // Each pick is removed from potential_items before the next slot draws, so no two slots get
      // the same item type. Every slot is handed tryBuyItem and the shared item visualiser.
      item_slots.ForEach((_s) => {
        var item = potential_items.getRandomElementFromList (random);
        _s.setItem (item, tryBuyItem, item_visualiser);
        potential_items.remove (item);
      });
      pouch_manager.setUpSelection (drag_parent, _alley_state);
    }
    #endregion

    #region Internal
    private bool tryBuyItem(BackAlleysItemType _item, int _price) {
      throw new NotImplementedException ("AAAA");
    }

    private void updateMoney(int _previous, int _current) {
      credits_runner.run(
        CoroutineLibrary.countdownReplace(money_text, LocalisationHelper.checkTranslation (localisation_asset, loc_credits_key , () => englishCredits(LocalisationHelper.text_marker_1)), LocalisationHelper.text_marker_1, _previous, _current, 0.5f, (_i) => (_i.ToString() + TextHelper.credits_sprite_link), CoroutineExtensions.easeInOutFunc)
      );
    }

    /// <summary>
    /// English fallback wording, given to the localisation helper when building the credits text.
    /// </summary>
    private string englishCredits (string _data) => $"Credits: {_data}";
    #endregion

  }
}
