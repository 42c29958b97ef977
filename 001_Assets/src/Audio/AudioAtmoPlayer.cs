/*
 * Keeps at most one FMOD event instance per atmosphere event, keyed by its EventReference, and
 * lets callers start, fade, parameterize and stop those instances by Atmo enum or by reference.
 * The enum overloads only look up the reference in AudioReferencesSO and forward it to the
 * reference overloads, which do the work. Each instance stores its own volume multiplier and a
 * function that reads the current setting volume, so the level sent to FMOD is always that setting
 * times the multiplier. refreshVolume can therefore reapply it when settings change. Stopping
 * releases the FMOD instance and removes it from the dictionary, so isAtmoPlaying reflects only
 * this dictionary and not FMOD's playback state.
 */
using FMOD.Studio;
using FMODUnity;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Audio
{
    public class AudioAtmoPlayer
    {
        /// <summary>
        /// One entry per event, so a second play of the same event reuses its entry instead of
        /// creating another instance.
        /// </summary>
        private Dictionary<EventReference, AtmoInstanceData> atmo_instances = new Dictionary<EventReference, AtmoInstanceData>();

        private AudioHandler audio_handler;
        private AudioReferencesSO audio_references;

        public AudioAtmoPlayer(AudioHandler _handler, AudioReferencesSO _ref)
        {
            audio_handler = _handler;
            audio_references = _ref;
        }

        /// <summary>
        /// These are read on every call rather than cached, so the lambdas built from them pick up
        /// later settings changes.
        /// </summary>
        public float Volume { get => SettingsHandler.atmo_volume * SettingsHandler.master_volume; }
        public float VolumeAsSfx { get => SettingsHandler.sfx_volume * SettingsHandler.master_volume; }


        public void playAtmo(Atmo _atmo, float _volume_multi = 1) => playAtmo(audio_references[_atmo], _volume_multi);
        /// <summary>
        /// Passes a lambda rather than the current Volume, so the instance re-reads the settings
        /// each time its volume is applied.
        /// </summary>
        public void playAtmo(EventReference _atmo, float _volume_multi = 1) => playAtmo(_atmo, () => Volume, _volume_multi);

        public void playAtmoAsSfx(Atmo _atmo, float _volume_multi = 1) => playAtmoAsSfx(audio_references[_atmo], _volume_multi);
        public void playAtmoAsSfx(EventReference _atmo, float _volume_multi = 1) => playAtmo(_atmo, () => VolumeAsSfx, _volume_multi);

        /// <summary>
        /// Invalid references are rejected, and isReferenceValid logs them. If the event is already
        /// playing, only its multiplier is faded to _volume_multi over one second. Its volume
        /// function stays the one given on the first play, so calling playAtmoAsSfx on an atmo
        /// already started with playAtmo keeps it on the atmo setting.
        /// </summary>
        public void playAtmo(EventReference _atmo, Func<float> _get_volume, float _volume_multi)
        {
            if (!AudioHelper.isReferenceValid(_atmo))
                return;

            if (atmo_instances.ContainsKey(_atmo))
            {
                atmo_instances[_atmo].changeVolume(_volume_multi, 1);
                return;
            }

            // Constructing the data object also creates the FMOD instance and starts it.
            atmo_instances[_atmo] = new AtmoInstanceData(_atmo, _volume_multi, _get_volume, audio_handler);
        }

        /// <summary>
        /// Converts each (Atmo, multiplier) pair to its reference and plays the pairs in list
        /// order.
        /// </summary>
        public void playAtmo(List<(Atmo, float)> _atmos) => playAtmo(_atmos.Select(_a => (audio_references[_a.Item1], _a.Item2)).toListSafe());
        public void playAtmo(List<(EventReference, float)> _atmos) => _atmos.ForEach(_er => playAtmo(_er.Item1, _er.Item2));

        public bool isAtmoPlaying(Atmo _atmo) => isAtmoPlaying(audio_references[_atmo]);
        public bool isAtmoPlaying(EventReference _atmo) => atmo_instances.ContainsKey(_atmo);


        public void atmoParam(Atmo _atmo, string _param, float _value, bool _ignore_seek_speed = false) => atmoParam(audio_references[_atmo], _param, _value, _ignore_seek_speed);
        /// <summary>
        /// Works only on an atmo that is in the dictionary; for any other atmo it logs and does
        /// nothing.
        /// </summary>
        public void atmoParam(EventReference _atmo, string _param, float _value, bool _ignore_seek_speed = false)
        {
            if (!atmo_instances.ContainsKey(_atmo))
            {
                Debug.LogError($"Cannot set param of atmo {_atmo} as it is not playing!");
                return;
            }

            // When _ignore_seek_speed is true, FMOD jumps straight to the value instead of moving
            // toward it at the parameter's seek speed.
            atmo_instances[_atmo].instance.setParameterByName(_param, _value, _ignore_seek_speed);
        }

        public void changeVolume(Atmo _atmo, float _volume_multi, float _duration = 1) => changeVolume(audio_references[_atmo], _volume_multi, _duration);
        public void changeVolume(EventReference _atmo, float _volume_multi, float _duration = 1)
        {
            if (!atmo_instances.ContainsKey(_atmo))
            {
                Debug.LogError("Trying to change volume of non-existing atmo!");
                return;
            }

            atmo_instances[_atmo].changeVolume(_volume_multi, _duration);
        }

        /// <summary>
        /// With _relative true, the target is the current multiplier scaled; for example, 0.5 with
        /// _volume_multi 0.4 fades to 0.2. During a fade, the current multiplier is the partway
        /// value. With _relative false, every atmo fades to the same absolute multiplier.
        /// </summary>
        public void changeAllVolume(float _volume_multi, float _duration, bool _relative = true)
        {
            foreach (var kvp in atmo_instances)
                kvp.Value.changeVolume(_relative ? (_volume_multi * kvp.Value.volume) : _volume_multi, _duration);
        }


        /// <summary>
        /// Reapplies each instance's stored multiplier against the current settings without any
        /// fade.
        /// </summary>
        public void refreshVolume() { foreach (var kvp in atmo_instances) kvp.Value.refreshVolume(); }


        /// <summary>
        /// Checks first so that stopping an atmo that is not playing does not log an error.
        /// </summary>
        public void stopAtmoIfPlaying(Atmo _atmo) { if (isAtmoPlaying(_atmo)) stopAtmo(_atmo); }
        public void stopAtmoIfPlaying(EventReference _atmo) { if (isAtmoPlaying(_atmo)) stopAtmo(_atmo); }
        public void stopAtmo(Atmo _atmo) => stopAtmo(audio_references[_atmo]);
        public void stopAtmo(EventReference _atmo)
        {
            if (!AudioHelper.isReferenceValid(_atmo))
                return;

            if (!atmo_instances.ContainsKey(_atmo))
            {
                Debug.LogError("Trying to stop atmosphere that isnt playing/doesnt exist!");
                return;
            }

            // Uses the default ALLOWFADEOUT stop mode, then forgets the entry so that a later play
            // creates a fresh instance.
            atmo_instances[_atmo].instance.stopAndReleaseInstance();
            atmo_instances.Remove(_atmo);
        }

        public void stopAtmo(List<Atmo> _atmos) => stopAtmo(_atmos.Select(_a => audio_references[_a]).toListSafe());
        public void stopAtmo(List<EventReference> _atmos) => _atmos.ForEach(_a => stopAtmo(_a));

        public void stopAllAtmo()
        {
            foreach (var kvp in atmo_instances)
                kvp.Value.instance.stopAndReleaseInstance();

            // Cleared after the loop, because removing entries while enumerating a Dictionary
            // throws.
            atmo_instances.Clear();
        }

        public void stopAllAtmo(List<Atmo> _exceptions) => stopAllAtmo(_exceptions.Select(_e => audio_references[_e]).toListSafe());
        public void stopAllAtmo(List<EventReference> _exceptions)
        {
            // Keys are collected here and removed after the loop, since a Dictionary cannot be
            // modified while it is being enumerated.
            var remove_targets = new List<EventReference>();

            foreach (var kvp in atmo_instances)
            {
                // Exceptions that are not currently playing have no effect.
                if (!_exceptions.Contains(kvp.Key))
                {
                    kvp.Value.instance.stopAndReleaseInstance();
                    remove_targets.add(kvp.Key);
                }
            }

            remove_targets.ForEach(_tr => atmo_instances.Remove(_tr));
        }

        public void stopAllAtmoAndStart(Atmo _atmo, float _volume = 1) => stopAllAtmoAndStart(audio_references[_atmo], _volume);
        public void stopAllAtmoAndStart(EventReference _ref, float _vol = 1) => stopAllAtmoAndStart((_ref, _vol).makeListFromItem());
        public void stopAllAtmoAndStart(List<(Atmo, float)> _atmos) => stopAllAtmoAndStart(_atmos.Select(_a => (audio_references[_a.Item1], _a.Item2)).toListSafe());
        /// <summary>
        /// Atmos in _to_start that are already playing are spared by the stop step. They then only
        /// fade to their new multiplier over one second, so they continue without restarting. Every
        /// other atmo stops, and the missing ones start.
        /// </summary>
        public void stopAllAtmoAndStart(List<(EventReference, float)> _to_start)
        {
            stopAllAtmo(_to_start.Select(_er => _er.Item1).toListSafe());
            _to_start.ForEach(_er => playAtmo(_er.Item1, _er.Item2));
        }


        /// <summary>
        /// Wraps one FMOD instance together with a volume multiplier and a getter for the setting
        /// volume; the FMOD volume is the getter's result times the multiplier.
        /// </summary>
        private class AtmoInstanceData
        {
            public EventInstance instance;
            public float volume; // needed for fading out instance, or when master volume is changed
            /// <summary>
            /// Runs fade coroutines on the MonoBehaviour given at construction.
            /// </summary>
            public CoroutineRunner volume_runner;

            private Func<float> volume_setting;

            /// <summary>
            /// Here _volume is the multiplier and _volume_multi is the setting getter, whatever the
            /// names suggest. The volume is applied before start. With _start false, the instance
            /// is created but left stopped.
            /// </summary>
            public AtmoInstanceData(EventReference _event, float _volume, Func<float> _volume_multi, MonoBehaviour _mono, bool _start = true)
            {
                instance = RuntimeManager.CreateInstance(_event);
                volume = _volume;
                volume_setting = _volume_multi;

                instance.setVolume(volume_setting() * volume);
                volume_runner = new CoroutineRunner(_mono);

                if (_start)
                    instance.start();
            }

            public void refreshVolume() => setVolumeImmidiate(volume);

            public void changeVolume(float _volume, float _duration = 1) => changeVolume(_volume, _duration, () => { });
            /// <summary>
            /// Returns at once, without running _callback, when the target equals the current
            /// multiplier. A positive duration fades through the coroutine and runs _callback after
            /// the fade. Zero or a negative duration applies the value and calls _callback
            /// immediately.
            /// </summary>
            public void changeVolume(float _volume, float _duration, Action _callback)
            {
                if (volume == _volume)
                    return;

                if (_duration > 0)
                    volume_runner.run(changeVolumeCoroutine(_volume, _duration).addCallback(_callback));
                else
                {
                    setVolumeImmidiate(_volume);
                    _callback();
                }
            }

            /// <summary>
            /// Interpolates linearly from the multiplier held at the start; for example, from 0.5
            /// to 1.0 diff is 0.5, and a progress of 0.5 gives 0.75. The final call lands exactly
            /// on the target whatever the last step produced.
            /// </summary>
            private IEnumerator changeVolumeCoroutine(float _volume_multi, float _duration)
            {
                float starting_volume = volume;
                float diff = (_volume_multi - starting_volume);

                yield return CoroutineLibrary.doActionForTime((_f) => setVolumeImmidiate(starting_volume + (diff * _f)), _duration);

                setVolumeImmidiate(_volume_multi);
            }

            /// <summary>
            /// Stores the multiplier and pushes it to FMOD in one step, so volume matches what is
            /// heard at every step of a fade.
            /// </summary>
            private void setVolumeImmidiate(float _volume) // refreshes actual, worldly volume to setting in instance
            {
                volume = _volume;
                instance.setVolume(volume_setting() * volume);
            }
        }
    }
}
