/*
 * Persistent singleton that manages a numbered save slot holding a run save, a metadata file and a
 * stats file inside a per-Steam-user folder. Awake and trySwitchSaveFileNumber load metadata and
 * stats at once. The run save loads lazily through a GameSave created by getSaveOrCreate or
 * startGame and cached in saver until reset or a slot switch. GameSave.load reads the file's
 * version string, maps it to a SaveDataVersions value through an ordered threshold table,
 * deserialises with the matching class and calls onLoaded. save writes the run, then the metadata,
 * then the stats if asked.
 */
using System;
using System.IO;
using System.Linq;
using GaldeRex.Extensions.String;
using GaldeRex.Maybe;
using GaldeRex.Save;
using GaldeRex.Save.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;

namespace Save
{
    /// <summary>
    /// Game save parent object.
    /// </summary>
    public class SaveHandler : MonoBehaviour
    {
        #region FILE Locations
        /// <summary>
        /// These are file name stems. Slot 0 uses the stem alone and other slots append _N, so slot
        /// 2 gives Stats_2.save.
        /// </summary>
        static string metadata_save_file_base = "Meta";
        static string stats_save_file_base = "Stats";
        static string run_save_file_name = "Dupery";
        static string save_file_extension = ".save";

        /// <summary>
        /// Legacy run file name, which doesesGameSaveFileExist migrates to the current name.
        /// </summary>
        static string run_save_file_name_old = "Clocklike";
        #endregion

        /// <summary>
        /// Slots run from 0 to 4. Awake clamps into this range and trySwitchSaveFileNumber rejects
        /// numbers outside it.
        /// </summary>
        public static int max_save_files = 5;

        /// <summary>
        /// Used to help categorise save datas, in case things must change.
        /// </summary>
        public enum SaveDataVersions { 
            /// <summary>
            /// INVALID stands for an empty or unmapped version string, and getSaveVersions maps
            /// version thresholds to the other values.
            /// </summary>
            INVALID,
            NEWEST,
            V0_2_51,
            V0_3_12,
            V0_4_23,
            V0_6_0,
            V0_9_34
        }

        /// <summary>
        /// Saving and loading access point.
        /// </summary>
        public class GameSave
        {
            /// <summary>
            /// True when the stored version is non-empty and differs from the running build's
            /// Application.version. Before any load the field holds "unset", which also makes this
            /// true.
            /// </summary>
            public bool is_previous_version => version_number != "" && version_number != Application.version;
            public bool has_save_data => save_data.is_some;
            /// <summary>
            /// Any version starting with "0." counts, for example "0.9.35".
            /// </summary>
            public bool is_demo_save => version_number.StartsWith("0.");

            public int save_file = -1;
            private string version_number = "unset";
            public Maybe<BaseSaveData> save_data = new Maybe<BaseSaveData>();

            /// <summary>
            /// Loads at once by default. Pass false to get an empty saver, since save fills
            /// save_data itself.
            /// </summary>
            public GameSave(int _save_file = 0, bool _try_load = true)
            {
                save_file = _save_file;
                if (_try_load)
                    load();
            }

            /// <summary>
            /// Slot 0 maps to Dupery.save and slot 3 to Dupery_3.save, using the slot this GameSave
            /// was built with.
            /// </summary>
            public string save_name => getSaveName(save_file > 0 ? string.Format("_{0}", save_file) : "");

            private string save_file_path_and_name => getSaveFilePath() + save_name;
            public bool save(GameState _state, string _scene_name = "")
            {
                // Replaces save_data with fresh data before writing, so it changes even if the
                // write fails. An empty scene name means the active scene.
                save_data = new SaveData(_scene_name == "" ?
                    SceneManager.GetActiveScene().name : _scene_name, _state).maybe<BaseSaveData>();
                return JsonSaveHandler.SaveData<SaveData>(save_data.value as SaveData, save_name,
                    getSaveFilePath(), true);
            }

            public bool load()
            {
                // An empty version means there is no readable file, so load returns false and
                // leaves save_data as it was.
                version_number = JsonSaveHandler.getSaveVersionOfFile(save_file_path_and_name);
                if (version_number == "")
                    return false;
                SaveDataVersions version_type = getSaveVersionType(version_number);

                Debug.Log(string.Format("Loading save {0}. Version number v{1}. Version type {2}",
                    save_file, version_number, version_type));

                // Each case deserialises with the class for that format and upcasts the result to
                // BaseSaveData through fmap.
                switch (version_type) {
                    case SaveDataVersions.NEWEST:
                        save_data = JsonSaveHandler.LoadData<SaveData>(save_file_path_and_name).fmap<BaseSaveData>(_s => _s);
                        break;
                    case SaveDataVersions.V0_9_34:
                        save_data = JsonSaveHandler.LoadData<SaveData_v0_9_34>(save_file_path_and_name).fmap<BaseSaveData>(_s => _s);
                        break;
                    case SaveDataVersions.V0_2_51:
                        save_data = JsonSaveHandler.LoadData<SaveDatav0_2_51>(save_file_path_and_name).fmap<BaseSaveData>(_s => _s);
                        break;
                    case SaveDataVersions.V0_3_12:
                        save_data = JsonSaveHandler.LoadData<SaveDatav0_3_12>(save_file_path_and_name).fmap<BaseSaveData>(_s => _s);
                        break;
                    case SaveDataVersions.V0_4_23:
                        save_data = JsonSaveHandler.LoadData<SaveDatav0_4_23>(save_file_path_and_name).fmap<BaseSaveData>(_s => _s);
                        break;

                }

                // onLoaded runs only after a successful load, before callers can read the data.
                if (save_data.is_some)
                    save_data.value.onLoaded();

                return save_data.is_some;
            }

            /// <summary>
            /// Compares the loaded file's version with the given parts and returns 1 if the file is
            /// newer, -1 if older and 0 if equal. For example, file 0.9.40 against (0,9,35) gives
            /// 1. It needs a loaded numeric version, because int.Parse throws on "unset".
            /// </summary>
            public int checkSaveVersion(params int[] _check_against) {
                return checkSaveVersionDetailed(convertFileVersion(version_number), _check_against);
            }
        }

        public static SaveHandler instance { get; private set; }
        private void Awake()
        {
            // A second instance destroys its own object, so only the first survives scene loads.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            instance = this;

            // Clamps the stored slot, so 7 becomes 4 and -1 becomes 0.
            save_file_number = Mathf.Clamp(SettingsHandler.save_number, 0, max_save_files - 1);

            //load up in awake, don't rely on start
            loadMetadata();
            loadGameStats();
        }

        /// <summary>
        /// Access point for game save data.
        /// </summary>
        private Maybe<GameSave> saver = new Maybe<GameSave>();
        /// <summary>
        /// Empty until a GameSave exists, then mirrors that saver's data.
        /// </summary>
        public Maybe<BaseSaveData> save_data { 
            get {
                if (!saver.is_some)
                    return new Maybe<BaseSaveData>();
                
                return saver.value.save_data;
            } 
        }
        public Maybe<GameState> game_state { 
            get {
                if (!save_data.is_some)
                    return new Maybe<GameState>();
                
                // Calls toGameState on every read.
                return save_data.value.toGameState().maybe();
            } 
        }

        /// <summary>
        /// The file number the game should save to.
        /// </summary>
        public int save_file_number { get; private set; }
        private static string getSaveFilePath()
        {
            // Folder part of every save path, named by the Steam user's 64-bit ID with a trailing
            // slash. Existence checks add Application.persistentDataPath in front themselves.
            return SteamHandler.getUser64BitID() + "/";
        }
        private static string getSaveName(string _extra)
        {
            return run_save_file_name + _extra + save_file_extension;
        }
        private static string getSaveNameOld()
        {
            return run_save_file_name_old + save_file_extension;
        }
        private string getSaveName()
        {
            // Uses the handler's current slot, whereas GameSave.save_name uses the slot that saver
            // was built with.
            return getSaveName(save_file_number > 0 ? string.Format("_{0}", save_file_number) : "");
        }
        private string stats_save_file_name => stats_save_file_base + (save_file_number > 0 ? string.Format("_{0}", save_file_number) : "");
        private string metadata_save_file_name => metadata_save_file_base + (save_file_number > 0 ? string.Format("_{0}", save_file_number) : "");


        /// <summary>
        /// Out-of-range slots return false with nothing changed. Otherwise it reloads metadata and
        /// stats for the new slot and drops the cached saver, so the next getSaveOrCreate loads the
        /// new slot's run file.
        /// </summary>
        public bool trySwitchSaveFileNumber(int _number)
        {
            if (_number < 0 || _number >= max_save_files)
                return false;

            save_file_number = _number;

            //need to reload metadata and stats
            loadMetadata();
            loadGameStats();

            //also reset saver
            saver = new Maybe<GameSave>(); //reset saver to force new load

            return true;
        }

        /// <summary>
        /// Does the game have a save file on file? Doesnt do any checks on validity of save.
        /// </summary>
        public bool doesValidGameSaveFileExist()
        {
            // Only the current name is checked here, not the legacy one.
            if (!File.Exists(Application.persistentDataPath + "/" + getSaveFilePath() + getSaveName()))
                return false;
            
            return true;
        }
        /// <summary>
        /// Hotfixed save file load method. Still check to see if save is valid to use.
        /// </summary>
        public bool doesGameSaveFileExist()
        {
            if (File.Exists(Application.persistentDataPath + "/" + getSaveFilePath() + getSaveName()))
                return true;

            //hotfix- if the save file number = 0, we need to check the old file name
            string old_save_file = Application.persistentDataPath + "/" + getSaveFilePath() + getSaveNameOld();
            // The legacy path has no slot suffix and is checked whatever the current slot is. When
            // it is found, its contents are copied to the current slot's name, the old file is
            // deleted and the method reports true.
            if (File.Exists(old_save_file)) {
                FileHandler.writeStringToFile(FileHandler.readFile(old_save_file),
                    getSaveName(), Application.persistentDataPath + "/" + getSaveFilePath());
                FileHandler.deleteFile(old_save_file, "", false);

                return true;
            }

            return false;
        }
        public bool doesStatsSaveFileExist()
        {
            return checkFileExistsAndProperLocation(stats_save_file_name + save_file_extension);
        }
        public bool doesMetaSaveFileExist()
        {
            return checkFileExistsAndProperLocation(metadata_save_file_name + save_file_extension);
        }
        private bool checkFileExistsAndProperLocation(string _file_name)
        {
            if (File.Exists(Application.persistentDataPath + "/" + getSaveFilePath() + _file_name))
                return true;

            return false;
        }

        /// <summary>
        /// Force a reset of the current saver.
        /// </summary>
        public void reset()
        {
            // The next getSaveOrCreate builds a new GameSave, which loads from disk.
            saver = new Maybe<GameSave>();
        }

        /// <summary>
        /// Starts a Game Save, using the current saved values. Creates new ones if nothing exists currently.
        /// </summary>
        public bool startGame(bool _move_scene = true)
        {
            // Reuses the cached saver if there is one. Otherwise it creates one, which loads the
            // current slot's run file.
            saver = getSaveOrCreate().maybe();

            GameSave game_save = saver.value;
            // The achievement check runs only for saves whose version starts with "0.".
            if (game_save.is_demo_save)
                checkForAchievements(game_state.value); //check this save first (as this could determine which save file to eval)

            // Moves only when the saved scene name is longer than three characters, so "Map" stays
            // put. It returns true only when a move was started.
            if (_move_scene && game_save.save_data.is_some &&
                game_save.save_data.value.reload_scene != null && game_save.save_data.value.reload_scene.Length > 3)
            {
                GameHandler.instance.moveToScene(game_save.save_data.value.reload_scene, false);
                return true;
            }

            return false;
        }

        private void checkForAchievements(GameState _state)
        {
            
        }

        /// <summary>
        /// Save the meta data.
        /// </summary>
        public void saveMetaData()
        {
            // Writes Meta.save, or Meta_N.save for slot N, into the user folder.
            bool save = JsonSaveHandler.SaveData<GameMetaData>(meta_data, metadata_save_file_name + save_file_extension, getSaveFilePath(), true);
            Debug.Log("Save (metadata): " + save.ToString());
        }
        public GameMetaData meta_data;
        private void loadGameStats()
        {
            // A missing file gives fresh stats. Otherwise TryLoad is passed a factory that
            // supplies new GameStatsData.
            if (!doesStatsSaveFileExist())
            {
                stats_data = new GameStatsData();
                return;
            }

            string save_version = JsonSaveHandler.getSaveVersionOfFile(getSaveFilePath() + stats_save_file_name + save_file_extension);
            // getSaveVersionType logs an error if the stats version is empty, unparsable or below
            // every threshold.
            getSaveVersionType(save_version);

            stats_data = JsonSaveHandler.TryLoad<GameStatsData>(getSaveFilePath() + stats_save_file_name + save_file_extension,
                () => { return new GameStatsData(); });
        }
        private void loadMetadata()
        {
            if (!doesMetaSaveFileExist()) {
                meta_data = new GameMetaData();
                return;
            }

            string save_version = JsonSaveHandler.getSaveVersionOfFile(getSaveFilePath() + metadata_save_file_name + save_file_extension);
            // Records the metadata file's version type. It is set only when a metadata file
            // exists.
            meta_save_version = getSaveVersionType(save_version);

            meta_data = JsonSaveHandler.TryLoad<GameMetaData>(getSaveFilePath() + metadata_save_file_name + save_file_extension,
                () => { return new GameMetaData(); });
        }
        public void saveGameStats()
        {
            bool save = JsonSaveHandler.SaveData<GameStatsData>(stats_data, stats_save_file_name + save_file_extension, getSaveFilePath(), true);
            Debug.Log("Save (stats): " + save.ToString());
        }
        public GameStatsData stats_data;

        /// <summary>
        /// The meta data for this save was in a different format to the current build. This was possibly caused by an update etc.
        /// </summary>
        public SaveDataVersions meta_save_version = SaveDataVersions.INVALID;

        /// <summary>
        /// Stays at -1 until the first successful save.
        /// </summary>
        private float last_saved_time = -1f;
        public bool save(GameState _state, bool _save_stats = false, string _moving_scene_name = "")
        {
            // A saver must exist first, created by startGame or getSaveOrCreate.
            if(!saver.is_some) {
                Debug.LogError("Cannot save when the saver is not some! Please call 'startGameSave' before this function!");
                return false;
            }

            bool save = saver.value.save(_state, _moving_scene_name);
            if (!save)
                Debug.LogWarning("Save (game) failed!");

            // Metadata is written even when the run save failed. Stats are written only on
            // request, and the timestamp moves only on success.
            saveMetaData();
            if (_save_stats)
                saveGameStats();

            if(save)
                last_saved_time = Time.realtimeSinceStartup;

            return save;
        }

        public void createSaverIfNotSome() {
            if (saver.is_some) return;

            saver = new GameSave(save_file_number).maybe();
        }
        public GameSave getSaveOrCreate()
        {
            createSaverIfNotSome();

            return saver.value;
        }
        public void deleteSave()
        {
            // Deletes the current slot's run file and drops the saver, leaving the metadata and
            // stats files in place.
            FileHandler.deleteFile(getSaveName(), getSaveFilePath(), true);
            reset();
        }

        public string getTimeSinceLastSave()
        {
            // Rounds elapsed seconds to whole minutes, so 20 s gives "less than 1 minute" and 100
            // s gives "2 minutes". Before any save, time is counted from one second before
            // startup.
            int minutes = Mathf.RoundToInt((Time.realtimeSinceStartup - last_saved_time) / 60f);
            if (minutes == 0)
                return "less than 1 minute";

            return string.Format("{0} minute{1}", minutes, minutes == 1 ? "" : "s");
        }


        private static (int[], SaveDataVersions)[] getSaveVersions() {
            // Ordered newest first, and a file maps to the first threshold it meets or passes. For
            // example, 0.5.0 is below 0.9.35 and 0.7.0 but at least 0.4.24, so it maps to V0_6_0.
            return new[] {
                ( new [] { 0, 9, 35 }, SaveDataVersions.NEWEST),
                ( new [] { 0, 7, 0 }, SaveDataVersions.V0_9_34),
                ( new [] { 0, 4, 24 }, SaveDataVersions.V0_6_0),
                ( new [] { 0, 3, 13 }, SaveDataVersions.V0_4_23),
                ( new [] { 0, 2, 52 }, SaveDataVersions.V0_3_12),
                ( new [] { 0, 0, 1 }, SaveDataVersions.V0_2_51)
            };
        }
        private static int[] convertFileVersion(string _version) {
            // Splits a dotted version into numbers. A non-numeric part, such as "unset", makes
            // int.Parse throw.
            return _version.Split('.').Select(_vn => int.Parse(_vn)).ToArray();
        }
        private static int checkSaveVersionDetailed(int[] _file_version, int[] _save_version)
        {
            // Compares part by part. A file with extra parts counts as newer and one with fewer
            // parts as older, so 0.9 against 0.9.0 gives -1.
            for (int v = 0; v < _file_version.Length; v++)
            {
                if (_save_version.Length <= v) return 1;

                if (_file_version[v] > _save_version[v]) return 1;
                if (_file_version[v] < _save_version[v]) return -1;
            }

            if (_save_version.Length != _file_version.Length)
                return -1;

            return 0;
        }
        private static bool checkSaveVersion(int[] _file_version, int[] _save_version)
        {
            for (int v = 0; v < _file_version.Length; v++)
            {
                if (_save_version.Length <= v) return true;

                if (_file_version[v] > _save_version[v]) return true;
                if (_file_version[v] < _save_version[v]) return false;
            }

            //equal save file
            return _save_version.Length == _file_version.Length;
        }

        /// <summary>
        /// Takes in a version of a save file and converts to the proper save version indication (from the enum).
        /// </summary>
        /// <param name="_version_number">Version number as "0.15.2.3" etc</param>
        private static SaveDataVersions getSaveVersionType(string _version_number)
        {
            // Parse failures are caught and logged, then fall through to the final INVALID return,
            // which logs a second error.
            try {
                //check new save file
                if (_version_number == "")
                    return SaveDataVersions.INVALID;

                int[] file_version = convertFileVersion(_version_number);
                foreach (var (versions, save_version) in getSaveVersions()) {
                    if (checkSaveVersion(file_version, versions))
                        return save_version;
                }
            } catch (Exception e) {
                Debug.LogError(string.Format("Failed to get the proper save file type for version number given! {0}.\nError:{1}", _version_number,
                    e));
            }

            // Reached when no threshold matches, such as 0.0.0 against 0.0.1, or after a caught
            // exception.
            Debug.LogError("Failed to get the proper save file type for version number given! " + _version_number + ".\nError: Version number seems to be older than the oldest save file version!!!");
            return SaveDataVersions.INVALID;
        }
    }
}
