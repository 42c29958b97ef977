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

		/// <summary>The codex's class tabs, as the roles page's tab buttons open them (a roles page opens at its Innocent tab).</summary>
		static readonly (RoleClassifications tab, Action<Codex.CodexRoleMenu> click)[] s_codex_tabs =
		{
			(RoleClassifications.INNOCENT, _m => _m.openInnocent()), (RoleClassifications.MEDDLER, _m => _m.openMeddler()),
			(RoleClassifications.UNDERLING, _m => _m.openUnderling()), (RoleClassifications.TRAITOR, _m => _m.openTraitor()),
		};

		/// <summary>A class tab's button clicked, unless its tab is open (the page opens at Innocent).</summary>
		static void openTab(Codex.CodexRoleMenu _menu, (RoleClassifications tab, Action<Codex.CodexRoleMenu> click) _tab)
		{
			if (_tab.tab == RoleClassifications.INNOCENT) return;
			_tab.click(_menu);
			Scenes.settle();
		}

		/// <summary>The page that the codex shows.</summary>
		static Codex.CodexPage codexPageOf(Codex.CodexMenu _codex) =>
			Board.read<GaldeRex.Maybe.Maybe<Codex.CodexPage>>(_codex, "open_page") is var page && page.is_some ? page.value : null;

		/// <summary>The roles that a roles page's tab lists, each with whether it is shown discovered (else greyed, and its click opens nothing).</summary>
		static List<(Codex.CodexSelection selection, Roles role, bool discovered)> codexListed(Codex.CodexRoleMenu _menu) =>
			Board.read<List<Codex.CodexSelection>>(Board.read<Codex.CodexSelectionMenu>(_menu, "codex_role_selection"), "selections")
				.Select(_s => (_s, (Roles)Board.read<int>(_s, "data"), Board.read<bool>(_s, "discovered"))).ToList();

		/// <summary>
		/// A role's codex page, from the main menu's codex: its roles page opened (as the stats menu's codex button opens
		/// it), the class tabs clicked until one lists the role, and the role clicked there: the codex picks the role's page
		/// (CodexMenu.openPage). Returns what the page's texts hold: name, classification, description, the extra descriptions
		/// and the credit (when shown). A role that no tab lists, or that it shows greyed (undiscovered), is refused.
		/// </summary>
		public static List<string> codexPage(Roles _role)
		{
			openMainMenu();
			var codex = Scenes.find<Codex.CodexMenu>();
			codex.openRoleMenuPage(true, RoleClassifications.INNOCENT);
			Scenes.settle();
			var menu = (Codex.CodexRoleMenu)codexPageOf(codex);
			var listed = s_codex_tabs.Select(_t => { openTab(menu, _t); return codexListed(menu).FirstOrDefault(_l => _l.role == _role); })
				.FirstOrDefault(_l => _l.selection != null).selection ?? throw new UsageException($"The codex doesn't list {_role}");
			listed.pressed();
			Scenes.settle();
			if (!(codexPageOf(codex) is Codex.CodexRolePage page)) throw new UsageException($"The codex shows {_role} greyed: this profile hasn't discovered it yet");
			TMPro.TMP_Text text(Component _owner, string _field) => Board.read<TMPro.TMP_Text>(_owner, _field);
			var texts = new List<string> { text(page, "name_text").text, text(page, "classification_text").text, Board.read<Codex.CodexPageText>(page, "main_description").getText().text };
			texts.AddRange(Board.read<List<Codex.CodexPageText>>(page, "extra_texts").Select(_t => _t.getText().text));
			if (text(page, "credit_text").gameObject.activeSelf) texts.Add(text(page, "credit_text").text);
			return texts;
		}

		/// <summary>
		/// A region's codex page, as the map's polaroid of the region opens it (its check): each class tab clicked, what it
		/// shows: its title, the class's description and discoveries, and the roles that it lists (greyed: undiscovered).
		/// </summary>
		public static List<string> codexRegionPage(Regions _region)
		{
			var map = mapFor("its regions' codex pages");
			(polaroidOf(map, _region) as MapRegionPolaroid ?? throw new UsageException($"The {_region} polaroid has no codex page")).onCheckRegion();
			Scenes.settle();
			var menu = (Codex.CodexRoleMenu)codexPageOf(Board.read<Codex.CodexMenu>(map, "codex"));
			var texts = new List<string>();
			foreach (var tab in s_codex_tabs)
			{
				openTab(menu, tab);
				var selection = Board.read<Codex.CodexSelectionMenu>(menu, "codex_role_selection");
				texts.Add($"\n[{Board.read<TMPro.TMP_Text>(selection, "title").text}]");
				texts.Add(Board.read<TMPro.TMP_Text>(Board.read<Codex.CodexClassInfo>(menu, "codex_class_info"), "description").text);
				texts.Add(string.Join(", ", codexListed(menu).Select(_l => _l.discovered ? _l.role.ToString() : $"{_l.role} (greyed)")));
			}
			return texts;
		}

		[Job("codex", "ROLE|REGION   a role's codex page (e.g. priest; a role that the codex lists and this profile has discovered), or a region's, as the map's polaroid of the region opens it (clock casino docks)")]
		static void codex(string[] _args)
		{
			if (_args.Length != 1) throw new UsageException("codex ROLE|REGION");
			(tryParseEnum(_args[0], out Roles role) ? codexPage(role) : codexRegionPage(parseRegion(_args[0]))).ForEach(Console.WriteLine);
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
