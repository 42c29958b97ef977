using System;
using System.Collections.Generic;
using System.Linq;
using Leads;

namespace Start
{
	/// <summary>Jobs of the lead selection: the leads a region offers, made from the region data of Data/.</summary>
	public static partial class Jobs
	{
		static Regions parseLeadRegion(string _region) => _region.ToLowerInvariant() switch
		{
			"clock" => Regions.OFFICE,
			"casino" => Regions.CASINO,
			"docks" => Regions.DOCKS,
			"syndicate" => Regions.SYNDICATE,
			_ => throw new UsageException($"Unknown region {_region} (clock, casino, docks, syndicate)"),
		};

		[Job("leads", "REGION [SEED]   the three leads a region offers (clock, casino, docks, syndicate) and the first case of each")]
		static void leads(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("leads REGION [SEED]");
			Boot.start();
			var region = parseLeadRegion(_args[0]);
			var leads = createLeads(region, new Random(_args.Length > 1 ? int.Parse(_args[1]) : 1), out string region_name);
			Console.WriteLine($"{region_name}: {leads.Count} leads");
			for (int i = 0; i < leads.Count; i++)
			{
				var lead = leads[i];
				Console.WriteLine($"\n== Lead {i + 1}: {lead.prime_suspect_set.set_name} ({lead.prime_suspect_set.lead_suffix}), {lead.case_type}");
				Console.WriteLine($"Prime suspects: {string.Join(", ", lead.prime_suspect_set.set_roles.Select(r => GameHandler.Text.getRoleNameColoured(CaseHelper.createEmptyRole(r))))}");
				Console.WriteLine($"Length: {(lead is DocksLead docks ? $"{docks.needed_arrested} evil to arrest" : $"{lead.max_case} cases")}, board {lead.current_board_size.x}x{lead.current_board_size.y}, difficulty {lead.lead_difficulty.min:0.00}-{lead.lead_difficulty.max:0.00}, {lead.lead_roles.Count} roles in the lead");
				Console.WriteLine($"Clues: {(lead.clues.Count == 0 ? "none" : string.Join("; ", lead.clues.Select(c => $"{c.clue_type} {c.getName()}")))}");
				var first = startLeadCase(region, lead);
				Console.WriteLine(first.begin().debugPrintExtra(first.quirk_markers));
			}
		}

		/// <summary>The leads that the lead selection offers for a region in a new game (LeadSelectionManager).</summary>
		public static List<Lead> createLeads(Regions _region, Random _rng, out string _region_name)
		{
			GameHandler.instance.startNewGame(_region);
			bool should_set_new_leads = GameHandler.MetaData.regionWantsNewSets(_region);
			LeadProgressionManager manager;
			if (_region == Regions.SYNDICATE)
			{
				manager = LeadHelper.getSyndicateProgressionManager(GameHandler.State, GameHandler.instance.regions_data);
				should_set_new_leads = false;
			}
			else manager = LeadHelper.getLeadProgressionManager(_region, GameHandler.instance.regions_data);
			_region_name = manager.getRegionName();
			return manager.createRegionLeads(_rng, should_set_new_leads, 3);
		}

		/// <summary>Picks a lead as the lead selection does (a new game's state starts it) and makes its first case as the game scene does.</summary>
		public static Case startLeadCase(Regions _region, Lead _lead)
		{
			GameHandler.instance.startNewGame(_region);
			GameHandler.State.startLead(_lead);
			return GameHandler.State.current_lead.value.createCase(GameHandler.State);
		}
	}
}
