/*
 * Tests check the codex pages, keyword hovers and translations that the Jobs helpers and the
 * localisation handler produce against the game's own role, keyword and text data. Codex tests
 * open a Profile and mark roles discovered in GameHandler.StatsData before building a page, while
 * the hover and translation tests call Boot.start first. The translation test swaps
 * BraleRoHandler's private data by reflection and puts it back, with English, in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BraleRo;
using GaldeRex.Serializable;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game's text: the codex, keyword hovers, localisation.</summary>
	public class TextTests
	{
		[Fact]
		public void aCodexPageShowsWhatTheRoleWrites()
		{
			using var profile = new Profile();
			// The page is expected as name, a line holding the classification's hover link, the
			// description, one line per extra description, then the credit last.
			GameHandler.StatsData.roles_discovered.Add(Roles.RESEARCHER);
			var researcher = CaseHelper.createEmptyRole(Roles.RESEARCHER);
			var page = Jobs.codexPage(Roles.RESEARCHER);
			Assert.Equal(researcher.name, page[0]);
			Assert.Contains(TextHelper.getHoverLink(RoleClassifications.INNOCENT), page[1]);
			Assert.Equal(researcher.description, page[2]);
			Assert.Equal(researcher.extra_descriptions.Select(d => d.text), page.Skip(3).Take(researcher.extra_descriptions.Count));
			// the credit as the page words it
			Assert.Equal("Idea from " + researcher.credits, page.Last());
		}

		[Fact]
		public void aRoleThatTheCodexDoesNotListOrShowsGreyedIsRefused()
		{
			using var profile = new Profile();
			// S_LAWYER is refused outright, while HITMAN is refused with a message that mentions
			// its greyed state.
			Assert.Throws<UsageException>(() => Jobs.codexPage(Roles.S_LAWYER));
			Assert.Contains("greyed", Assert.Throws<UsageException>(() => Jobs.codexPage(Roles.HITMAN)).Message);
		}

		[Fact]
		public void theClocksPolaroidOpensItsRegionPageOfTheRolesOfItsTier()
		{
			using var profile = new Profile();
			// Tier 1 office roles filtered to innocents; with only the first discovered, the count
			// reads 1/N for a list of N, and every other role is listed in the same order with a
			// (greyed) suffix.
			var innocents = GameHandler.instance.regions_data[Regions.OFFICE].getAvailableRoles(1).Where(_r => CaseHelper.getClassificationFromRoleType(_r) == RoleClassifications.INNOCENT).ToList();
			GameHandler.StatsData.roles_discovered.Add(innocents[0]);
			var page = Jobs.codexRegionPage(Regions.OFFICE);
			Assert.EndsWith($"Discovered: 1/{innocents.Count}", page[1]);
			Assert.Equal(string.Join(", ", innocents.Select(_r => _r == innocents[0] ? $"{_r}" : $"{_r} (greyed)")), page[2]);
		}

		[Fact]
		public void eachLinkOfATextHasItsKeywordsHover()
		{
			Boot.start();
			var hovers = Jobs.hovers(Jobs.keywordLink("ability") + " and " + Jobs.keywordLink("evil"));
			// Hovers come back in the order their links appear in the text, each id being that
			// keyword's hover link.
			Assert.Equal(new[] { TextHelper.getHoverLink(Keywords.ABILITY), TextHelper.getHoverLink(Alignments.EVIL) }, hovers.Select(h => h.id));
			Assert.EndsWith("\n" + new KeywordInfo(Keywords.ABILITY).description, hovers[0].hover);
			Assert.EndsWith("\n" + new KeywordInfo(Alignments.EVIL).description, hovers[1].hover);
		}

		[Fact]
		public void aKeywordTheGameWritesNoTextForIsRefused()
		{
			Boot.start();
			Assert.Throws<UsageException>(() => Jobs.keywordLink("error"));
		}

		/// <summary>
		/// If the type has no private instance field of that name, nothing is written.
		/// </summary>
		static void setField(object _target, string _name, object _value) =>
			_target.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(_target, _value);

		[Fact]
		public void aTranslationFileReplacesTheEnglishTextOfItsKeys()
		{
			Boot.start();
			var hitman = new Hitman(0, Vector2Int.zero, new System.Random(1), new GaldeRex.Maybe.Maybe<RoleData>());
			string csv = Path.Combine(Path.GetTempPath(), "text-tests-" + Guid.NewGuid().ToString("N") + ".csv");
			// A header row, then one row giving French text for the hitman's name key; it is filed
			// under the asset key the localisation helper derives for this hitman.
			File.WriteAllText(csv, "Key,French\n\"HITMAN [name]\",\"Tueur à gages\"\n");
			var language = ScriptableObject.CreateInstance<LocalisationLanguageSO>();
			setField(language, "assets", new SerializableDictionary<AssetKey, TextAsset>(new[] { new KeyValuePair<AssetKey, TextAsset>(Localisation.LocalisationHelper.getAssetForRole(hitman), new TextAsset(File.ReadAllText(csv))) }));
			var data = ScriptableObject.CreateInstance<LocalisationDataSO>();
			setField(data, "languages", new SerializableDictionary<LanguageKey, LocalisationLanguageSO>(new[] { new KeyValuePair<LanguageKey, LocalisationLanguageSO>(Languages.FRENCH, language) }));
			var handler = BraleRoHandler.instance;
			var field = typeof(BraleRoHandler).GetField("data", BindingFlags.Instance | BindingFlags.NonPublic);
			// Kept so the finally block can restore the handler's own data.
			var before = field.GetValue(handler);
			try
			{
				field.SetValue(handler, data);
				handler.setNewLanguage(Languages.FRENCH);
				Assert.True(BraleRoHandler.needs_translation);
				Assert.Equal("Tueur à gages", hitman.name);
				// a key the file doesn't hold keeps the English text of the class
				Assert.Equal(hitman.english_description, hitman.description);
			}
			finally
			{
				handler.setNewLanguage(Languages.ENGLISH);
				field.SetValue(handler, before);
				File.Delete(csv);
			}
			// After switching back to English, the name reads "Hitman" again.
			Assert.Equal("Hitman", hitman.name);
		}
	}
}
