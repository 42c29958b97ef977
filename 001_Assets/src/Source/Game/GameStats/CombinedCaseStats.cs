/*
 * Accumulates stats across all regions. Besides the shared counters it holds every region-specific
 * field, and addRegionStats sums only the fields the added object's runtime type carries. Its
 * region_data joins six parts with '#': time, fuel, uncaptured evil as JSON, chips spent, chips
 * gained, and items as JSON.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using Save;
using UnityEngine;

namespace GameStats
{
	public class CombinedCaseStats : CaseStats
  {
		public int time_passed;
    public int fuel_used;
		public int chips_spent, chips_gained;
		public Dictionary<Roles, int> evil_uncaptured = new Dictionary<Roles, int>();
    public Dictionary<BackAlleysItemType, int> items_used = new Dictionary<BackAlleysItemType, int>();

		public CombinedCaseStats() { }
		
		public CombinedCaseStats(CaseStatsSaveData _save) : base(_save)
    {
      // Parts are read in order, so fields parsed before a failure keep their values and later
      // ones stay at their defaults.
      try
      {
        // The part order must match getRegionSaveData: time#fuel#evilJson#spent#gained#itemsJson.
        string[] split_data = _save.region_data.Split('#');
        time_passed = Int32.Parse(split_data[0]);
        fuel_used = Int32.Parse(split_data[1]);
        evil_uncaptured = JsonUtility.FromJson<SerializableDictionary<Roles, int>>(split_data[2]).unserialize<Roles, int>();
				chips_spent = Int32.Parse(split_data[3]);
				chips_gained = Int32.Parse(split_data[4]);
				items_used = JsonUtility.FromJson<SerializableDictionary<BackAlleysItemType, int>>(split_data[5]).unserialize<BackAlleysItemType, int>();
			}
      catch (Exception e) { Debug.LogError($"Failed to load office stats! ({_save.region_data}) Error: {e}"); }
    }

		protected override void addRegionStats(CaseStats _stats)
		{
			// Each branch copies only what that subclass stores. An OfficeCaseStats adds only
			// time, and a Docks one adds fuel plus role counts.
			if (_stats is OfficeCaseStats os) { time_passed += os.time_passed; }
			else if (_stats is DocksCaseStats ds)
			{
				fuel_used += ds.fuel_used;
				evil_uncaptured.increaseOrCreateRange(ds.evil_uncaptured);
			}
			else if (_stats is CasinoCaseStats cs)
			{
				chips_spent += cs.chips_spent;
				chips_gained += cs.chips_gained;
			}
			else if (_stats is BackAlleyCaseStats bs)
			{
				items_used.increaseOrCreateRange(bs.items_used);
			}
			else if (_stats is CombinedCaseStats cos)
			{
				time_passed += cos.time_passed;
				fuel_used += cos.fuel_used;
				evil_uncaptured.increaseOrCreateRange(cos.evil_uncaptured);
				chips_spent += cos.chips_spent;
				chips_gained += cos.chips_gained;
				items_used.increaseOrCreateRange(cos.items_used);
			}
			else Debug.LogError("Couldnt add region stats for combined stats as case stats is not of an expected class!");
		}

    /// <summary>
    /// The part order here is what the loading constructor indexes into.
    /// </summary>
    public override string getRegionSaveData() => $"{time_passed}#{fuel_used}#{JsonUtility.ToJson(evil_uncaptured.toSerializableDictionary())}#{chips_spent}#{chips_gained}#{JsonUtility.ToJson(items_used.toSerializableDictionary())}";
  }
}
