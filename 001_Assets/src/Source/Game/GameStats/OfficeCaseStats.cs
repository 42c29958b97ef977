/*
 * Adds the time passed during office (CLOCK) cases to the shared counters. region_data holds just
 * that number as text.
 */
using System;
using Save;
using UnityEngine;

namespace GameStats
{
	public class OfficeCaseStats : CaseStats
	{
		public int time_passed;

		public OfficeCaseStats() { }

		public OfficeCaseStats(CaseStatsSaveData _save) : base(_save)
		{
			// A non-numeric region_data logs and sets time_passed to 0.
			try { time_passed = Int32.Parse(_save.region_data); }
			catch (Exception e) { Debug.LogError($"Failed to load office stats! ({_save.region_data}) Error: {e}"); time_passed = 0; }
		}

		protected override void addRegionStats(CaseStats _stats)
		{
			if (!(_stats is OfficeCaseStats os))
			{
				Debug.LogError("Trying to add none-office stats to a OfficeCaseStats class. This is not allowed!");
				return;
			}
			// Only another OfficeCaseStats contributes time.
			time_passed += os.time_passed;
		}

		public override string getRegionSaveData() => time_passed.ToString();
	}
}
