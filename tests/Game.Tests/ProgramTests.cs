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
			// a form that nobody serves on this machine: the report is not sent
			Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", "http://127.0.0.1:9/");
			try { Assert.Equal(1, Program.Main(new[] { "bugreport", "The clock rings twice", "clock", "1" })); }
			finally
			{
				Environment.ExitCode = 0;
				Environment.SetEnvironmentVariable("BUG_REPORT_FORM_URL", null);
			}
		}

		[Fact]
		public void aValueThatAJobCannotParseGivesTheUsageAndExitCode2() => Assert.Equal(2, Program.Main(new[] { "formreceiver", "x" }));
	}
}
