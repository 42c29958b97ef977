using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void bootWakesThePersistentObjectsWithAFreshState()
		{
			// a new process on an empty data folder: the boot exactly as the start does it, with nothing saved yet
			var folder = Path.Combine(Path.GetTempPath(), "boot-" + System.Guid.NewGuid().ToString("N"));
			var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
			info.ArgumentList.Add(typeof(Start.Program).Assembly.Location);
			info.ArgumentList.Add("boot");
			info.Environment[UnityEngine.Application.DATA_PATH_VARIABLE] = folder;
			using var process = Process.Start(info);
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal(0, process.ExitCode);
			Assert.Contains("Woke: SettingsHandler, SaveHandler, GameHandler, TransitionHandler, AudioHandler, LocalisationHandler", output);
			Assert.Contains("State: fresh, no lead", output);
		}
	}
}
