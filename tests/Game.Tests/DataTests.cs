/*
 * Checks loaded game data against what the game expects of it: the three lead regions' role sets
 * for tiers 1 to 3, the text of the Casino unlock notice, and the colour markup that the text
 * handler puts around names and keywords. The first test watches Unity's log for the whole loop
 * and fails at the end if anything was logged as an error. The other two call Boot.start first, so
 * the game's singletons exist before any notice or text is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Leads;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DataTests
	{
		/// <summary>
		/// The regions whose tier sets are checked; each one indexes the loaded RegionsSO.
		/// </summary>
		static readonly CaseType[] s_lead_regions = { CaseType.CLOCK, CaseType.CASINO, CaseType.DOCKS };

		[Fact]
		public void eachRegionsSetsGiveALeadTheRolesItNeeds()
		{
			var regions = DataLoader.load().get<RegionsSO>("Regions");
			var errors = new List<string>();
			// An error that is only logged, not thrown, while sets are built still fails the test
			// through this list.
			LogCallback on_log = (_message, _stack, _type) => { if (_type == LogType.Error) errors.Add(_message); };
			Application.logMessageReceived += on_log;
			try
			{
				foreach (var case_type in s_lead_regions)
				{
					RegionDataSO region = regions[case_type];
					Assert.NotNull(region);
					var region_roles = case_type.getRoleList();
					for (int tier = 1; tier <= 3; tier++)
					{
						// Every role of every set at this tier must be one of the region's roles.
						Assert.All(region.getTierSets(tier, true, true).SelectMany(s => s.getSetRoles()), r => Assert.Contains(r, region_roles));
						var primes = region.getTierSets(tier, true, false);
						Assert.True(primes.Count >= 3, $"{case_type} tier {tier} has {primes.Count} prime suspect sets for three leads");
						foreach (var prime in primes)
						{
							// Seeding with the tier makes each tier's draw repeatable; the roles
							// built must include every role of the prime set.
							var roles = region.createAvailableRoles(tier, new System.Random(tier), prime.getSetRoles());
							Assert.Subset(roles.ToHashSet(), prime.getSetRoles().ToHashSet());
							// min_required maps a classification to the least count of roles of
							// that classification, and each count must be met.
							foreach (var wanted in RegionDataSO.min_required)
								Assert.True(roles.Count(r => r.getClassificationFromRoleType() == wanted.Key) >= wanted.Value,
									$"{case_type} tier {tier}, {prime.getSetName()}: fewer than {wanted.Value} {wanted.Key}");
						}
					}
				}
			}
			finally { Application.logMessageReceived -= on_log; }
			// Checked after the handler is removed, so this assert can't add to the list it reads.
			Assert.Empty(errors);
		}

		[Fact]
		public void theUnlockNoticeNamesTheRegionOnceTheGamePutsTheBeforeIt()
		{
			Boot.start();
			var notice = (Summary.UnlockNotification)Scenes.make(typeof(Summary.UnlockNotification))[0];
			// The notice's game object is destroyed even when an assert fails.
			try
			{
				Scenes.settle();
				// Opened from the Office at the Casino's unlock tier, the extra_text field must
				// read exactly "THE CASINO!".
				notice.openWithNotification(Regions.OFFICE, Save.GameMetaData.casino_unlock_tier);
				Assert.Equal("THE CASINO!", Board.read<TMPro.TMP_Text>(notice, "extra_text").text);
			}
			finally { UnityEngine.Object.Destroy(notice.gameObject); }
		}

		[Fact]
		public void textHandlerColoursRoleKeywordAndQuirkNamesFromData()
		{
			Boot.start();
			Assert.Contains("<color=#", GameHandler.Text.getRoleNameColoured(CaseHelper.createEmptyRole(Roles.MOBSTER)));
			Assert.Contains("<color=#", GameHandler.Text.getKeyword(RoleClassifications.TRAITOR));
			Assert.Contains("<color=#", GameHandler.Text.getKeyword(Keywords.LIE));
			Assert.Contains("<color=#", GameHandler.Text.getQuirkNameColoured(CaseQuirks.EVIL_GAZE));
			// each classification has its own colour in Data/Text/RoleVisualData.json
			Assert.Equal(4, Enum.GetValues<RoleClassifications>().Select(c => GameHandler.Text.getKeywordColoured(c).Split('>')[0]).Distinct().Count());
		}
	}
}
