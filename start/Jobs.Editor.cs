using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CaseCreation;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Save;
using LevelEditor;
using SavePrint;
using UnityEngine;

namespace Start
{
	/// <summary>Jobs of the tools around a case: the level editor, the bug report and the board print (SavePrint).</summary>
	public static partial class Jobs
	{
		#region [Scene objects]

		/// <summary>
		/// A scene object as Unity makes it: its serialized references to other objects filled (with <paramref name="_in_scene"/>
		/// or a blank child, as <see cref="Boot"/> does), then woken.
		/// </summary>
		static T createSceneObject<T>(params Component[] _in_scene) where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			var component = go.AddComponent<T>();
			var filled = new HashSet<Component>();
			// the object's own parts have their references too: filled three levels deep
			for (int depth = 0; depth < 3; depth++)
				foreach (var part in go.GetComponentsInChildren<MonoBehaviour>(true).Where(filled.Add).ToList())
				{
					DataLoader.createSerializedDefaults(part);
					Boot.fillReferences(part, _in_scene.ToList());
				}
			go.SetActive(true);
			return component;
		}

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

		/// <summary>
		/// Makes a case in the level editor as <see cref="LevelEditorManager"/> does (setUp for the type, then setBoard from
		/// the board's pieces and the wanted suspects), and returns the validators' errors, as the editor shows them.
		/// Items: ROLE@X,Y (a role on the board), LOCATION@X,Y (a location), +ROLE (a suspect that isn't on the board).
		/// </summary>
		public static (LevelEditorManager manager, List<string> errors) buildEditorCase(CaseType _type, Vector2Int _size, IEnumerable<string> _items)
		{
			Boot.start();
			// the manager alone: its references are the editor's UI, which the start doesn't make
			var manager = new GameObject(nameof(LevelEditorManager)).AddComponent<LevelEditorManager>();
			// setUp: the case of the type (the rest of setUp is the editor's UI)
			Case creating = _type switch
			{
				CaseType.CLOCK => new ClockCase(manager, _size),
				CaseType.CASINO => new CasinoCase(manager, _size),
				CaseType.DOCKS => new DocksCase(manager, _size),
				_ => throw new UsageException($"The level editor makes clock, casino and docks cases, not {_type}"),
			};
			typeof(LevelEditorManager).GetProperty(nameof(LevelEditorManager.creating_case)).SetValue(manager, creating);
			GameHandler.instance.setLevelEditorCase(creating, false);

			// the board's pieces, as LEBoardRole.setUpAsRole and LEBoardLocation.setUp make their facades
			var board = CaseHelper.getEmptyBoard(_size);
			var wanted = new HashSet<Roles>();
			foreach (var item in _items)
			{
				if (item.StartsWith("+"))
				{
					wanted.Add(Enum.TryParse<Roles>(item.Substring(1), true, out var suspect) ? suspect : throw new UsageException($"No role {item.Substring(1)}"));
					continue;
				}
				int at = item.IndexOf('@');
				if (at < 0) throw new UsageException($"Not an item ROLE@X,Y, LOCATION@X,Y or +ROLE: {item}");
				var pos = parsePosition(item.Substring(at + 1));
				if (pos.x < 0 || pos.y < 0 || pos.x >= _size.x || pos.y >= _size.y) throw new UsageException($"{pos} is not on a {_size.x}x{_size.y} board");
				string name = item.Substring(0, at);
				if (Enum.TryParse<Roles>(name, true, out var role))
				{
					var facade = CaseHelper.createEmptyRole(role);
					facade.setBoardPosition(pos);
					var chars = facade.getDisguiseCharacteristics(creating);
					if (chars.disguises && chars.disguise_as.is_some)
					{
						facade.setDisguise(CaseHelper.createEmptyRole(chars.disguise_as.value).maybe(), false);
						facade.setForcedDisguised(true);
					}
					board[pos] = facade.toEitherA<RoleData, LocationData>().maybe();
				}
				else if (Enum.TryParse<LocationTypes>(name, true, out var location))
				{
					board[pos] = location.createLocation(pos, new System.Random()).toEitherB<RoleData, LocationData>().maybe();
					if (creating is DocksCase docks && location == LocationTypes.DOCKS) docks.boat.position = pos;
				}
				else throw new UsageException($"No role or location {name}");
			}
			// LEBoardManager.calculateAddresses: roles numbered row after row
			int next = 1;
			foreach (var role in board.Where(b => b.Value.is_some && b.Value.value.is_a).OrderBy(b => b.Key.y * 10000 + b.Key.x))
				role.Value.value.maybe_a.value.setAddress(next++);

			// LevelEditorManager.setBoard: transformations veto suspects, some roles change the ratio
			var snap = creating.pregameSnap();
			var in_play = CaseHelper.getRolesInPlay(board).Select(r => r.Value).ToList();
			var class_mod = new Dictionary<RoleClassifications, int>();
			var vetoed = new List<Roles>();
			foreach (var role in in_play)
			{
				foreach (var transform in role.generation_constraint.getConstraintOfInterface<ITransformationGenerationConstraint>())
				{
					var transformed = transform.getRoleTransformed(role.role, snap);
					if (transformed.is_some) vetoed.Add(transformed.value);
				}
				foreach (var mod in role.generation_constraint.getConstraintOfInterface<IModifyEditorRatio>())
					class_mod.increaseOrCreateRange(mod.getModification());
			}
			// LESuspectList.updateList: the wanted suspects, the roles in play and their disguises, less the vetoed
			foreach (var role in in_play)
			{
				wanted.Add(role.role);
				if (role.getDisguise().is_some) wanted.Add(role.getDisguise().value.role);
			}
			var suspects = wanted.Where(r => !vetoed.Contains(r)).ToList();
			suspects.Sort();

			creating.setBoardFromLevelEditor(manager, board, class_mod);
			creating.setSuspectListFromLevelEditor(manager, suspects);

			// LevelEditorManager.onLevelUpdate: the ratio, the suspect list and the board are checked
			var ratio = createSceneObject<LERatio>();
			var errors = new List<string>();
			if (!ratio.updateRatio(creating.pregameSnap().classification_ratio)) errors.Add("Ratio: " + System.Text.RegularExpressions.Regex.Replace(ratio.GetComponentsInChildren<LEErrorMarker>(true).First().current_error.value, "<[^>]*>", ""));
			// the error as the editor's marker shows it, less its rich text
			string describe(ValidationError _e) => (_e.related_to.is_some ? _e.related_to.value + ": " : "") + System.Text.RegularExpressions.Regex.Replace(_e.error, "<[^>]*>", "");
			errors.AddRange(manager.checkSuspectList(suspects).Select(e => "Suspect list: " + describe(e)));
			errors.AddRange(manager.checkInPlayList().Select(e => "In play: " + describe(e)));
			errors.AddRange(manager.checkBoardPositioning().Select(e => "Board: " + describe(e)));
			errors.AddRange(manager.checkDisguiseErrors().Select(e => "Disguise: " + describe(e)));
			// the editor's buttons (save, play) are open only when nothing is wrong
			var buttons = createSceneObject<CanvasGroup>();
			buttons.interactable = errors.Count == 0;
			typeof(LevelEditorManager).GetField("button_group", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(manager, buttons);
			return (manager, errors);
		}

		/// <summary>The level file the editor writes ("./Build/EditorCase.level", beside the player: here in the data folder).</summary>
		public static string editor_level_file => Path.Combine(Application.persistentDataPath, "Build", "EditorCase.level");

		[Job("leveleditor", "REGION WxH ITEM... [play MOVE...]   a level editor case (clock, casino, docks; ITEM: ROLE@X,Y, LOCATION@X,Y, +ROLE) checked, saved, loaded and played")]
		static void leveleditor(string[] _args)
		{
			if (_args.Length < 2) throw new UsageException("leveleditor REGION WxH ITEM... [play MOVE...]");
			int play_at = Array.IndexOf(_args, "play");
			var items = _args.Skip(2).Take((play_at < 0 ? _args.Length : play_at) - 2);
			var moves = play_at < 0 ? new List<string>() : _args.Skip(play_at + 1).ToList();
			var (manager, errors) = buildEditorCase(parseRegion(_args[0]), parseSize(_args[1]), items);

			Console.WriteLine(manager.creating_case.pregameSnap().debugPrintExtra(manager.creating_case.quirk_markers));
			if (errors.Count > 0)
			{
				Console.WriteLine("The level editor finds errors:");
				errors.ForEach(e => Console.WriteLine("  " + e));
				Environment.ExitCode = 1;
				return;
			}
			Console.WriteLine("No errors: the case can be saved and played.");
			var loaded = saveAndLoadEditorCase(manager);
			Console.WriteLine($"Saved to and loaded from {editor_level_file}");
			// the editor's play button: CaseHandler starts a copy of the level editor's case in the game scene
			GameHandler.instance.setLevelEditorCase(loaded, false);
			moveToScene(GameHandler.game_scene);
			Board.play(moves);
		}

		/// <summary>LevelEditorManager.saveCase writes the level file beside the player ("./Build/"); it is read back as a case save.</summary>
		public static Case saveAndLoadEditorCase(LevelEditorManager _manager)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			string was = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Application.persistentDataPath);
			try { _manager.saveCase(); }
			finally { Directory.SetCurrentDirectory(was); }
			return Save.CaseSave.toCase(Save.CaseSave.loadCase(FileHandler.readFile(editor_level_file)));
		}

		#endregion

		#region [Bug report]

		/// <summary>
		/// Fills in the bug report menu and submits it as BugReporter does: the log queue and the save string go to
		/// BugReporterHelper.Send, which posts them to the form. Returns whether the form took it.
		/// </summary>
		public static bool submitBugReport(string _message)
		{
			Boot.start();
			// the pause menu's bug report menu in the game scene, else one made as a scene holds it; opened, the message typed
			var reporter = Scenes.find<BugReporter>() ?? (BugReporter)Scenes.make(typeof(BugReporter))[0];
			reporter.setInputDevice();
			reporter.openMenu();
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

		[Job("bugreport", "MESSAGE [REGION LEVEL]   a bug report (made during a tutorial case, if given) sent to the form: a form receiver on 127.0.0.1 started here, unless BUG_REPORT_FORM_URL is set")]
		static void bugreport(string[] _args)
		{
			if (_args.Length < 1) throw new UsageException("bugreport MESSAGE [REGION LEVEL]");
			// LogReports stands in the boot scene: it hears the logs from the boot on
			if (LogReports.instance == null) new GameObject(nameof(LogReports)).AddComponent<LogReports>();
			Boot.start();
			// a tutorial case in play, as the game scene starts it
			if (_args.Length >= 3) startTutorialRun(parseRegion(_args[1]), int.Parse(_args[2]));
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
			using var receiver = new FormStandIn.FormReceiver(_args.Length > 0 ? int.Parse(_args[0]) : 0);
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
			manager.fromString(input);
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
