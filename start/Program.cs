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
				return 0;
			}
			catch (TargetInvocationException e) when (e.InnerException is UsageException u)
			{
				Console.Error.WriteLine(u.Message);
				return 2;
			}
		}
	}

	/// <summary>A wrong command line: its message is printed and the start ends with 2.</summary>
	public class UsageException : Exception { public UsageException(string _message) : base(_message) { } }
}
