using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GaldeRex.Maybe;
using GaldeRex.Save;
using LevelEditor;
using SavePrint;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
	/// <summary>Jobs of the tools around a case: the level editor, the bug report and the board print (SavePrint).</summary>
	public static partial class Jobs
	{
		#region [Scene objects]

		/// <summary>Unity's synchronisation context: what an awaited task hands back runs on the main thread, in the frames.</summary>
		sealed class FrameContext : SynchronizationContext
		{
			readonly ConcurrentQueue<(SendOrPostCallback, object)> m_posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
			public override void Post(SendOrPostCallback _callback, object _state) => m_posted.Enqueue((_callback, _state));
			public void frame()
			{
				while (m_posted.TryDequeue(out var posted)) posted.Item1(posted.Item2);
				Engine.frame();
			}
		}

		#endregion

		#region [Level editor]

		static Vector2Int parsePosition(string _text)
		{
			var parts = _text.Split(',');
			if (parts.Length != 2 || !int.TryParse(parts[0], out int x) || !int.TryParse(parts[1], out int y)) throw new UsageException($"Not a position X,Y: {_text}");
			return new Vector2Int(x, y);
		}

		static Vector2Int parseSize(string _text)
		{
			var parts = _text.ToLowerInvariant().Split('x');
			if (parts.Length != 2 || !int.TryParse(parts[0], out int w) || !int.TryParse(parts[1], out int h)) throw new UsageException($"Not a board size WxH: {_text}");
			return new Vector2Int(w, h);
		}

		/// <summary>The level file the editor writes ("./Build/EditorCase.level", beside the player: here in the data folder).</summary>
		public static string editor_level_file => Path.Combine(Application.persistentDataPath, "Build", "EditorCase.level");

		static PointerEventData pointer(PointerEventData.InputButton _button) => new PointerEventData(EventSystem.current) { button = _button };

		/// <summary>
		/// The main menu's level editor button: the level editor scene, its set-up menu's region dropdown and board size
		/// sliders (as the scene holds them, Data/Scenes) set, then its Start button. Returns the editor that the menu made.
		/// </summary>
		public static LevelEditorManager openLevelEditor(CaseType _type, Vector2Int _size)
		{
			Boot.start();
			moveToScene(GameHandler.level_editor_scene);
			var set_up = Scenes.find<LESetUpMenu>();
			var dropdown = Board.read<TMPro.TMP_Dropdown>(set_up, "case_dropdown");
			string region = Board.read<RegionsSO>(set_up, "region_data")[StaticHelper.fromType(_type)].region_name;
			var offered = dropdown.options.Select(_o => _o.text).ToList();
			if (!offered.Contains(region)) throw new UsageException($"The level editor offers {string.Join(", ", offered)} in this profile, not {region}");
			dropdown.value = offered.IndexOf(region);
			foreach (var (name, size) in new[] { ("x_slider", _size.x), ("y_slider", _size.y) })
			{
				var slider = Board.read<UnityEngine.UI.Slider>(set_up, name);
				if (size < slider.minValue || size > slider.maxValue) throw new UsageException($"The level editor's sliders make boards of {slider.minValue} to {slider.maxValue} tiles a side, not {_size.x}x{_size.y}");
				slider.value = size;
			}
			set_up.startButton();
			Scenes.settle();
			return Scenes.find<LevelEditorManager>();
		}

		/// <summary>
		/// An item put in the editor as the player puts it: a click on its tile (left for a role, right for a location)
		/// opens the adder menu with what the editor offers there, and the piece is picked from it; +ROLE is picked from
		/// the adder menu that the suspect list's Add Suspect opens. A tile off the board or taken, or a piece that the menu
		/// doesn't offer, is refused.
		/// </summary>
		public static void placeInEditor(LevelEditorManager _manager, string _item)
		{
			var adder = Board.read<LEAdderMenu>(_manager, "adder_menu");
			if (_item.StartsWith("+"))
			{
				var suspect = parseEnum<Roles>(_item.Substring(1));
				Board.read<LESuspect>(Board.read<LESuspectList>(_manager, "suspect_list"), "add_suspect").onClick(pointer(PointerEventData.InputButton.Left));
				pick(adder, _i => _i.role.is_some && _i.role.value == suspect, $"{suspect} as a suspect");
				return;
			}
			int at = _item.IndexOf('@');
			if (at < 0) throw new UsageException($"Not an item ROLE@X,Y, LOCATION@X,Y or +ROLE: {_item}");
			var pos = parsePosition(_item.Substring(at + 1));
			var board = Board.read<LEBoardManager>(_manager, "board_manager");
			if (!board.empty_slots.TryGetValue(pos, out var slot)) throw new UsageException($"{pos} is not a tile of the {board.board_size.x}x{board.board_size.y} board");
			if (board.board.ContainsKey(pos)) throw new UsageException($"The tile {pos} is taken");
			string name = _item.Substring(0, at);
			if (tryParseEnum<Roles>(name, out var role))
			{
				slot.onClick(pointer(PointerEventData.InputButton.Left));
				pick(adder, _i => _i.role.is_some && _i.role.value == role, $"{role} on {pos}");
			}
			else if (tryParseEnum<LocationTypes>(name, out var location))
			{
				slot.onClick(pointer(PointerEventData.InputButton.Right));
				pick(adder, _i => _i.location.is_some && _i.location.value == location, $"{location} on {pos}");
			}
			else throw new UsageException($"No role or location {name}");
		}

		/// <summary>The adder menu's item of the piece, clicked once the menu is open; refused if the menu doesn't hold it.</summary>
		static void pick(LEAdderMenu _adder, Func<LEAdderItem, bool> _wanted, string _what)
		{
			Scenes.settle();
			var item = _adder.GetComponentsInChildren<LEAdderItem>(true).FirstOrDefault(_wanted);
			if (item == null)
			{
				_adder.closeMenu();
				throw new UsageException($"The level editor offers no {_what}");
			}
			item.onClick();
			Scenes.settle();
		}

		/// <summary>What the editor marks wrong: its ratio, its suspect list and each suspect, each piece of the board.</summary>
		public static List<string> editorErrors(LevelEditorManager _manager)
		{
			var errors = new List<string>();
			void marked(string _where, Maybe<string> _error)
			{
				if (_error.is_some) errors.Add(_where + ": " + System.Text.RegularExpressions.Regex.Replace(_error.value, "<[^>]*>", ""));
			}
			Maybe<string> marker(Component _owner) => Board.read<LEErrorMarker>(_owner, "error_marker").current_error;
			var list = Board.read<LESuspectList>(_manager, "suspect_list");
			marked("Ratio", marker(Board.read<LERatio>(_manager, "ratio")));
			marked("Suspect list", marker(list));
			foreach (var suspect in Board.read<Dictionary<Roles, LESuspect>>(list, "current_suspects")) marked($"Suspect {suspect.Key}", suspect.Value.error_string);
			foreach (var piece in Board.read<LEBoardManager>(_manager, "board_manager").board.Where(_p => _p.Value.is_a))
				marked($"{piece.Value.maybe_a.value.facade.role} {piece.Key}", marker(piece.Value.maybe_a.value));
			return errors;
		}

		/// <summary>The editor's Save button: LevelEditorManager.saveCase writes the level file beside the player ("./Build/").</summary>
		public static void saveEditorCase(LevelEditorManager _manager)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			string was = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Application.persistentDataPath);
			try { _manager.saveCase(); }
			finally { Directory.SetCurrentDirectory(was); }
		}

		[Job("leveleditor", "REGION WxH ITEM... [play MOVE...]   the level editor (clock, casino, docks as the profile has them; 3x3 to 5x5): each ITEM (ROLE@X,Y, LOCATION@X,Y, +ROLE a suspect not in play) put on through its menus, its errors shown, saved with its Save button and played with its Play button")]
		static void leveleditor(string[] _args)
		{
			if (_args.Length < 2) throw new UsageException("leveleditor REGION WxH ITEM... [play MOVE...]");
			int play_at = Array.IndexOf(_args, "play");
			var manager = openLevelEditor(parseCaseType(_args[0]), parseSize(_args[1]));
			foreach (var item in _args.Skip(2).Take((play_at < 0 ? _args.Length : play_at) - 2)) placeInEditor(manager, item);

			Console.WriteLine(manager.creating_case.pregameSnap().debugPrintExtra(manager.creating_case.active_quirks.Select(_q => _q.quirk_type).ToList()));
			var errors = editorErrors(manager);
			Console.WriteLine(errors.Count == 0 ? "The level editor shows no errors." : "The level editor shows errors:\n  " + string.Join("\n  ", errors));
			// the Save and Play buttons are open only when LEBoardManager.checkBoard, the suspect list and the ratio allow
			if (!Board.read<CanvasGroup>(manager, "button_group").interactable) throw new UsageException("The level editor's Save and Play buttons are off: the case can't be saved or played.");
			saveEditorCase(manager);
			Console.WriteLine($"Saved to {editor_level_file}");
			if (play_at < 0) return;
			manager.playCase();
			Scenes.settle();
			Board.play(_args.Skip(play_at + 1).ToList());
		}

		#endregion

		#region [Bug report]

		/// <summary>
		/// The bug report menu where the game holds it: the pause menu of the scene the game stands at, opened as the
		/// Escape key opens it (the scene's input handler hands it to PauseMenu.onStartButton), then its bug report button.
		/// The menu is filled in and submitted as BugReporter does: the log queue and the save string go to
		/// BugReporterHelper.Send, which posts them to the form. Returns whether the form took it. A scene without a
		/// pause menu that holds a bug report menu (the main menu) refuses it.
		/// </summary>
		public static bool submitBugReport(string _message)
		{
			Boot.start();
			var pause = Scenes.find<PauseMenu>();
			var reporter = pause == null ? null : Board.read<BugReporter>(pause, "bug_reporter_menu");
			if (reporter == null) throw new UsageException($"The {GameHandler.instance.current_scene} holds no pause menu with a bug report menu: a report is made during a case (REGION LEVEL)");
			if (!pause.is_open) pause.onStartButton(() => { });
			Scenes.settle();
			pause.openNewMenu(reporter);
			Scenes.settle();
			Board.read<TMPro.TMP_InputField>(reporter, "bug_description").text = _message;
			reporter.checkSubmitInteractability();
			if (!Board.read<JiggleButton>(reporter, "submit_button").interactable)
				throw new UsageException($"The bug report menu keeps its Submit button shut for \"{_message}\": it sends a description longer than 5 characters");

			bool? sent = null;
			void listen(string _log, string _trace, LogType _type)
			{
				if (_log == "Send Debug Message Success") sent = true;
				else if (_log.StartsWith("Failed to send debug message") || _log.StartsWith("Something went wrong sending bug report")) sent = false;
			}
			var context = new FrameContext();
			var was = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(context);
			Application.logMessageReceived += listen;
			try
			{
				reporter.submitBugReport();
				var until = DateTime.UtcNow.AddSeconds(20);
				while (sent == null && DateTime.UtcNow < until) { context.frame(); Thread.Sleep(5); }
				for (int i = 0; i < 30; i++) context.frame();
			}
			finally
			{
				Application.logMessageReceived -= listen;
				SynchronizationContext.SetSynchronizationContext(was);
			}
			return sent == true;
		}

		[Job("bugreport", "MESSAGE [REGION LEVEL]   a bug report made from the pause menu of the scene the game stands at (a tutorial case's, if given; the main menu holds none) and sent to the form: a form receiver on 127.0.0.1 started here, unless BUG_REPORT_FORM_URL is set")]
		static void bugreport(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("bugreport MESSAGE [REGION LEVEL]");
			// LogReports stands in the boot scene: it hears the logs from the boot on
			if (LogReports.instance == null) new GameObject(nameof(LogReports)).AddComponent<LogReports>();
			Boot.start();
			// a tutorial case in play, as the game scene starts it; else the main menu, where the game opens
			if (_args.Length >= 3) startTutorial(parseCaseType(_args[1]), parseNumber(_args[2]));
			else moveToScene(GameHandler.main_menu_scene);
			FormStandIn.FormReceiver receiver = null;
			if (Environment.GetEnvironmentVariable("BUG_REPORT_FORM_URL") == null)
			{
				receiver = new FormStandIn.FormReceiver();
				Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", receiver.url);
			}
			try
			{
				Console.WriteLine($"Posting to {Environment.GetEnvironmentVariable("BUG_REPORT_FORM_URL")}");
				bool sent = submitBugReport(_args[0]);
				Console.WriteLine(sent ? "The form took the report." : "The report was not sent.");
				if (receiver != null)
					foreach (var form in receiver.forms)
						foreach (var field in form) Console.WriteLine($"{field.Key}: {field.Value}");
				if (!sent) Environment.ExitCode = 1;
			}
			finally
			{
				if (receiver != null)
				{
					Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", null);
					receiver.Dispose();
				}
			}
		}

		[Job("formreceiver", "[PORT]   runs the stand-in bug report form on 127.0.0.1 and prints each report it takes, until stopped")]
		static void formreceiver(string[] _args)
		{
			int port = 0;
			if (_args.Length > 0 && !(int.TryParse(_args[0], out port) && port >= 0 && port <= 65535)) throw new UsageException($"Not a port (0-65535): {_args[0]}");
			FormStandIn.FormReceiver listening;
			try { listening = new FormStandIn.FormReceiver(port); }
			catch (System.Net.Sockets.SocketException e)
			{
				Console.Error.WriteLine($"Can't listen on 127.0.0.1:{port}: {e.Message}");
				Environment.ExitCode = 1;
				return;
			}
			using var receiver = listening;
			receiver.received += f => Console.WriteLine(string.Join("\n", f.Select(kv => $"{kv.Key}: {kv.Value}")) + "\n");
			Console.WriteLine($"Listening: export BUG_REPORT_FORM_URL={receiver.url}");
			Thread.Sleep(Timeout.Infinite);
		}

		#endregion

		#region [Board print]

		/// <summary>The board print tool as its scene holds it: the manager and its tiles, a square of 6 by 6 (the largest board fits).</summary>
		public static (SimulatedBoardManager manager, List<SimulatedBoardTile> tiles) createBoardPrint()
		{
			Boot.start();
			var manager = (SimulatedBoardManager)Scenes.make(typeof(SimulatedBoardManager))[0];
			return (manager, Board.read<List<SimulatedBoardTile>>(manager, "tiles"));
		}

		public static string textOf(Component _owner, string _field) => System.Text.RegularExpressions.Regex.Replace(
			((TMPro.TMP_Text)_owner.GetType().GetField(_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(_owner)).text, "<[^>]*>", "");

		[Job("boardprint", "FILE|STRING [X,Y]   the board print (SavePrint) of a bug report's save string, and a tile's explanation")]
		static void boardprint(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("boardprint FILE|STRING [X,Y]");
			string input = File.Exists(_args[0]) ? File.ReadAllText(_args[0]) : _args[0];
			var (manager, tiles) = createBoardPrint();
			try { manager.fromString(input); }
			catch (ArgumentException e) when (e.TargetSite?.DeclaringType == typeof(JsonUtility))
			{
				// JsonUtility refuses a text that isn't whole JSON, as Unity's does
				Console.Error.WriteLine($"Can't read {_args[0]} as a save: {e.Message}");
				Environment.ExitCode = 1;
				return;
			}
			Console.WriteLine(textOf(manager, "overarching"));
			for (int i = 0; i < tiles.Count; i++)
			{
				string text = textOf(tiles[i], "text");
				if (text != "" && text != "X") Console.WriteLine($"({i % 6}, {i / 6}): {text.Replace("\n", " / ")}");
			}
			Console.WriteLine("\n" + textOf(manager, "overview"));
			Console.WriteLine("\nRatio: " + textOf(manager, "ratio"));
			if (_args.Length > 1)
			{
				var pos = parsePosition(_args[1]);
				if (pos.x < 0 || pos.y < 0 || pos.x >= 6 || pos.y >= 6) throw new UsageException($"No tile at {_args[1]}: the board print's tiles are 0-5,0-5");
				var tile = tiles[pos.y * 6 + pos.x];
				// the tiles take clicks once a case is set on them
				if (Board.read<Action<Vector2Int>>(tile, "on_click") == null) throw new UsageException($"No tile to explain: {textOf(manager, "overarching")}");
				tile.click();
				Console.WriteLine($"\nTile {pos}:\n" + textOf(manager, "explain_tile"));
			}
		}

		#endregion
	}
}
