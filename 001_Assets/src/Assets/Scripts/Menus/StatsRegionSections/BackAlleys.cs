/*
 * Fills the back alleys panel of the stats screen with total items used, the average per attempted
 * case and the most used item with its count. Text is localised with English fallbacks. Stats of
 * another type are logged as an error and the texts are left unchanged.
 */
using System.Linq;
using GaldeRex.Extensions.Collections;
using TMPro;
using UnityEngine;

public class BackAlleysStatsSection : StatsRegionSection
{
  [Header("Text References")]
  [SerializeField] private TMP_Text items_used = default;
  [SerializeField] private TMP_Text average_items_used = default;
  [SerializeField] private TMP_Text favourite_item = default;

  protected override void setUpSection(GameStats.RunStats _stats, GameStats.CaseStats _region_stats, GaldeRex.Maybe.Maybe<CaseType> _region) {
    if (!(_region_stats is GameStats.BackAlleyCaseStats stats)) {
      Debug.LogError($"Given region stats is not BackAlleyCaseStats! This is not allowed!!");
      return;
    }

    // The floor of 1 avoids dividing by zero: 7 items with no attempted cases shows 7.0.
    float num_cases = Mathf.Max(_stats.getCasesAttempted(CaseType.BACK_ALLEYS), 1);

    // Sums the use counts across all item kinds.
    int total_items_used = stats.items_used.Aggregate(0, (_a, _kvp) => _a += _kvp.Value);
    items_used.text = translate(
      loc_iu_key,
      itemUsedEnglish,
      total_items_used
    );
    average_items_used.text = translate(
      loc_au_key,
      avItemUsedEnglish,
      $"\n{ (total_items_used / num_cases).ToString("0.0") }"
    );

    // getMax yields an optional item-and-count pair, and with no items used the favourite text is
    // empty. The item is created only to read its display name.
    var most_used = stats.items_used.getMax(); 
    favourite_item.text = !most_used.is_some 
      ? ""
        : translate(
            loc_fi_key,
            favouriteItemEnglish,
            $"\n{BackAlleysHelper.createItem(most_used.value.Item1, GaldeRex.Extensions.Random.RandomExtensions.freshRandom()).name}",
            $"{most_used.value.Item2}"
          );
  }

  string itemUsedEnglish(string _data) { return $"Item used: {_data}"; }

  string avItemUsedEnglish(string _data) { return $"AVERAGE ITEMS USED PER CASE: {_data}"; }

  string favouriteItemEnglish(string _data, string _data_2) { return $"FAVOURITE ITEM: {_data} ({_data_2})"; }

  #region LOCALISATION

  private string loc_iu_key => "StatsBackAlleys [IU]";
  private string loc_au_key => "StatsBackAlleys [AU]";
  private string loc_fi_key => "StatsBackAlleys [FI]";


  #endregion LOCALISATION
}
