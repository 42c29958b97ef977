/*
 * Base for per-case statistics. It holds counters keyed by role or alignment that every region
 * shares, plus one region-specific string that each subclass writes and parses. createEmpty and
 * load map a CaseType to its subclass. addStats sums another stats object into this one: first the
 * shared dictionaries, then the subclass fields through addRegionStats. Shared counters come from
 * CaseStatsSaveData fields, and the region part comes from region_data via getRegionSaveData.
 */
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using Save;
using UnityEngine;

namespace GameStats
{
	public abstract class CaseStats
	{
		public Dictionary<Roles, int> investigated = new Dictionary<Roles, int>();
		public Dictionary<Roles, int> arrested = new Dictionary<Roles, int>();
		public Dictionary<Alignments, int> arrested_align = new Dictionary<Alignments, int>();
		public Dictionary<Roles, int> died = new Dictionary<Roles, int>();
		public Dictionary<Alignments, int> died_align = new Dictionary<Alignments, int>();
		public Dictionary<Roles, int> ability_used = new Dictionary<Roles, int>();

		public CaseStats() { }
		
		public CaseStats(CaseStatsSaveData _save)
    {
      investigated = _save.investigated.unserialize<Roles, int>();
      arrested = _save.arrested.unserialize<Roles, int>();
      arrested_align = _save.arrested_align.unserialize<Alignments, int>();
      died = _save.died.unserialize<Roles, int>();
      died_align = _save.died_align.unserialize<Alignments, int>();
      ability_used = _save.ability_used.unserialize<Roles, int>();
    }

		/// <summary>
		/// Mutates and returns this object, so several stats can be folded into one running total
		/// by chained calls.
		/// </summary>
		public CaseStats addStats(CaseStats _stats)
		{
			investigated.increaseOrCreateRange(_stats.investigated);
			arrested.increaseOrCreateRange(_stats.arrested);
			arrested_align.increaseOrCreateRange(_stats.arrested_align);
			died.increaseOrCreateRange(_stats.died);
			died_align.increaseOrCreateRange(_stats.died_align);
      ability_used.increaseOrCreateRange(_stats.ability_used);
      // Runs after the shared counters are merged. Subclasses that reject a mismatched type only
      // log, so the shared counts still include that object.
      addRegionStats(_stats);
      return this;
		}

		/// <summary>
		/// CLOCK maps to OfficeCaseStats. CombinedCaseStats has no CaseType entry, and an unmapped
		/// type throws ArgumentException.
		/// </summary>
		public static CaseStats createEmpty(CaseType _case_type)
		{
			switch (_case_type)
			{
				case CaseType.CLOCK: return new OfficeCaseStats();
				case CaseType.DOCKS: return new DocksCaseStats();
				case CaseType.CASINO: return new CasinoCaseStats();
				case CaseType.BACK_ALLEYS: return new BackAlleyCaseStats();
				default: throw new System.ArgumentException($"No case stats factory set up for case type {_case_type}!");
			}
		}

		/// <summary>
		/// Must use the same CaseType-to-subclass mapping as createEmpty, or loaded stats would
		/// parse region_data in the wrong format.
		/// </summary>
		public static CaseStats load(CaseStatsSaveData _save, CaseType _case_type)
		{
			switch (_case_type)
			{
				case CaseType.CLOCK: return new OfficeCaseStats(_save);
				case CaseType.DOCKS: return new DocksCaseStats(_save);
				case CaseType.CASINO: return new CasinoCaseStats(_save);
				case CaseType.BACK_ALLEYS: return new BackAlleyCaseStats(_save);
				default: throw new System.ArgumentException($"No case stats factory set up for case type {_case_type}!");
			}
		}

		protected abstract void addRegionStats(CaseStats _stats);
		public abstract string getRegionSaveData();
  }
}
