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
			try
			{
				job.Invoke(null, new object[] { args.Skip(1).ToArray() });
				// what the job sets (a board with errors, a report not sent)
				return Environment.ExitCode;
			}
			catch (TargetInvocationException e) when (e.InnerException is UsageException || refusedByParsing(e.InnerException))
			{
				var usage = job.GetCustomAttribute<JobAttribute>();
				Console.Error.WriteLine(e.InnerException.Message);
				Console.Error.WriteLine($"Usage: Start [--save-dir DIR] {usage.name} {usage.usage}");
				return 2;
			}
		}

		/// <summary>A value of the command line that a job's own parsing refuses: .NET's Parse (a number, a name) threw it for the start's code.</summary>
		static bool refusedByParsing(Exception _e)
		{
			if (!(_e is FormatException || _e is OverflowException || _e is ArgumentException)) return false;
			var methods = new System.Diagnostics.StackTrace(_e).GetFrames().Select(f => f.GetMethod()).ToList();
			int own = methods.FindIndex(m => m?.DeclaringType?.Assembly is Assembly a && a != typeof(object).Assembly && a != typeof(Enumerable).Assembly);
			return own > 0 && methods[own].DeclaringType.Assembly == typeof(Program).Assembly && methods.Take(own).Any(m => m?.Name == "Parse");
		}
	}

	/// <summary>A wrong command line: its message is printed and the start ends with 2.</summary>
	public class UsageException : Exception { public UsageException(string _message) : base(_message) { } }
}
