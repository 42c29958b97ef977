using System;
using Start;
using Xunit;

namespace Game.Tests
{
	/// <summary>How the start ends: the exit code that a job sets, and a command line that a job can't read.</summary>
	public class ProgramTests
	{
		[Fact]
		public void theStartEndsWithTheExitCodeThatTheJobSets()
		{
			try
			{
				// the level editor finds errors on this board
				Assert.Equal(1, Program.Main(new[] { "leveleditor", "clock", "3x3", "PRIEST@0,1" }));
			}
			finally
			{
				Environment.ExitCode = 0;
				// the editor's case stays the game's until the main menu: no other test plays it
				GameHandler.instance.resetLevelEditorCase();
			}
		}

		[Fact]
		public void aValueThatAJobCannotParseGivesTheUsageAndExitCode2() => Assert.Equal(2, Program.Main(new[] { "formreceiver", "x" }));
	}
}
