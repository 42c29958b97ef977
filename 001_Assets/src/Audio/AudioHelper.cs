/*
 * Extension methods that let Music, Atmo and Sfx enum values play or stop themselves through the
 * players on AudioHandler. The file also holds helpers for fire-and-forget FMOD events, playback
 * checks and stop-and-release, and maps GlobalParams to FMOD parameter names.
 */
using FMOD.Studio;
using FMODUnity;
using System;
using System.Collections.Generic;

namespace Audio
{
    public static class AudioHelper
    {
        /// <summary>
        /// These go through the static AudioHandler accessors, so they work only once the handler
        /// has been set up.
        /// </summary>
        public static void play(this Music _music) => AudioHandler.Music.playMusic(_music);
        public static void play(this Music _music, List<(string, float)> _params, float _volume = 1) => AudioHandler.Music.playMusic(_music, _params, _volume);

        public static void play(this Atmo _atmo, float _volume = 1) => AudioHandler.Atmo.playAtmo(_atmo, _volume);
        public static void playAsSfx(this Atmo _atmo, float _volume = 1) => AudioHandler.Atmo.playAtmoAsSfx(_atmo, _volume);
        /// <summary>
        /// Stops every other atmo and keeps or starts only this one.
        /// </summary>
        public static void playSolo(this Atmo _atmo, float _volume = 1) => AudioHandler.Atmo.stopAllAtmoAndStart(_atmo, _volume);
        public static void stop(this Atmo _atmo) => AudioHandler.Atmo.stopAtmo(_atmo);
        public static void stopIfPlaying(this Atmo _atmo) => AudioHandler.Atmo.stopAtmoIfPlaying(_atmo);

        public static void play(this Sfx _sfx, float _volume = 1) => AudioHandler.Sfx.playSfx(_sfx, _volume);

        /// <summary>
        /// Only GAME_PAUSE is mapped; any other value throws ArgumentException.
        /// </summary>
        public static string toFmodParamName(this GlobalParams _param)
        {
            return _param switch
            {
                GlobalParams.GAME_PAUSE => "GamePause",
                _ => throw new ArgumentException($"No toFmodParamName set up for GlobalParam {_param}"),
            };
        }

        /// <summary>
        /// Releasing right after start does not cut the sound, because FMOD destroys a released
        /// instance only once it has stopped. The event plays out and frees itself with no handle
        /// left to track.
        /// </summary>
        public static void playOneShot(this EventReference _event, float _volume)
        {
            var event_instance = RuntimeManager.CreateInstance(_event);
            event_instance.setVolume(_volume);
            event_instance.start();
            event_instance.release();
        }

        /// <summary>
        /// The parameter is set before start, so the event begins with that value. Here
        /// _ignore_seek_speed defaults to true, unlike the players' parameter setters.
        /// </summary>
        public static void playOneShotWithParam(this EventReference _event, string _param_key, float _param_value, float _volume, bool _ignore_seek_speed = true)
        {
            var event_instance = RuntimeManager.CreateInstance(_event);
            event_instance.setVolume(_volume);
            event_instance.setParameterByName(_param_key, _param_value, _ignore_seek_speed);
            event_instance.start();
            event_instance.release();
        }

        /// <summary>
        /// Any state other than STOPPED counts as playing, including STARTING and STOPPING during a
        /// fade-out.
        /// </summary>
        public static bool isPlaying(this EventInstance instance)
        {
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        public static void stopAndReleaseInstance(this EventInstance _instance, FMOD.Studio.STOP_MODE _stop_mode = FMOD.Studio.STOP_MODE.ALLOWFADEOUT)
        {
            _instance.stop(_stop_mode);
            _instance.release();
        }

        /// <summary>
        /// Checks only IsNull; it does not confirm that the event exists in a loaded bank.
        /// </summary>
        public static bool isReferenceValid(this EventReference _ref)
        {
            if (_ref.IsNull)
            {
                UnityEngine.Debug.LogError($"Trying to play invalid fmod reference!");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Looks up the path in the Studio system and reports whether a valid event description
        /// came back.
        /// </summary>
        private static bool isPathValid(this string _path)
        {
            EventDescription event_description = default;
            RuntimeManager.StudioSystem.getEvent(_path, out event_description);

            return event_description.isValid();
        }
    }
}
