using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Start
{
	/// <summary>Marks a job of the start: its name on the command line and a one-line usage.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JobAttribute : Attribute
	{
		public readonly string name, usage;
		public JobAttribute(string _name, string _usage) { name = _name; usage = _usage; }
	}

	/// <summary>
	/// The start: does Unity's part (the boot scene's objects, frames) and runs one job, chosen by the arguments,
	/// through the project's own entry points. Usage: Start [--save-dir DIR] JOB [ARGS...]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] _args)
		{
			var args = _args.ToList();
			int dir = args.IndexOf("--save-dir");
			if (dir >= 0 && dir + 1 < args.Count)
			{
				Environment.SetEnvironmentVariable(UnityEngine.Application.DATA_PATH_VARIABLE, System.IO.Path.GetFullPath(args[dir + 1]));
				args.RemoveRange(dir, 2);
			}
			var jobs = typeof(Program).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(m => m.GetCustomAttribute<JobAttribute>() != null).ToDictionary(m => m.GetCustomAttribute<JobAttribute>().name);
			if (args.Count == 0 || !jobs.TryGetValue(args[0], out var job))
			{
				Console.WriteLine("Usage: Start [--save-dir DIR] JOB [ARGS...]\nJobs:");
				foreach (var j in jobs.Values.OrderBy(j => j.GetCustomAttribute<JobAttribute>().name))
					Console.WriteLine($"  {j.GetCustomAttribute<JobAttribute>().name} {j.GetCustomAttribute<JobAttribute>().usage}");
				return args.Count == 0 ? 0 : 2;
			}
			// an exception of the game's that the engine logged in a frame (Start, Update, a coroutine), as Unity's console shows it
			int logged = 0;
			UnityEngine.LogCallback listen = (_condition, _trace, _type) => { if (_type == UnityEngine.LogType.Exception) logged++; };
			UnityEngine.Application.logMessageReceived += listen;
			try
			{
				int code;
				try
				{
					job.Invoke(null, new object[] { args.Skip(1).ToArray() });
					// what the job sets (a board with errors, a report not sent)
					code = Environment.ExitCode;
				}
				catch (TargetInvocationException e) when (e.InnerException is UsageException)
				{
					Console.Error.WriteLine(e.InnerException.Message);
					// refused after the game threw: the game's exception is what ended the job
					var usage = job.GetCustomAttribute<JobAttribute>();
					if (logged == 0) Console.Error.WriteLine($"Usage: Start [--save-dir DIR] {usage.name} {usage.usage}");
					code = 2;
				}
				catch (TargetInvocationException e)
				{
					// what the player's click or the job threw, logged as the player loop logs it
					UnityEngine.Debug.LogException(e.InnerException);
					code = 1;
				}
				try { leaveGame(); }
				catch (Exception e) { UnityEngine.Debug.LogException(e); }
				return logged > 0 ? 1 : code;
			}
			finally { UnityEngine.Application.logMessageReceived -= listen; }
		}

		/// <summary>
		/// A job that ends with the game scene open leaves it as the player leaves the game: the pause menu opened (its key,
		/// as the scene's input handler hands it on), its Quit clicked and confirmed; the game saves the run and its stats.
		/// </summary>
		static void leaveGame()
		{
			if (GameHandler.instance == null || GameHandler.instance.current_scene != GameHandler.game_scene) return;
			var pause = openPauseMenu();
			if (pause == null) { Console.WriteLine("\nThe pause menu doesn't open: the game is left as it stands."); return; }
			pause.checkQuitGame();
			Scenes.settle();
			var confirmation = Board.read<ConfirmationMenu>(pause, "confirmation_menu");
			Console.WriteLine($"\nLeaving the game: {Board.read<TMPro.TMP_Text>(confirmation, "confirmation_text").text} > yes");
			confirmation.comfirm();
			Scenes.settle();
		}

		/// <summary>The pause menu of the scene, opened as its key opens it (the scene's input handler hands the key on); null if the scene has none or it doesn't open.</summary>
		internal static PauseMenu openPauseMenu()
		{
			var handler = Scenes.find<ControllerSupport.BaseInputHandler>();
			var pause = handler == null ? null : Board.read<PauseMenu>(handler, "pause_menu");
			if (pause == null) return null;
			if (!pause.is_open) pause.onStartButton(() => { });
			Scenes.settle();
			return pause.is_open ? pause : null;
		}
	}

	/// <summary>A wrong command line: its message is printed and the start ends with 2.</summary>
	public class UsageException : Exception { public UsageException(string _message) : base(_message) { } }
}
