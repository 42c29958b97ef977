using System;
using System.Collections.Generic;
using System.Linq;
using Leads;

namespace Start
{
	/// <summary>Jobs of the lead selection: the leads that its scene offers for a region, and the first case of each.</summary>
	public static partial class Jobs
	{
		[Job("leads", "REGION [SEED]   the three leads that the lead selection scene offers a new run of a region (clock, casino, docks, syndicate) and the first case of each; SEED seeds the game's random")]
		static void leads(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("leads REGION [SEED]");
			var region = parseRegion(_args[0]);
			int seed = _args.Length < 2 ? 1 : int.TryParse(_args[1], out int s) ? s : throw new UsageException("leads REGION [SEED]");
			// the same seed makes the same three leads: each is picked in a scene of its own
			for (int i = 0; i < 3; i++)
			{
				var choices = leadChoices(region, seed);
				if (i == 0) Console.WriteLine($"{GameHandler.instance.regions_data[region].region_name}: {choices.Count} leads");
				if (i >= choices.Count) break;
				Console.WriteLine($"\n== Lead {i + 1}: {describeLead(choices[i].getLead())}");
				choices[i].selectLead();
				Scenes.settle();
				Board.play(new List<string>(), false);
			}
		}

		/// <summary>
		/// From the main menu, a new run of the region (as the map starts one) at the lead selection scene, with the game's
		/// random seeded: the leads that its LeadSelectionManager offers, in their order.
		/// </summary>
		public static List<LeadSelection.LeadSelection> leadChoices(Regions _region, int _seed)
		{
			openMainMenu();
			UnityEngine.Random.InitState(_seed);
			GameHandler.instance.startNewGame(_region);
			moveToScene(GameHandler.lead_selection_scene);
			return Board.read<List<LeadSelection.LeadSelection>>(Scenes.find<LeadSelection.LeadSelectionManager>(), "choices");
		}
	}
}
