/*
 * Saves any serializable value as JSON through Unity's JsonUtility, optionally wrapped in SaveFile
 * so the app version is stored with it, and loads single files or every file of one extension
 * back. Methods whose names lack "Set" resolve the path under Application.persistentDataPath and
 * end up in a Set variant, which takes the path as given. Version checks read the stored version
 * string straight from the file text and pass it to SaveHelper for classification. Loads return an
 * empty Maybe, or skip the file, on failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using System.IO;
using UnityEngine;
using GaldeRex.Maybe;

namespace GaldeRex.Save.Json
{
    public static class JsonSaveHandler
    {
        public static SaveHelper.SaveVersionState getSaveVersionStateOfSetFile(string _file_path_and_name, string _earliest_valid_version = "current", string _earliest_safe_version = "current")
        { return SaveHelper.getSaveVersionState(JsonSaveHandler.getSaveVersionOfSetFile(_file_path_and_name), _earliest_valid_version, _earliest_safe_version); }
        public static SaveHelper.SaveVersionState getSaveVersionStateOfFile(string _file_path_and_name, string _earliest_valid_version = "current", string _earliest_safe_version = "current")
        { return SaveHelper.getSaveVersionState(JsonSaveHandler.getSaveVersionOfFile(_file_path_and_name), _earliest_valid_version, _earliest_safe_version); }

        /// <summary>
        /// The same version is passed as both the valid and the safe limit, and only a SAFE result
        /// counts.
        /// </summary>
        public static bool isSaveSafe(string _file_path_and_name, string _earliest_safe_version = "current")
        { return JsonSaveHandler.getSaveVersionStateOfFile(_file_path_and_name, _earliest_safe_version, _earliest_safe_version) == SaveHelper.SaveVersionState.SAFE; }

        public static bool isSetSaveSafe(string _file_path_and_name, string _earliest_safe_version = "current")
        { return JsonSaveHandler.getSaveVersionStateOfSetFile(_file_path_and_name, _earliest_safe_version, _earliest_safe_version) == SaveHelper.SaveVersionState.SAFE; }

        public static bool isSaveInvalid(string _file_path_and_name, string _earliest_valid_version = "current")
        { return JsonSaveHandler.getSaveVersionStateOfFile(_file_path_and_name, _earliest_valid_version, _earliest_valid_version) == SaveHelper.SaveVersionState.INVALID; }

        public static bool isSetSaveInvalid(string _file_path_and_name, string _earliest_valid_version = "current")
        { return JsonSaveHandler.getSaveVersionStateOfSetFile(_file_path_and_name, _earliest_valid_version, _earliest_valid_version) == SaveHelper.SaveVersionState.INVALID; }

        public static string getSaveVersionOfFile(string _file_path_and_name)
        {
            return getSaveVersionOfSetFile(Application.persistentDataPath + "/" + _file_path_and_name);
        }

        public static string getSaveVersionOfSetFile(string _file_path_and_name)
        {
            // A missing file gives "", as does any read or parse failure below.
            if (!File.Exists(_file_path_and_name)) { return ""; }

            try
            {
                using (StreamReader reader = new StreamReader(_file_path_and_name))
                {
                    // Relies on the version key being followed by a string value and a comma, as
                    // in JSON written with the SaveFile wrapper, where version is declared before
                    // data.
                    SaveHelper.readUntil(reader, "version\":");
                    string str = SaveHelper.readUntil(reader, "\",");
                    // The version is the text between the first two double quotes of that chunk.
                    // With no quote, the length goes negative, Substring throws, and the catch
                    // returns "".
                    int index = str.IndexOf('"') + 1;
                    str = str.Substring(index, str.IndexOf('"', index) - index);
                    return str;
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load save file: {_file_path_and_name} due to error: {e}");
                return "";
            }
        }

        public static bool SaveDataToSetFolderAndNewFile<T>(this T _data, string _file_name, string _extension, string _path_to_save = "/", bool _use_save_file = true)
        {
            // getNextFileName gets false here, while SaveDataToNewFile, which saves under
            // persistent data, passes true.
            return _data.SaveDataToSetFolder(SaveHelper.getNextFileName(_path_to_save, _file_name, _extension, false), _path_to_save, _use_save_file);
        }

        public static bool SaveDataToNewFile<T>(this T _data, string _file_name, string _extension, string _path_to_save = "", bool _use_save_file = true)
        {
            return _data.SaveData(SaveHelper.getNextFileName(_path_to_save, _file_name, _extension, true), _path_to_save, _use_save_file);
        }

        public static bool SaveData<T>(this T _data, string _file_name, string _path_to_save = "", bool _use_save_file = true)
        {
            // The file name is appended to the folder without a separator, so a non-empty
            // _path_to_save must end with "/".
            return _data.SaveDataToSetFolder(_file_name, Application.persistentDataPath + "/" + _path_to_save, _use_save_file);
        }

        public static bool SaveDataToSetFolder<T>(this T _data, string _file_name, string _path_to_save = "/", bool _use_save_file = true)
        {
            // This check is outside the try, so a non-serializable type throws to the caller
            // instead of returning false.
            if (!typeof(T).IsSerializable) { throw new System.ArgumentException("Cannot save none serializable data! In SaveHandler.SaveData()"); }

            try
            {
                Directory.CreateDirectory(_path_to_save);

                // The wrapper adds the version field that getSaveVersionOfSetFile looks for; raw
                // JSON has none.
                string json = _use_save_file ? JsonUtility.ToJson(new SaveFile<T>(_data)) : JsonUtility.ToJson(_data);
                // File.Create overwrites any existing file of that name.
                using (StreamWriter writer = new StreamWriter(File.Create(_path_to_save + _file_name)))
                { writer.Write(json); }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to save file: {_file_name} due to error: {e}");
                return false;
            }
        }

        public static Maybe<T> LoadData<T>(string _file_path_and_name, bool _used_save_file = true)
        {
            return LoadDataFromSetFolder<T>(Application.persistentDataPath + "/" + _file_path_and_name, _used_save_file);
        }

        public static List<T> LoadAllData<T>(string _path, string _extension, bool _used_save_file = true)
        {
            return LoadAllDataFromSetFolder<T>(Application.persistentDataPath + "/" + _path, _extension, _used_save_file);
        }

        public static Maybe<T> LoadDataFromSetFolder<T>(string _file_path_and_name, bool _used_save_file = true)
        {
            if (!File.Exists(_file_path_and_name)) { return new Maybe<T>(); }

            try
            {
                using (StreamReader reader = new StreamReader(_file_path_and_name))
                {
                    string json = reader.ReadToEnd();
                    // _used_save_file must match the setting used when saving, since wrapped and
                    // raw JSON have different shapes.
                    return _used_save_file ? JsonUtility.FromJson<SaveFile<T>>(json).data.maybe() : JsonUtility.FromJson<T>(json).maybe();
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load save file: {_file_path_and_name} due to error: {e}");
                return new Maybe<T>();
            }
        }

        public static List<T> LoadAllDataFromSetFolder<T>(string _path, string _extension, bool _used_save_file = true)
        {
            if (!Directory.Exists(_path)) { return new List<T>(); }

            List<T> result = new List<T>();
            try
            {
                // Only the top folder is searched, not its subfolders.
                string[] files = Directory.GetFiles(_path, "*" + _extension);
                foreach (string file in files)
                {
                    // Each file has its own try, so one unreadable or malformed file is logged and
                    // skipped while the rest still load.
                    try
                    {
                        using (StreamReader reader = new StreamReader(file))
                        {
                            string json = reader.ReadToEnd();
                            T loaded_file = _used_save_file ? JsonUtility.FromJson<SaveFile<T>>(json).data : JsonUtility.FromJson<T>(json);
                            result.Add(loaded_file);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError($"Failed to load save file: {file} due to error: {e}");
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load save file: {_path} due to error: {e}");
                // Files loaded before the failure are still returned.
                return result;
            }
        }


        //************************************** Easy-Buttons **************************************//

        public static T TryLoad<T>(string _file_path, Func<T> _default_constructor)
        {
            // Reads the wrapped format under persistent data; a missing file or failed load calls
            // _default_constructor instead.
            Maybe<T> data = JsonSaveHandler.LoadData<T>(_file_path);
            if (data.is_some) { return data.value; }
            Debug.Log($"Failed to load file at {_file_path}. Setting default values instead");
            return _default_constructor();
        }

        public static T TryLoad<T, T2>(string _file_path, Func<T2,T> _converter, Func<T> _default_constructor)
        {
            // The file is read as T2, and only a successful load is passed through _converter to
            // produce T.
            Maybe<T2> data = JsonSaveHandler.LoadData<T2>(_file_path);
            if (data.is_some) { return _converter(data.value); }
            Debug.Log($"Failed to load file at {_file_path}. Setting default values instead");
            return _default_constructor();
        }
    }
}
