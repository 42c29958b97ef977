using System;
using System.IO;
using Start;
using Xunit;

namespace Game.Tests
{
	/// <summary>How the start ends: the exit code that a job sets, a command line that a job can't read, an exception of the game's.</summary>
	public class ProgramTests
	{
		[Fact]
		public void theStartEndsWithTheExitCodeThatTheJobSets()
		{
			// a form that nobody serves on this machine: the report is not sent
			Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", "http://127.0.0.1:9/");
			using var profile = new Profile();
			// The report can't be sent, and the job sets exit code 1 for that.
			try { Assert.Equal(1, Program.Main(new[] { "bugreport", "The clock rings twice", "clock", "1" })); }
			finally
			{
				// The job sets the exit code for the whole process; it is put back so the test run
				// itself doesn't end with 1.
				Environment.ExitCode = 0;
				Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", null);
			}
		}

		[Fact]
		public void aValueThatAJobCannotParseGivesTheUsageAndExitCode2() => Assert.Equal(2, Program.Main(new[] { "generate", "clock", "x" }));

		[Fact]
		public void anExceptionOfTheGamesIsPrintedAsUnitysConsolePrintsItAndGivesExitCode1()
		{
			// Restored in the finally, so later tests print to the real standard error.
			var error = Console.Error;
			var printed = new StringWriter();
			try
			{
				using var profile = new Profile(2);
				// thrown through the job: the alternative modes menu's Play in a region that isn't open
				Console.SetError(printed);
				// The Casino is not among Profile(2)'s regions, so its key is missing.
				Assert.Equal(1, Program.Main(new[] { "mode", "only-quirks", "casino" }));
				Assert.StartsWith("KeyNotFoundException: The given key 'CASINO' was not present in the dictionary.", printed.ToString());
				// logged by the engine in the game scene's Start, a case save that the game can't load; the job then finds no case
				Directory.CreateDirectory(Path.Combine(UnityEngine.Application.persistentDataPath, Jobs.CASE_SAVE_FOLDER));
				File.WriteAllText(Path.Combine(UnityEngine.Application.persistentDataPath, Jobs.CASE_SAVE_FOLDER, "broken.json"), "{\"version\":\"1.0.0\",\"data\":{\"board_roles\":[{}]}}");
				// The case is named without its .json extension.
				Assert.Equal(1, Program.Main(new[] { "load-case", "broken" }));
			}
			finally { Console.SetError(error); }
		}
	}
}
