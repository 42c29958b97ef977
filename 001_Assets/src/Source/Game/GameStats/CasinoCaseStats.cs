/*
 * Adds chips spent and chips gained to the shared counters, saved as a comma-separated pair.
 */
using System;
using Save;
using UnityEngine;

namespace GameStats
{
	public class CasinoCaseStats : CaseStats
  {
		public int chips_spent, chips_gained;

    public CasinoCaseStats() { }

		public CasinoCaseStats(CaseStatsSaveData _save) : base(_save)
		{
			try
			{
				// "120,80" loads as spent 120 and gained 80. A missing part or a non-number goes
				// to the catch, which resets both to zero.
				string[] split_save_data = _save.region_data.Split(',');
				chips_spent = Int32.Parse(split_save_data[0]);
				chips_gained = Int32.Parse(split_save_data[1]);
			}
      catch (Exception e) { Debug.LogError($"Failed to load Casino stats! ({_save.region_data}) Error: {e}"); chips_spent = 0; chips_gained = 0; }
		}

		protected override void addRegionStats(CaseStats _stats)
		{
			if (!(_stats is CasinoCaseStats cs))
			{
				Debug.LogError("Trying to add none-office stats to a OfficeCaseStats class. This is not allowed!");
				return;
			}

			chips_spent += cs.chips_spent;
			chips_gained += cs.chips_gained;
		}

		/// <summary>
		/// Writes the same "spent,gained" order the constructor reads.
		/// </summary>
		public override string getRegionSaveData() => $"{chips_spent},{chips_gained}";
	}
}
