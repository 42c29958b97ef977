using System;
using System.Linq;
using GaldeRex.Maybe;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EditorTests : IDisposable
	{
		/// <summary>
		/// "ROLE@x,y" places a piece on a tile; "+ROLE" adds a suspect with no tile, here the
		/// innocent kept out of play.
		/// </summary>
		static readonly string[] s_clock_board = { "PRIEST@0,1", "SCOUNDREL@2,1", "CRIME_SCENE@1,2", "+REPORTER" };

		/// <summary>A case made in the level editor stays the game's until the main menu: no other test plays it.</summary>
		public void Dispose() => GameHandler.instance?.resetLevelEditorCase();

		/// <summary>The level editor as the main menu opens it, with the items put on through its menus; the test leaves it for the main menu.</summary>
		static LevelEditor.LevelEditorManager editor(params string[] _items)
		{
			var manager = Jobs.openLevelEditor(CaseType.CLOCK, new Vector2Int(3, 3));
			foreach (var item in _items) Jobs.placeInEditor(manager, item);
			return manager;
		}

		/// <summary>
		/// The save and play buttons share this group, so its interactable flag shows whether both
		/// are open.
		/// </summary>
		static bool buttonsOpen(LevelEditor.LevelEditorManager _manager) => Board.read<CanvasGroup>(_manager, "button_group").interactable;

		[Fact]
		public void aLevelEditorCaseIsPutOnSavedAndPlayedThroughTheEditorsMenus()
		{
			try
			{
				var manager = editor(s_clock_board);
				Assert.Empty(Jobs.editorErrors(manager));
				Jobs.saveEditorCase(manager);
				// Read back from the file the editor wrote, not from the editor in memory.
				var saved = Save.CaseSave.toCase(Save.CaseSave.loadCase(GaldeRex.Save.FileHandler.readFile(Jobs.editor_level_file)));
				// Both lists are sorted, so only the set of suspects matters, not their order.
				Assert.Equal(new[] { Roles.PRIEST, Roles.REPORTER, Roles.SCOUNDREL }.OrderBy(r => r), saved.getSuspectList().OrderBy(r => r));

				manager.playCase();
				Scenes.settle();
				Assert.True(Board.play(new() { "investigate", "1" }, false).address_occupents[1].getIsInvestigated());
			}
			finally { Jobs.moveToScene(GameHandler.main_menu_scene); }
		}

		[Fact]
		public void aSuspectListWithNoInnocentOutOfPlayIsShownAndKeepsSaveAndPlayOff()
		{
			try
			{
				var manager = editor(s_clock_board.Take(3).ToArray());
				Assert.Equal("Suspect list: Must have at least 1 not in play Innocent role!", Assert.Single(Jobs.editorErrors(manager)));
				// Any editor error keeps the buttons shut.
				Assert.False(buttonsOpen(manager));
				// the last suspect that the list needs opens them
				Jobs.placeInEditor(manager, "+REPORTER");
				Assert.True(buttonsOpen(manager));
			}
			finally { Jobs.moveToScene(GameHandler.main_menu_scene); }
		}

		[Fact]
		public void theEditorOffersAPieceOnceAndATileTakesOne()
		{
			try
			{
				var manager = editor("PRIEST@0,1", "CRIME_SCENE@1,2");
				// A second Priest, a second crime scene and a role on a taken tile are all
				// refused.
				Assert.Throws<UsageException>(() => Jobs.placeInEditor(manager, "PRIEST@1,1"));
				Assert.Throws<UsageException>(() => Jobs.placeInEditor(manager, "CRIME_SCENE@2,2"));
				Assert.Throws<UsageException>(() => Jobs.placeInEditor(manager, "SCOUNDREL@0,1"));
				// Only the first Priest is on the board after the refused placements.
				Assert.Equal(Roles.PRIEST, Assert.Single(Board.read<LevelEditor.LEBoardManager>(manager, "board_manager").board.Values, p => p.is_a).maybe_a.value.facade.role);
			}
			finally { Jobs.moveToScene(GameHandler.main_menu_scene); }
		}

		[Fact]
		public void aBugReportDuringACasePostsTheLogAndTheSaveToTheForm()
		{
			using var receiver = new FormStandIn.FormReceiver();
			// The report is posted to the local receiver; the variable is cleared in finally.
			Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", receiver.url);
			try
			{
				// a fresh log, as a new process has: the report leaves the save out when the log is long
				if (LogReports.instance != null) UnityEngine.Object.Destroy(LogReports.instance.gameObject);
				new GameObject(nameof(LogReports)).AddComponent<LogReports>();
				// no game save: a tutorial replay saves nothing, so the report sends the case in play
				using var profile = new Profile();
				Jobs.startTutorial(CaseType.CLOCK, 1);

				Assert.True(Jobs.submitBugReport("The clock rings twice"));
				var form = receiver.forms.Last();
				// The form keys hold the report text, the log and the save string, in that order.
				Assert.Equal("The clock rings twice", form["entry.1866200198"]);
				Assert.Contains("Starting case from tutorial", form["entry.1937127967"]);
				// the save string reads back in the board print
				var (manager, _) = Jobs.createBoardPrint();
				manager.fromString(form["entry.862375495"]);
				Assert.Equal("CLOCK case, began.", Jobs.textOf(manager, "overarching"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", null);
				Jobs.moveToScene(GameHandler.main_menu_scene);
				// The save the report path may have written is removed so no other test loads it.
				Save.SaveHandler.instance.deleteSave();
			}
		}

		[Fact]
		public void aBugReportOfFiveCharactersOrAtTheMainMenuIsRefusedAtOnce()
		{
			using var profile = new Profile();
			try
			{
				Jobs.startTutorial(CaseType.CLOCK, 1);
				// Text this short keeps the Submit button shut, so the job throws rather than
				// posting.
				Assert.Contains("Submit button shut", Assert.Throws<UsageException>(() => Jobs.submitBugReport("bug")).Message);
				// the main menu holds no pause menu, so no bug report menu
				Jobs.moveToScene(GameHandler.main_menu_scene);
				Assert.Throws<UsageException>(() => Jobs.submitBugReport("The clock rings twice"));
			}
			finally { Jobs.moveToScene(GameHandler.main_menu_scene); }
		}

		[Fact]
		public void theBoardPrintShowsTheTilesOfACaseSaveAndExplainsOne()
		{
			Boot.start();
			var the_case = TutorialHelper.createTutorialCase(CaseType.CLOCK, 1, new System.Random(1));
			var (manager, tiles) = Jobs.createBoardPrint();
			manager.fromString(JsonUtility.ToJson(the_case.toSave()));

			Assert.Equal("CLOCK case, not began.", Jobs.textOf(manager, "overarching"));
			Assert.Equal("1 / Priest", Jobs.textOf(tiles[6], "text").Replace("\n", " / "));
			Assert.Equal("CRIME_SCENE", Jobs.textOf(tiles[13], "text"));
			Assert.Equal("X", Jobs.textOf(tiles[3], "text"));
			Assert.Contains("Innocent: 1", Jobs.textOf(manager, "ratio"));
			tiles[6].click();
			// Clicking tile 6 explains the tile at (0, 1), which holds the Priest at address 1.
			Assert.StartsWith("1 (0, 1): PRIEST | GOOD", Jobs.textOf(manager, "explain_tile"));
		}

		[Fact]
		public void theBoardPrintReadsAWholeSaveByItsCurrentCase()
		{
			Boot.start();
			var the_case = TutorialHelper.createTutorialCase(CaseType.CLOCK, 1, new System.Random(1));
			var state = GameHandler.State;
			state.current_case = the_case.toSave().maybe();
			try
			{
				var (manager, _) = Jobs.createBoardPrint();
				// The whole save is wrapped with its scene name, and the print finds the case
				// inside it.
				manager.fromString(JsonUtility.ToJson(new Save.SaveData("GameScene", state)));
				Assert.Equal("CLOCK case in scene GameScene, not began.", Jobs.textOf(manager, "overarching"));
			}
			finally { state.current_case = new Maybe<Save.CaseSave>(); }
		}

		[Fact]
		public void theBoardPrintOfANoteSaysThereIsNoCase()
		{
			var (manager, tiles) = Jobs.createBoardPrint();
			// A plain scene name, not JSON, is read as a report with no case.
			manager.fromString("MainMenuScene");
			Assert.Equal("No case in this report: MainMenuScene", Jobs.textOf(manager, "overarching"));
			Assert.All(tiles, t => Assert.Equal("", Jobs.textOf(t, "text")));
		}

		[Fact]
		public void aTileOffTheBoardPrintOrOfAReportWithoutACaseIsAUsageErrorAndACutSaveCantBeRead()
		{
			// Exit code 2 is a usage error: a tile off the board, or any tile when there is no
			// case.
			Assert.Equal(2, Program.Main(new[] { "boardprint", "MainMenuScene", "9,9" }));
			Assert.Equal(2, Program.Main(new[] { "boardprint", "MainMenuScene", "0,0" }));
			// A cut JSON string cannot be read and gives 1; the exit code is put back to 0 so the
			// test run does not keep it.
			try { Assert.Equal(1, Program.Main(new[] { "boardprint", "{\"case_type\":0,\"board_size\":{\"x\":3,\"y" })); }
			finally { Environment.ExitCode = 0; }
		}
	}
}
