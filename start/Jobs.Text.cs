using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GaldeRex.Serializable;
using UnityEngine;

namespace Start
{
	/// <summary>Jobs on the game's text: the codex, keyword hovers; the story scene's text box.</summary>
	public static partial class Jobs
	{
		#region [Story]

		/// <summary>The text box of the transition scene.</summary>
		public static Visual.TextBox textBoxOf(TransitionScene.TransitionSceneHandler _handler) =>
			(Visual.TextBox)typeof(TransitionScene.TransitionSceneHandler).GetField("text_box", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_handler);

		#endregion

		#region [Codex and hover]

		/// <summary>A name of the enum (not a number), as typed: any case, '-' for '_'.</summary>
		static bool tryParseEnum<T>(string _name, out T _value) where T : struct, Enum =>
			Enum.TryParse(_name.Replace('-', '_'), true, out _value) && Enum.IsDefined(_value) && !int.TryParse(_name, out _);

		static T parseEnum<T>(string _name) where T : struct, Enum =>
			tryParseEnum(_name, out T value) ? value : throw new UsageException($"Unknown {typeof(T).Name} {_name}");

		/// <summary>The codex's class tabs (CodexRoleMenu.openInnocent ... openTraitor).</summary>
		static readonly RoleClassifications[] s_codex_tabs = { RoleClassifications.INNOCENT, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING, RoleClassifications.TRAITOR };

		/// <summary>
		/// A role's codex page: the codex's role selection lists each class tab's roles (CodexSelectionMenu.setUpClass, out
		/// of a region's lead: every role of the class), and the role's page is set up as CodexMenu.openPage sets it
		/// (CodexRolePage.setUpPage). Returns what the page's texts hold: name, classification, description, the extra
		/// descriptions and the credit (when shown). A role that no tab lists is refused.
		/// </summary>
		public static List<string> codexPage(Roles _role)
		{
			Boot.start();
			var made = Scenes.make(typeof(Codex.CodexSelectionMenu), typeof(Codex.CodexRolePage), typeof(JiggleButton));
			var (selection, page, close) = ((Codex.CodexSelectionMenu)made[0], (Codex.CodexRolePage)made[1], (JiggleButton)made[2]);
			try
			{
				Scenes.settle();
				selection.setUp(null, close, close, close, new GaldeRex.Maybe.Maybe<Regions>());
				if (!s_codex_tabs.Any(_tab => selection.setUpClass(_tab, new List<(JiggleButton, GaldeRex.Maybe.Maybe<JiggleButton>)>()).Contains(_role)))
					throw new UsageException($"The codex doesn't list {_role}");
				page.setUpPage(_role, new GaldeRex.Maybe.Maybe<CaseSnapshot>());
				Scenes.settle();
				TMPro.TMP_Text text(Component _owner, string _field) => Board.read<TMPro.TMP_Text>(_owner, _field);
				var texts = new List<string> { text(page, "name_text").text, text(page, "classification_text").text, Board.read<Codex.CodexPageText>(page, "main_description").getText().text };
				texts.AddRange(Board.read<List<Codex.CodexPageText>>(page, "extra_texts").Select(_t => _t.getText().text));
				if (text(page, "credit_text").gameObject.activeSelf) texts.Add(text(page, "credit_text").text);
				return texts;
			}
			finally { made.ForEach(_m => UnityEngine.Object.Destroy(_m.gameObject)); }
		}

		[Job("codex", "ROLE   a role's codex page (e.g. hitman), for a role that the codex lists: what its texts hold")]
		static void codex(string[] _args)
		{
			if (_args.Length != 1) throw new UsageException("codex ROLE");
			codexPage(parseEnum<Roles>(_args[0])).ForEach(Console.WriteLine);
		}

		/// <summary>The link a description writes for a keyword (Keywords, Alignments, RoleClassifications, LocationTypes or Roles), by the game's text.</summary>
		public static string keywordLink(string _name)
		{
			try
			{
				if (tryParseEnum(_name, out Keywords keyword)) return GameHandler.Text.getKeyword(keyword);
				if (tryParseEnum(_name, out Alignments alignment)) return GameHandler.Text.getKeyword(alignment);
				if (tryParseEnum(_name, out RoleClassifications classification)) return GameHandler.Text.getKeyword(classification);
				if (tryParseEnum(_name, out LocationTypes location)) return GameHandler.Text.giveRichText(GameHandler.Text.getLocationName(location), location);
				if (tryParseEnum(_name, out Roles role)) return GameHandler.Text.giveRichText(CaseHelper.createEmptyRole(role).name, role);
			}
			// the game writes no text for it (a role or location it doesn't make)
			catch (Exception e) when (e is NotImplementedException || e is ArgumentException) { throw new UsageException($"The game writes no keyword for {_name}: {e.Message}"); }
			throw new UsageException($"Unknown keyword {_name}");
		}

		/// <summary>
		/// The hovers over the links of a text, as the player brings them up (with a gamepad, the codex's inspect:
		/// ControllerKeySearchHandler finds the text's links and selects the first, TextLinksHandler opens a TextLinkHover
		/// over it; the next is reached by moving right). Returns each link's id and what its hover's text holds.
		/// </summary>
		public static List<(string id, string hover)> hovers(string _text)
		{
			Boot.start();
			var made = Scenes.make(typeof(TMPro.TextMeshProUGUI), typeof(Hover.ControllerKeySearchHandler));
			var (text, search) = ((TMPro.TMP_Text)made[0], (Hover.ControllerKeySearchHandler)made[1]);
			try
			{
				text.text = _text;
				Scenes.settle();
				var shown = new List<(string, string)>();
				search.setUpPageKeywordsLinks(new List<TMPro.TMP_Text> { text });
				// what each hover writes, read as it opens (with no gamepad in use, TextLinksHandler's next frame closes it)
				while (true)
				{
					var hover = Board.read<List<Hover.BaseHover>>(GameHandler.Links, "hoverers").Last();
					shown.Add((search.selected_keyword.link_info.GetLinkID(), Board.read<TMPro.TMP_Text>(hover, "text").text));
					if (search.selected_keyword.right_keyword == null) break;
					search.goRight();
				}
				GameHandler.Links.unselectAll();
				Scenes.settle(1f);
				return shown;
			}
			finally { made.ForEach(_m => UnityEngine.Object.Destroy(_m.gameObject)); }
		}

		[Job("keyword", "KEYWORD   a keyword's link as descriptions write it and the hover over it (e.g. ability, evil, meddler, hitman)")]
		static void keyword(string[] _args)
		{
			if (_args.Length != 1) throw new UsageException("keyword KEYWORD");
			Boot.start();
			string link = keywordLink(_args[0]);
			Console.WriteLine($"Link: {link}");
			foreach (var (id, hover) in hovers(link)) Console.WriteLine($"Hover {id}:\n{hover}");
		}

		#endregion
	}
}
