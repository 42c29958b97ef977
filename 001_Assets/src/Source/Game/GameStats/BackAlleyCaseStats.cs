/*
 * Adds per-item usage counts for back alleys cases on top of the shared CaseStats counters. The
 * counts are stored as a JSON serializable dictionary in region_data.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using Save;
using UnityEngine;

namespace GameStats
{
	public class BackAlleyCaseStats : CaseStats
	{
		public Dictionary<BackAlleysItemType, int> items_used = new Dictionary<BackAlleysItemType, int>();

		public BackAlleyCaseStats() { }

		public BackAlleyCaseStats(CaseStatsSaveData _save) : base(_save)
		{
			// The base constructor has already loaded the shared counters. Any parse failure here
			// only logs and leaves items_used empty.
			try { items_used = JsonUtility.FromJson<SerializableDictionary<BackAlleysItemType, int>>(_save.region_data).unserialize<BackAlleysItemType, int>(); }
			catch (Exception e) { Debug.LogError($"Failed to load Back Alleys stats! ({_save.region_data}) Error: {e}"); items_used = new Dictionary<BackAlleysItemType, int>(); }
		}

		protected override void addRegionStats(CaseStats _stats)
		{
			if (!(_stats is BackAlleyCaseStats bs))
			{
				Debug.LogError("Trying to add none-office stats to a OfficeCaseStats class. This is not allowed!");
				return;
			}
			// The other stats' per-item counts are merged in through increaseOrCreateRange; a
			// mismatched type is logged and skipped.
			items_used.increaseOrCreateRange(bs.items_used);
    }

    /// <summary>
    /// The output must stay in the JSON shape that the loading constructor parses back.
    /// </summary>
    public override string getRegionSaveData() => JsonUtility.ToJson(items_used.toSerializableDictionary());
  }
}
