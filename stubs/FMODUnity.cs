// Stand-in for FMOD for Unity (namespace FMODUnity), the integration that the game's audio code
// calls, which these machines lack. Silent: RuntimeManager hands out event instances that hold their
// state (see FMOD.cs), keeps the set of banks that were loaded, and the studio system's global
// parameters. EventReference is the serialized reference to an FMOD event (its GUID and path).
using System;
using System.Collections.Generic;
using FMOD.Studio;

namespace FMODUnity
{
	[Serializable]
	public struct EventReference : IEquatable<EventReference>
	{
		public FMOD.GUID Guid;
		public string Path;

		/// <summary>A reference that names no event: neither a GUID nor a path is set.</summary>
		public bool IsNull => Guid.IsNull && string.IsNullOrEmpty(Path);

		public bool Equals(EventReference _other) => Guid == _other.Guid && (Path ?? "") == (_other.Path ?? "");
		public override bool Equals(object _other) => _other is EventReference r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(Guid, Path ?? "");
		public override string ToString() => string.IsNullOrEmpty(Path) ? Guid.ToString() : $"{Guid} {Path}";
	}

	public static class RuntimeManager
	{
		static readonly HashSet<string> s_loaded_banks = new HashSet<string>();

		public static FMOD.Studio.System StudioSystem => default;

		/// <summary>Loading is immediate here, so every bank asked for has loaded.</summary>
		public static bool HaveAllBanksLoaded => true;

		/// <summary>A new silent instance of the event, stopped until it is started.</summary>
		public static EventInstance CreateInstance(EventReference _event) => new EventInstance(new EventInstance.State());

		public static void LoadBank(string _bank_name, bool _load_samples = false) => s_loaded_banks.Add(_bank_name);
		public static void UnloadBank(string _bank_name) => s_loaded_banks.Remove(_bank_name);
		public static bool HasBankLoaded(string _bank_name) => s_loaded_banks.Contains(_bank_name);
	}
}
