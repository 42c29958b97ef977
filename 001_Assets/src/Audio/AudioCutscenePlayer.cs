/*
 * Plays one cutscene event through FMOD, scaled by master volume and a per-cutscene multiplier,
 * and lets callers pause it, resume it at a timeline position or stop it. Only one instance handle
 * is held: each playCutscene overwrites it, and pause and stop act on whichever instance was
 * created last.
 */
using FMODUnity;

namespace Audio
{
    public class AudioCutscenePlayer
    {
        private FMOD.Studio.EventInstance cutscene_instance;
        private float specific_cutscene_volume = 1f;

        /// <summary>
        /// Master volume times the multiplier given to playCutscene; Volume_True leaves that
        /// multiplier out.
        /// </summary>
        public float Volume { get => SettingsHandler.master_volume * specific_cutscene_volume; }
        public float Volume_True { get => SettingsHandler.master_volume; }

        public void playCutscene(EventReference _event, float _volume = 1)
        {
            // Stored before creation because createCutsceneInstance reads it through Volume.
            specific_cutscene_volume = _volume;
            createCutsceneInstance(_event, true);
        }
        public void pauseCutscene(bool _pause = true) => cutscene_instance.setPaused(_pause);
        /// <summary>
        /// The position is in milliseconds. The seek happens before unpausing, so playback resumes
        /// from the new point.
        /// </summary>
        public void unpauseAtTime(int _time_milli)
        {
            cutscene_instance.setTimelinePosition(_time_milli);
            cutscene_instance.setPaused(false);
        }

        public void stopCutscene(bool _allow_fadeout = true) => stopAndReleaseInstance(_allow_fadeout);


        /// <summary>
        /// Returns false instead of throwing when creation fails, after logging the exception and
        /// whether three named banks are loaded.
        /// </summary>
        private bool createCutsceneInstance(EventReference _event, bool _start = true)
        {
            try
            {
                cutscene_instance = RuntimeManager.CreateInstance(_event);
                cutscene_instance.setVolume(Volume);

                if (_start)
                    cutscene_instance.start();
                return true;
            }
            catch (System.Exception _ex)
            {
                UnityEngine.Debug.LogError(_ex);
                UnityEngine.Debug.Log(
                  $"Map Bank: {RuntimeManager.HasBankLoaded("MapMusic")}"
                + $"\nQuest Bank: {RuntimeManager.HasBankLoaded("QuestSceneMusic")}"
                + $"\nMain Bank: {RuntimeManager.HasBankLoaded("MainTheme&Variations")}");

                return false;
            }
        }

        /// <summary>
        /// true maps to ALLOWFADEOUT and false to IMMEDIATE.
        /// </summary>
        private void stopAndReleaseInstance(bool _allow_fade) => stopAndReleaseInstance(_allow_fade ? FMOD.Studio.STOP_MODE.ALLOWFADEOUT : FMOD.Studio.STOP_MODE.IMMEDIATE);
        private void stopAndReleaseInstance(FMOD.Studio.STOP_MODE _stop_mode = FMOD.Studio.STOP_MODE.ALLOWFADEOUT) => AudioHelper.stopAndReleaseInstance(cutscene_instance, _stop_mode);
    }
}
