using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game's objects are singletons and the engine's loop is one per process: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class TestSetup
	{
		/// <summary>Points the player's data folder at a fresh folder of this test run before anything reads it, and seeds Unity's random.</summary>
		[ModuleInitializer]
		internal static void pointDataPathAtTempFolder()
		{
			// A new GUID each run keeps files saved by earlier runs from being read back.
			var folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// Set here because a module initializer runs before any test does.
			Environment.SetEnvironmentVariable(UnityEngine.Application.DATA_PATH_VARIABLE, folder);
			// the game's generators draw their seeds from Unity's random: a fixed seed makes every run of the tests alike
			UnityEngine.Random.InitState(20261210);
		}
	}
}
