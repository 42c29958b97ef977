/*
 * Holds one music event instance at a time and switches between Music tracks, fading out the old
 * track and optionally fading in the new one. The heard volume is master volume times the music
 * setting times specific_music_volume. Fades change specific_music_volume and tween the instance
 * volume toward the resulting Volume on a single CoroutineRunner. last_played_music and
 * last_music_change record what was started and when, so playMusicIfTime can rate-limit changes
 * and playMusic can skip restarting a track that is already playing.
 */
using FMOD.Studio;
using FMODUnity;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Audio {
  public class AudioMusicPlayer {
    /// <summary>
    /// Set to 1 on every newly created music instance.
    /// </summary>
    private static string music_volume_parameter = "MusicVolume";

    private AudioReferencesSO audio_references;

    private Music last_played_music;

    private EventInstance music_instance;

    private float last_music_change;

    private GaldeRex.Coroutines.CoroutineRunner volume_runner;

    private float specific_music_volume = 1.0f; // usefull when changing between parts of a music

    public AudioMusicPlayer(AudioHandler _audio_hanler, AudioReferencesSO _refs) {
      volume_runner = new CoroutineRunner(_audio_hanler);
      audio_references = _refs;
    }

    private float music_volume {
      get => specific_music_volume * SettingsHandler.music_volume;
    }
    public float Volume {
      get => SettingsHandler.master_volume * music_volume;
    }
    /// <summary>
    /// Master volume times the music setting, leaving specific_music_volume out.
    /// </summary>
    public float Volume_True {
      get => ((SettingsHandler.master_volume * SettingsHandler.music_volume));
    }

    // plays music if not same as latest played music and the [threshold] has passed since latest time the music was changed
    // removes latest played music from [_musics] if the time passed is greater than [threshold*2]
    public void playMusicIfTime(List<Music> _musics, System.Random _rng, float _threshold = 180) {
      // If the current track is not among the candidates, switches at once, ignoring the
      // threshold.
      if (!_musics.Contains(last_played_music)) {
        playMusic(_musics.getRandomElementFromList(_rng));
        return;
      }

      if (Time.realtimeSinceStartup - last_music_change < _threshold)
        return;

      // With the default 180 s, a call 400 s after the last change exceeds 360 s. If the list then
      // has more than two entries, the current track is removed from the caller's own list so it
      // cannot be picked. Between 180 and 360 s it can still be picked, and playMusic then only
      // updates it.
      if (Time.realtimeSinceStartup - last_music_change > (_threshold * 2) && _musics.Count > 2) {
        _musics.Remove(last_played_music);
      }

      playMusic(_musics.getRandomElementFromList(_rng));
    }
    public void playMusicIfTime(Music _music, float _threshold = 180) {
      if (Time.realtimeSinceStartup - last_music_change < _threshold) {
        return;
      }

      playMusic(_music);
    }

    public void playMusic(Music _music) => playMusic(_music, new List<(string, float)>(), 1f);
    public void playMusic(Music _music, List<(string, float)> _params, float _volume_multi = 1) => playMusic(_music, _params, 0.5f, _volume_multi);

    /// <summary>
    /// UNSET logs and falls back to NONE, which stops the music. A track that is already playing is
    /// not restarted: its params are applied, its specific volume fades to _volume_multi over one
    /// second, and _fade_in_duration is ignored. Otherwise the old instance is stopped and released
    /// before the new one is created.
    /// </summary>
    public void playMusic(Music _music, List<(string, float)> _params, float _fade_in_duration, float _volume_multi, bool _allow_adhsr_fade_out = true) {
      if (_music == Music.UNSET) {
        Debug.LogError("Trying to play UNSET music!");
        playMusic(Music.NONE);
        return;
      }

      if (_music == Music.NONE) {
        stopMusic(_allow_adhsr_fade_out);
        return;
      }

      if (music_instance.isPlaying() && last_played_music == _music) {
        setMusicParams(_params, false);
        changeVolume(_volume_multi);
        return; // Already playing - dont raplay same
      }

      stopAndReleaseMusicInstance(_allow_adhsr_fade_out);

      last_played_music = _music;
      // Set before creation because createMusicInstance applies Volume, which reads this field.
      specific_music_volume = _volume_multi;

      bool success = createMusicInstance(audio_references[_music], true);

      if (success) {
        setMusicParam(music_volume_parameter, 1.0f);
        setMusicParams(_params);

        // The fade starts from silence. Zeroing specific_music_volume makes changeVol read a start
        // Volume of 0, and the coroutine then raises the level to _volume_multi over
        // _fade_in_duration.
        if (_fade_in_duration > 0) {
          music_instance.setVolume(0f);
          specific_music_volume = 0f;
          volume_runner.run(changeVol(music_instance, _volume_multi, _fade_in_duration));
        }

        // Updated only when creation succeeded, so a failed start does not reset the rate limit,
        // although last_played_music has already changed.
        last_music_change = Time.realtimeSinceStartup;
      }
    }

    /// <summary>
    /// Each failure is logged separately, and the remaining parameters are still applied.
    /// </summary>
    public void setMusicParams(List<(string, float)> _params, bool _ignore_seek = false) {
      foreach ((string, float) param in _params) {
        FMOD.RESULT result = music_instance.setParameterByName(param.Item1, param.Item2, _ignore_seek);
        if (result != FMOD.RESULT.OK)
          Debug.LogError($"Setting Music Param '{param.Item1}' failed: {result}");

      }
    }
    /// <summary>
    /// The FMOD result is discarded here, unlike in setMusicParams.
    /// </summary>
    public void setMusicParam(string _param, float _value, bool _ignore_seek_speed = false) => music_instance.setParameterByName(_param, _value, _ignore_seek_speed);

    /// <summary>
    /// Returns 0 on failure, which only the log distinguishes from a real value of 0.
    /// </summary>
    public float getMusicParamValue(string _param) {
      float value = 0f;
      FMOD.RESULT result = music_instance.getParameterByName(_param, out value);
      if (result == FMOD.RESULT.OK)
        return value;
      else {
        Debug.LogError($"Could not get parameter '{_param}' value! (returning 0) Error:\n{result}");
        return 0f;
      }

    }
    /// <summary>
    /// Here the third argument maps progress into the parameter value itself, so the action
    /// receives the start value plus diff times progress. The last call sets the exact target.
    /// </summary>
    public IEnumerator setMusicParamSmooth(string _param, float _value, float _start_value, float _duration, bool _ignore_seek_speed = false) {
      float diff = _value - _start_value;
      yield return CoroutineLibrary.doActionForTime((_f) => setMusicParam(_param, _f, _ignore_seek_speed), _duration, (_f) => _start_value + diff * _f);
      setMusicParam(_param, _value, _ignore_seek_speed);
    }

    // private as starting volume is specific_music_volume at the moment, which is changed instantly when a transition is made..
    private IEnumerator changeVol(EventInstance _instance, float _volume, float _duration = 1) {
      // Example: master 1, music setting 0.8 and specific 1 give a start of 0.8. A target specific
      // volume of 0.5 gives a Volume of 0.4 and a vol_diff of -0.4, eased from 0.8 down to 0.4.
      float start_volume = Volume;
      specific_music_volume = _volume;
      float vol_diff = Volume - start_volume;

      yield return CoroutineLibrary.doActionForTime((_f) => _instance.setVolume(start_volume + vol_diff * _f), _duration, CoroutineExtensions.easeInOutFunc);

      // Recomputes Volume at the end, so a settings change made during the fade is picked up.
      _instance.setVolume(Volume);
    }

    /// <summary>
    /// Yields until the runner reports that it has finished.
    /// </summary>
    public IEnumerator changeVolumeWait(float _volume, float _duration = 1) {
      volume_runner.run(changeVol(music_instance, _volume, _duration));
      while (volume_runner.is_running)
        yield return null;
    }

    // Returns:
    // Starting specific volume
    public float changeVolume(float _volume, float _duration = 1) {
      // The fade runs for the full _duration even when the target equals the current specific
      // volume.
      float specific_starting_volume = specific_music_volume;
      volume_runner.run(changeVol(music_instance, _volume, _duration));
      return specific_starting_volume;
    }
    public void refreshVolume() {
      // Skips an instance that is not playing and otherwise applies the current settings with no
      // fade.
      if (!isMusicPlaying()) return;
      music_instance.setVolume(Volume);
    }

    public void stopMusic(bool _allow_fadeout = true) {
      // Stopping the runner first keeps a running fade from setting volume on the released
      // instance. Setting NONE afterwards means the next playMusic call with any track counts as a
      // change, not a repeat.
      volume_runner.stop();
      stopAndReleaseMusicInstance(_allow_fadeout);
      last_played_music = Music.NONE;
    }

    public bool isMusicPlaying() => music_instance.isPlaying();


    /// <summary>
    /// On failure, logs the exception and the load state of three named banks, then returns false.
    /// </summary>
    private bool createMusicInstance(EventReference _event, bool _start = true) {
      try {
        music_instance = RuntimeManager.CreateInstance(_event);
        music_instance.setVolume(Volume);
        if (_start)
          music_instance.start();
        return true;
      } catch (System.Exception _ex) {
        Debug.LogError(_ex);
        Debug.Log(
          $"Map Bank: {RuntimeManager.HasBankLoaded("MapMusic")}"
        + $"\nQuest Bank: {RuntimeManager.HasBankLoaded("QuestSceneMusic")}"
        + $"\nMain Bank: {RuntimeManager.HasBankLoaded("MainTheme&Variations")}");

        return false;
      }
    }

    private void stopAndReleaseMusicInstance(bool _allow_fade) => stopAndReleaseMusicInstance(_allow_fade ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
    private void stopAndReleaseMusicInstance(STOP_MODE _stop_mode = STOP_MODE.ALLOWFADEOUT) => music_instance.stopAndReleaseInstance(_stop_mode);


  }
}
