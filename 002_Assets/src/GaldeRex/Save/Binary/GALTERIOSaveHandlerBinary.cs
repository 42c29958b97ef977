/*
 * Writes values of any serializable type to files with BinaryFormatter and reads them back, either
 * wrapped in a SaveFile<T> that also carries a version string or bare. Each method that takes a
 * relative path prefixes Application.persistentDataPath and a slash, then hands off to its
 * SetFolder counterpart, which takes a full path. Every read builds its formatter through
 * saveFormatter, whose SaveTypesBinder resolves only types reachable from the expected root type.
 * In the file readers, a rejected type throws inside the try block, so the caller gets an empty
 * Maybe, an empty string or a shorter list, plus a logged error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using GaldeRex.Maybe;

namespace GaldeRex.Save.Binary
{
    public static class BinarySaveHandler
    {
        public static string getSaveVersionOfFile<T>(string _file_path_and_name)
        {
            return getSaveVersionOfSetFile<T>(Application.persistentDataPath + "/" + _file_path_and_name);
        }

        public static string getSaveVersionOfSetFile<T>(string _file_path_and_name)
        {
            // A missing file returns "" without logging, the same result as a failed read.
            if (!File.Exists(_file_path_and_name)) { return ""; }

            try
            {
                // The binder is rooted at SaveFile<T>, so only files written with _use_save_file
                // true can succeed. A bare T file fails binding or the cast, and the method yields
                // "".
                BinaryFormatter bf = saveFormatter(typeof(SaveFile<T>));
                FileStream file_stream = File.Open(_file_path_and_name, FileMode.Open);
                SaveFile<T> save_file = (SaveFile<T>)bf.Deserialize(file_stream);
                file_stream.Close();
                return save_file.version;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load save file: {_file_path_and_name} due to error: {e}");
                return "";
            }
        }

        public static bool SaveDataToSetFolderAndNewFile<T>(this T _data, string _file_name, string _extension, string _path_to_save = "/", bool _use_save_file = true)
        {
            // The chosen name is appended directly to _path_to_save, so _path_to_save must be a
            // full folder path that ends in a separator.
            return _data.SaveDataToSetFolder(SaveHelper.getNextFileName(_path_to_save, _file_name, _extension, false), _path_to_save, _use_save_file);
        }

        public static bool SaveDataToNewFile<T>(this T _data, string _file_name, string _extension, string _path_to_save = "", bool _use_save_file = true)
        {
            // The relative path goes to getNextFileName as is; SaveData then adds the
            // persistentDataPath prefix.
            return _data.SaveData(SaveHelper.getNextFileName(_path_to_save, _file_name, _extension, true), _path_to_save, _use_save_file);
        }

        public static bool SaveData<T>(this T _data, string _file_name, string _path_to_save = "", bool _use_save_file = true)
        {
            return _data.SaveDataToSetFolder(_file_name, Application.persistentDataPath + "/" + _path_to_save, _use_save_file);
        }

        public static bool SaveDataToSetFolder<T>(this T _data, string _file_name, string _path_to_save = "/", bool _use_save_file = true)
        {
            // This sits outside the try block, so it throws instead of returning false. It checks
            // only the static type T; a marked type with an unmarked field passes here, then fails
            // in Serialize, which returns false.
            if (!typeof(T).IsSerializable) { throw new System.ArgumentException("Cannot save none serializable data! In SaveHandler.SaveData()"); }

            try
            {
                // Creates any missing folders and does nothing if the folder already exists.
                Directory.CreateDirectory(_path_to_save);
                BinaryFormatter bf = new BinaryFormatter();
                // The two strings are joined with no separator, so "saves/" and "a.sav" give
                // "saves/a.sav", while "saves" would give "savesa.sav". File.Create overwrites an
                // existing file.
                FileStream file_stream = File.Create(_path_to_save + _file_name);

                // The load must pass the same flag as _used_save_file, because the binder root and
                // the cast depend on it.
                if (_use_save_file) { bf.Serialize(file_stream, new SaveFile<T>(_data)); }
                else { bf.Serialize(file_stream, _data); }

                file_stream.Close();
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

        public static Maybe<T> LoadDataFromSetFolder<T>(string _file_path_and_name, bool _used_save_file = true)
        {
            if (!File.Exists(_file_path_and_name)) { return new Maybe<T>(); }

            try
            {
                // The root type must match how the file was written: SaveFile<T> for wrapped
                // saves, T for bare ones.
                BinaryFormatter bf = saveFormatter(_used_save_file ? typeof(SaveFile<T>) : typeof(T));
                FileStream file_stream = File.Open(_file_path_and_name, FileMode.Open);
                object loaded = bf.Deserialize(file_stream);
                file_stream.Close();
                if (!_used_save_file) { return MaybeExtensions.maybe((T)loaded); }
                SaveFile<T> save_file = (SaveFile<T>)loaded;
                return MaybeExtensions.maybe(save_file.data);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load save file: {_file_path_and_name} due to error: {e}");
                return new Maybe<T>();
            }
        }

        public static Maybe<(T, string)> LoadDataWithVersion<T>(string _file_path_and_name)
        {
            return LoadDataWithVersionFromSetFolder<T>(Application.persistentDataPath + "/" + _file_path_and_name);
        }

        public static Maybe<(T, string)> LoadDataWithVersionFromSetFolder<T>(string _file_path_and_name)
        {
            if (!File.Exists(_file_path_and_name)) { return new Maybe<(T, string)>(); }

            try
            {
                BinaryFormatter bf = saveFormatter(typeof(SaveFile<T>));
                FileStream file_stream = File.Open(_file_path_and_name, FileMode.Open);
                // Needs a wrapped file, because the version exists only on SaveFile<T>.
                SaveFile<T> save_file = (SaveFile<T>)bf.Deserialize(file_stream);
                file_stream.Close();
                return MaybeExtensions.maybe((save_file.data, save_file.version));
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load save file: {_file_path_and_name} due to error: {e}");
                return new Maybe<(T, string)>();
            }
        }


        public static List<T> LoadAllData<T>(string _path, string _extension)
        {
            return LoadAllFromSetFolderData<T>(Application.persistentDataPath + "/" + _path, _extension);
        }

        public static List<T> LoadAllFromSetFolderData<T>(string _path, string _extension)
        {
            if (!Directory.Exists(_path)) { return new List<T>(); }

            List<T> result = new List<T>();
            try
            {
                // Matches names that end in _extension, for example "*.sav". Files in subfolders
                // are not read.
                string[] files = Directory.GetFiles(_path, "*" + _extension);
                // One formatter serves every file, so types the binder accepts for one file stay
                // accepted for the files after it.
                BinaryFormatter bf = saveFormatter(typeof(SaveFile<T>));

                foreach (string file in files)
                {
                    try
                    {
                        FileStream file_stream = File.Open(file, FileMode.Open);
                        SaveFile<T> save_file = (SaveFile<T>)bf.Deserialize(file_stream);
                        file_stream.Close();
                        result.Add(save_file.data);
                    }
                    catch (Exception e)
                    {
                        // A bad file is logged and skipped, and the loop goes on with the next
                        // one.
                        Debug.LogError($"Failed to load save file: {file} due to error: {e}");
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load save file: {_path} due to error: {e}");
                // Returns whatever loaded before the failure, possibly an empty list.
                return result;
            }
        }

        //************************************** Easy-Buttons **************************************//

        public static T TryLoad<T>(string _file_path, Func<T> _default_constructor)
        {
            // Reads a wrapped save relative to persistentDataPath. A missing or unreadable file
            // falls back to the value built by _default_constructor.
            Maybe<T> data = BinarySaveHandler.LoadData<T>(_file_path);
            if (data.is_some) { return data.value; }
            Debug.Log($"Failed to load file at {_file_path}. Setting default values instead");
            return _default_constructor();
        }

        public static T TryLoad<T, T2>(string _file_path, Func<T2, T> _converter, Func<T> _default_constructor)
        {
            // Reads the file as T2 and converts it to T. For example, it can load a save stored in
            // another type and map it to the current one.
            Maybe<T2> data = BinarySaveHandler.LoadData<T2>(_file_path);
            if (data.is_some) { return _converter(data.value); }
            Debug.Log($"Failed to load file at {_file_path}. Setting default values instead");
            return _default_constructor();
        }

        public static T Deserialize<T>(byte[] _data)
        {
            using (MemoryStream stream = new MemoryStream(_data))
            {
                // Expects bare T bytes, not a SaveFile wrapper. There is no catch, so a binding or
                // format error reaches the caller.
                return (T)(saveFormatter(typeof(T)).Deserialize(stream));
            }
        }

        /// <summary> A formatter that makes only the types that a save of <paramref name="_root"/> can hold, so that a changed file can't make any other object. </summary>
        private static BinaryFormatter saveFormatter(Type _root)
        {
            return new BinaryFormatter { Binder = new SaveTypesBinder(_root) };
        }

        private sealed class SaveTypesBinder : SerializationBinder
        {
            /// <summary>
            /// Holds every type the binder accepts. It starts from the root's reachable types and
            /// grows as BindToType accepts more.
            /// </summary>
            private readonly HashSet<Type> allowed = new HashSet<Type>();

            public SaveTypesBinder(Type _root) { allow(_root); }

            private void allow(Type _type)
            {
                // Stops on null (the BaseType of object), on generic parameters, and on types
                // already added. The last case ends the recursion for a type whose field refers
                // back to itself.
                if (_type == null || _type.IsGenericParameter || !allowed.Add(_type)) { return; }
                // Arrays are written with their element types, for example int[] needs int.
                if (_type.HasElementType) { allow(_type.GetElementType()); }
                if (_type.IsGenericType)
                {
                    // For SaveFile<List<int>>, this adds List<int> and then int. List's private
                    // fields add int[].
                    Type[] args = _type.GetGenericArguments();
                    foreach (Type arg in args) { allow(arg); }
                    // a dictionary writes its pairs too
                    if (args.Length == 2) { allow(typeof(KeyValuePair<,>).MakeGenericType(args)); }
                }
                // BinaryFormatter writes non-public fields too, so all instance fields count.
                // Private fields of base classes are reached through the BaseType recursion on the
                // next line.
                foreach (FieldInfo field in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) { allow(field.FieldType); }
                allow(_type.BaseType);
            }

            public override Type BindToType(string _assembly_name, string _type_name)
            {
                // This is null when the name or assembly can't be resolved, and the check below
                // then throws.
                Type type = Type.GetType($"{_type_name}, {_assembly_name}");
                // a field of a save's own base type may hold a subclass from the same assembly, outside the system's
                if (type != null && type.Assembly != typeof(object).Assembly && allowed.Any(_a => _a.Assembly == type.Assembly && _a.IsAssignableFrom(type))) { allow(type); }
                // a dictionary or a set writes the system's equality comparer of its keys
                if (type != null && type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.Assembly == typeof(object).Assembly
                    && allowed.Contains(type.GetGenericArguments()[0]) && typeof(IEqualityComparer<>).MakeGenericType(type.GetGenericArguments()[0]).IsAssignableFrom(type)) { allow(type); }
                // Any type not reached by the walk or accepted by the two rules above stops
                // deserialization here.
                if (type == null || !allowed.Contains(type)) { throw new SerializationException($"The type {_type_name} is not part of this save."); }
                return type;
            }
        }
    }
}
