/*
 * Tracks fuel used and a count per evil role left uncaptured for docks cases. The two are saved as
 * fuel and a JSON dictionary joined by '#'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using Save;
using UnityEngine;

namespace GameStats
{
	public class DocksCaseStats : CaseStats
  {
    public int fuel_used;
    public Dictionary<Roles, int> evil_uncaptured = new Dictionary<Roles, int>();

	  public DocksCaseStats() { }

		/// <summary>
		/// Folds the list through addTo with 1 per entry, so a role listed twice is passed twice.
		/// Shared counters start empty here.
		/// </summary>
		public DocksCaseStats(int _fuel, List<Roles> _uncaptured_evil)
		{
			fuel_used = _fuel;
      evil_uncaptured = _uncaptured_evil.Aggregate(new Dictionary<Roles, int>(), (_a, _r) => _a.addTo(_r, 1));
		}

    public DocksCaseStats(CaseStatsSaveData _save) : base(_save)
    {
      try
      {
        // Expects "fuel#json". A missing part or a bad parse logs, then resets fuel to 0 and the
        // role counts to empty.
        string[] split_data = _save.region_data.Split('#');
        fuel_used = Int32.Parse(split_data[0]);
        evil_uncaptured = JsonUtility.FromJson<SerializableDictionary<Roles, int>>(split_data[1]).unserialize<Roles, int>();
      }
      catch (Exception e) { Debug.LogError($"Failed to load docks stats! ({_save.region_data}) Error: {e}"); fuel_used = 0; evil_uncaptured = new Dictionary<Roles, int>(); }
    }

		protected override void addRegionStats(CaseStats _stats)
		{
			if (!(_stats is DocksCaseStats ds))
			{
				Debug.LogError("Trying to add none-office stats to a OfficeCaseStats class. This is not allowed!");
				return;
			}
			// Fuel is summed, and role counts are merged per role.
			fuel_used += ds.fuel_used;
			evil_uncaptured.increaseOrCreateRange(ds.evil_uncaptured);
		}

    public override string getRegionSaveData() => $"{fuel_used}#{JsonUtility.ToJson(evil_uncaptured.toSerializableDictionary())}";
	}
}
