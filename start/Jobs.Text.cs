using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GaldeRex.Serializable;
using GaldeRex.Extensions.String;
using UnityEngine;

namespace Start
{
	/// <summary>Jobs on the game's text: the story between regions, the codex, keyword hovers.</summary>
	public static partial class Jobs
	{
		#region [Story]

		static Regions parseStoryRegion(string _region) => _region.ToLowerInvariant() switch
		{
			"office" or "clock" => Regions.OFFICE,
			"casino" => Regions.CASINO,
			"docks" => Regions.DOCKS,
			"backalleys" => Regions.BACK_ALLEYS,
			_ => throw new UsageException($"Unknown region {_region} (office, casino, docks, backalleys)"),
		};

		/// <summary>The text box of the transition scene.</summary>
		public static Visual.TextBox textBoxOf(TransitionScene.TransitionSceneHandler _handler) =>
			(Visual.TextBox)typeof(TransitionScene.TransitionSceneHandler).GetField("text_box", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_handler);

		/// <summary>
		/// Plays the story of a region before lead selection: each dialogue as the text box writes it, a click
		/// on the continue button after each, until the story ends and the game moves on. Returns the dialogues.
		/// </summary>
		public static List<string> playStory(Regions _region, int _max_clicks = 20)
		{
			Boot.start();
			GameHandler.instance.startNewGame(_region);
			// as the map does: on to the transition scene, whose objects the scene load makes
			moveToScene(GameHandler.transition_scene);
			var handler = Scenes.find<TransitionScene.TransitionSceneHandler>();
			var text_box = textBoxOf(handler);
			var dialogues = new List<string>();
			string last = null;
			for (int click = 0; click <= _max_clicks; click++)
			{
				Scenes.settle(10f);
				string written = text_box.getWrittenText();
				if (written != last && !string.IsNullOrEmpty(written))
				{
					dialogues.Add(written);
					Console.WriteLine($"[{dialogues.Count}] {written}");
					last = written;
				}
				if (GameHandler.instance.current_scene == GameHandler.lead_selection_scene) break;
				handler.onClickButton(0);
			}
			Console.WriteLine($"Scene: {GameHandler.instance.current_scene}");
			return dialogues;
		}

		[Job("story", "REGION   the story before lead selection (office, casino, docks, backalleys), clicked through")]
		static void story(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("story REGION");
			playStory(parseStoryRegion(_args[0]));
			if (GameHandler.instance.current_scene == GameHandler.lead_selection_scene) return;
			Console.WriteLine("The story did not reach the lead selection.");
			Environment.ExitCode = 1;
		}

		#endregion

		#region [Codex and hover]

		static T parseEnum<T>(string _name) where T : struct, Enum =>
			Enum.TryParse(_name.Replace('-', '_'), true, out T value) && Enum.IsDefined(value) ? value : throw new UsageException($"Unknown {typeof(T).Name} {_name}");

		/// <summary>A role's codex page as CodexRolePage.setUpPage fills it: name, classification, description, extra descriptions.</summary>
		public static string codexText(Roles _role)
		{
			var role = CaseHelper.createEmptyRole(_role);
			var lines = new List<string>
			{
				role.name,
				CaseHelper.getClassificationFromRoleType(_role).toString() + " | " + CaseHelper.getAlignmentFromRoleType(_role).toStringCap(),
				role.description,
			};
			lines.AddRange(role.extra_descriptions.Select(d => $"[{d.type}] {d.text}"));
			if (role.credits.Length > 1) lines.Add(role.credits);
			return string.Join("\n", lines);
		}

		[Job("codex", "ROLE   a role's codex page (e.g. hitman): name, classification, description, extra descriptions")]
		static void codex(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("codex ROLE");
			Boot.start();
			Console.WriteLine(codexText(parseEnum<Roles>(_args[0])));
		}

		/// <summary>The hover link a description writes for a keyword (Keywords, Alignments, RoleClassifications, LocationTypes or Roles).</summary>
		public static string keywordLink(string _name)
		{
			if (Enum.TryParse(_name, true, out Keywords keyword) && Enum.IsDefined(keyword)) return GameHandler.Text.getKeyword(keyword);
			if (Enum.TryParse(_name, true, out Alignments alignment) && Enum.IsDefined(alignment)) return GameHandler.Text.getKeyword(alignment);
			if (Enum.TryParse(_name, true, out RoleClassifications classification) && Enum.IsDefined(classification)) return GameHandler.Text.getKeyword(classification);
			if (Enum.TryParse(_name, true, out LocationTypes location) && Enum.IsDefined(location)) return GameHandler.Text.giveRichText(GameHandler.Text.getLocationName(location), location);
			if (Enum.TryParse(_name, true, out Roles role) && Enum.IsDefined(role)) return GameHandler.Text.giveRichText(CaseHelper.createEmptyRole(role).name, role);
			throw new UsageException($"Unknown keyword {_name}");
		}

		/// <summary>The link ids in a text (what TMP_LinkInfo.GetLinkID gives for each link).</summary>
		public static List<string> linkIds(string _text) => Regex.Matches(_text, "<link=\"?([^\">]*)\"?>").Select(m => m.Groups[1].Value).ToList();

		/// <summary>A hover's text as TextLinkHover.setUp writes it, from a link id.</summary>
		public static string hoverText(string _link_id)
		{
			KeywordInfo k_info = TextHelper.getKeywordFromLink(_link_id);
			return k_info.toStringNoLinkTitle().sizeRelative(115).bold() + "\n" + k_info.description;
		}

		[Job("keyword", "KEYWORD   a keyword's link as descriptions write it and its hover text (e.g. ability, evil, meddler, hitman)")]
		static void keyword(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("keyword KEYWORD");
			Boot.start();
			string link = keywordLink(_args[0]);
			Console.WriteLine($"Link: {link}");
			foreach (var id in linkIds(link).Where(TextHelper.isLinkHoverable).Distinct()) Console.WriteLine($"Hover {id}:\n{hoverText(id)}");
		}

		#endregion
	}
}
