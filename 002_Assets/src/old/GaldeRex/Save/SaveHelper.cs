

using System.Linq;

using System.IO;
using UnityEngine;

namespace GaldeRex
{
namespace Save
{
	public static class SaveHelper
	{
		/// <summary>
		/// INVALID means older than the earliest valid version. UNSAFE means at least valid but
		/// older than the earliest safe version. SAFE means at least the earliest safe version.
		/// </summary>
		public enum SaveVersionState
		{
			INVALID,
			UNSAFE,
			SAFE,
		}

		/// <summary>
		/// The same version is passed as both bounds, so this is true only when the save is at
		/// least the earliest safe version.
		/// </summary>
		public static bool isSaveVersionSafe(this string _version_number, string _earliest_safe_verion = "current")
		{
			return SaveHelper.getSaveVersionState(_version_number, _earliest_safe_verion, _earliest_safe_verion) == SaveVersionState.SAFE;
		}

		//If version invalid then user needs to be warned or the save needs to be changed in some way, such as adding defaults.
		public static bool isSaveVersionInvalid(this string _version_number, string _earliest_valid_version = "current")
		{
			// The safe bound is Application.version, but only INVALID matters here, so it does not
			// affect the result.
			return SaveHelper.getSaveVersionState(_version_number, _earliest_valid_version, "current") == SaveVersionState.INVALID;
		}

		public static SaveVersionState getSaveVersionState(this string _version_number, string _earliest_valid_version = "current", string _earliest_safe_version = "current")
		{
			// "current" is a sentinel that resolves to the running Application.version.
			string earliest_valid_version = _earliest_valid_version == "current" ? Application.version : _earliest_valid_version;
			string earliest_safe_version = _earliest_safe_version == "current" ? Application.version : _earliest_safe_version;

			// Versions compare numerically section by section, so "1.10" is newer than "1.9".
			string[] earliest_valid_ts = earliest_valid_version.Split ('.');
			string[] earliest_safe_ts = earliest_safe_version.Split ('.');
			string[] save_ts = _version_number.Split ('.');

			int current_index = 0;
			bool can_be_invalid = true; // stops the invalid checks after it is false. Needed because either valid or unsafe can exit the method before the end.
			// Example: save "1.2.0", valid "1.1", safe "1.3". Section 0 ties everywhere. In
			// section 1, valid 1 < save 2 stops the invalid checks, and safe 3 > save 2 returns
			// UNSAFE.
			foreach (string safe_section in earliest_safe_ts) {
				int safeValue = int.Parse (safe_section); // format checked outside this method

				// Once the valid version runs out of sections, later sections can no longer make
				// the save invalid.
				can_be_invalid = can_be_invalid && (earliest_valid_ts.Length > current_index);

				int validValue = can_be_invalid ? int.Parse (earliest_valid_ts [current_index]) : 0;

				try {
					// A save with fewer sections than the safe version, or a non-numeric section,
					// lands in the catch.
					int saveValue = int.Parse (save_ts [current_index]);

					if (can_be_invalid && validValue > saveValue)
						return SaveVersionState.INVALID;

					if (can_be_invalid && validValue < saveValue) // should only be needed on the first run as it disables valid checkes
						can_be_invalid = false;


					if (safeValue > saveValue)
						return SaveVersionState.UNSAFE;

					if (safeValue < saveValue)
						return SaveVersionState.SAFE;

				} catch (System.Exception) { // SaveTS[i] can fail if too short, OR being null
					// Still tied with the valid version, so a missing section counts as older. For
					// example, save "1" against valid "1.0" is INVALID.
					if (can_be_invalid)
						return SaveVersionState.INVALID;

					return SaveVersionState.UNSAFE;
				}

				current_index++;
			}

			// Every section matched the safe version. Extra save sections beyond its length are
			// never read.
			return SaveVersionState.SAFE;
		}

		public static bool isSaveSafe<T>(this SaveFile<T> _save_file, string _earliest_safe_verion = "current")
		{
			return _save_file.version.isSaveVersionSafe (_earliest_safe_verion);
		}

		//If version invalid then user needs to be warned or the save needs to be changed in some way, such as adding defaults.
		public static bool isSaveInvalid<T>(this SaveFile<T> _save_file, string _earliest_valid_version = "current")
		{
			return _save_file.version.isSaveVersionInvalid (_earliest_valid_version);
		}

		public static SaveVersionState getSaveVersionState<T>(this SaveFile<T> _save_file, string _earliest_valid_version = "current", string _earliest_safe_version = "current")
		{
			return _save_file.version.getSaveVersionState (_earliest_valid_version, _earliest_safe_version);
		}

		public static string getNextFileName(string _path, string _file_name_base, string _extension, bool _persistent_data = true)
		{
			return getNextFileName (FileHandler.getFilesInDirectory (_path, _extension, false, _persistent_data), _file_name_base, _extension);
		}

		/// <summary>
		/// Names must be bare file names with extension, since they are compared exactly with base
		/// + index + extension.
		/// </summary>
		public static string getNextFileName(string[] _current_save_file_names, string _file_name_base, string _extension)
		{
			int last_index = 0;
			string next_file_name = _file_name_base + last_index;

			// Example: with "save0.sav" and "save1.sav" present, this returns "save2.sav". The
			// first pass re-checks index 0 before counting up.
			while (_current_save_file_names.Contains (next_file_name + _extension)) {
				next_file_name = _file_name_base + last_index;
				last_index++;
			}

			return next_file_name + _extension;
		}

		/// <summary>
		/// Consumes characters until the text read so far ends with _read_until, and returns
		/// everything read including that terminator. At end of stream, it returns all that was
		/// read. For example, reading "ab;cd" until ";" returns "ab;" and leaves "cd" in the
		/// reader.
		/// </summary>
		public static string readUntil(StreamReader _reader, string _read_until)
		{
			string ret = "";
			int after_length = _read_until.Length;

			int read = _reader.Read ();

			// This first fills the buffer to the terminator's length. After that, only the tail is
			// compared.
			while (read != -1 && ret.Length < after_length) {
				ret += (char)read;

				if (ret == _read_until) {
					return ret;
				}

				read = _reader.Read ();
			}

			while (read != -1) {
				ret += (char)read;

				if (ret.Substring (ret.Length - after_length, after_length) == _read_until) {
					return ret;
				}

				read = _reader.Read ();
			}

			return ret;
		}
	}
}
}
