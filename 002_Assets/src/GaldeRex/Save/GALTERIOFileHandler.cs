/*
 * Wraps System.IO calls for deleting folders and files, listing files by extension, and writing or
 * reading whole text files. Paths can optionally be resolved under Application.persistentDataPath.
 * Most failures are logged and turned into a false or empty return value rather than thrown, so
 * callers check results instead of catching exceptions.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

namespace GaldeRex.Save
{
    public static class FileHandler
    {
        public static bool deleteAllFilesInSaveFolder(string _folder, bool _recursive = true)
        {
            string save_folder = Application.persistentDataPath + "/" + _folder;
            // A missing folder counts as success, so repeated calls keep returning true.
            if (!Directory.Exists(save_folder)) { return true; }

            try
            {
                // With _recursive false, a non-empty folder makes Delete throw, and the catch
                // turns that into false.
                Directory.Delete(save_folder, _recursive);
                return true;
            }
            catch (Exception e)
            {
                Debug.Log($"Failed to delete directory at path: {save_folder}. Due to error: {e}");
                return false;
            }
        }

        public static bool deleteAllFilesInSetFolder(string _folder, bool _recursive = true)
        {
            if (!Directory.Exists(_folder)) { return true; }

            try
            {
                Directory.Delete(_folder, _recursive);
                return true;
            }
            catch (Exception e)
            {
                Debug.Log($"Failed to delete directory at path: {_folder}. Due to error: {e}");
                return false;
            }
        }

        public static bool deleteFile(string _file_name, string _path = "", bool _persistent_data = true)
        {
            // No separator is inserted between _path and _file_name, so a non-empty _path must end
            // with "/".
            string complete_path = (_persistent_data ? Application.persistentDataPath + "/" : "") + _path + _file_name;
            if (!File.Exists(complete_path))
            {
                Debug.Log("Trying to delete a file that does not exists! File " + complete_path);
                return false;
            }
            // Only the existence check guards this call; an exception from Delete itself reaches
            // the caller.
            File.Delete(complete_path);
            return true;
        }

        public static string[] getFilesInDirectory(string _path, string _extension, bool _return_full_path = true, bool _persistent_data = true)
        {
            string directory_path = (_persistent_data ? Application.persistentDataPath + "/" : "") + _path;
            if(!Directory.Exists(directory_path)) 
            { return new string[0]; }

            string[] files = Directory.GetFiles(directory_path, "*" + _extension);
            // Stripping directory_path leaves names relative to the folder; when _path lacks a
            // trailing separator, each name keeps a leading one.
            return _return_full_path ? files : files.Select(_file => _file.Replace(directory_path, "")).ToArray();
        }

        public static void writeStringToFile(string _to_write, string _file_name, string _path)
        {
            try
            {
                // Creating the folder first lets File.Create succeed on a new path; File.Create
                // also truncates an existing file.
                Directory.CreateDirectory(_path);
                using (StreamWriter writer = new StreamWriter(File.Create(_path + _file_name)))
                { writer.Write(_to_write); }

                Debug.Log("Wrote String to file " + _path + _file_name);
            }
            catch(Exception e)
            {
                Debug.LogError($"Something went wrong when writing string to file! {e}");
            }
        }

        public static string readFile(string _file_path_and_name)
        {
            // A missing file and an unreadable file both give "", the same as an empty file, so
            // callers cannot tell these cases apart.
            if (!File.Exists(_file_path_and_name))
            { return ""; }

            try
            {
                using (StreamReader reader = new StreamReader(_file_path_and_name))
                { return reader.ReadToEnd(); }
            }
            catch(Exception e)
            {
                Debug.LogError($"Failed to read file: {_file_path_and_name} due to error: {e}");
                return "";
            }
        }
    }
}
