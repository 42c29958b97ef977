/*
 * Plays the intro video for the current language and then moves to the game scene, either when the
 * video ends or when the player holds skip. Start stops the music and ambience, and after a short
 * delay playVideoSoon picks a clip, prepares it and starts both video and audio. It then hands off
 * to waitForEnd. Both the end path and the skip path call moveOn, whose moved_on flag makes the
 * scene change and meta-data update happen once.
 */
using Audio;
using FMODUnity;
using GaldeRex.Coroutines;
using GaldeRex.Serializable;
using BraleRo;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;

public class IntroCutsceneManager : MonoBehaviour
{
    [Serializable]
    public struct CutsceneSettings
    {
        public VideoClip video;
        public EventReference audio_track;
    }

    [Header("References")]
    [SerializeField] private VideoPlayer video_player;
    [SerializeField] private SerializableDictionary<Languages, CutsceneSettings> clips;
    [SerializeField] private CutsceneSettings backup_clip;

    [SerializeField] private Image skip_circle;

    private bool paused;
    private bool moved_on;

    private CoroutineRunner skip_runner;

    private void Awake()
    {
        skip_runner = new(this);
    }

    private void Start()
    {
        AudioHandler.Music.stopMusic(true);
        AudioHandler.Atmo.stopAllAtmo();
        playVideoSoon().start(this);
    }

    private IEnumerator playVideoSoon()
    {
        yield return CoroutineLibrary.wait(0.5f);

        // Falls back to backup_clip when no entry exists for the current language.
        CutsceneSettings settings = clips.ContainsKey((Languages)BraleRoHandler.instance.current_language) ?
            clips[(Languages)BraleRoHandler.instance.current_language] : backup_clip;

        video_player.clip = settings.video;
        video_player.Prepare();

        // Polls each frame until preparation finishes, so Play never starts on an unprepared clip.
        while(!video_player.isPrepared) { yield return null; }

        video_player.Play();

        AudioHandler.Cutscene.playCutscene(settings.audio_track, 1);

        waitForEnd(video_player, moveOn).start(this);
    }

    private IEnumerator waitForEnd(VideoPlayer _player, Action _callback)
    {
        // Waits until playback has actually begun, so the loop below does not end at once.
        while (!_player.isPlaying) { yield return null; }

        float t = 0;

        // The && binds tighter than ||, so the loop keeps waiting while paused, or while the video
        // plays and less than 48 s of unpaused time has passed.
        while (_player.isPlaying && t < 48 || paused)
        {
            if (!paused) { t += Time.deltaTime; }
            yield return null;
        }

        _callback();
    }

    private void moveOn()
    {
        // The skip and the natural end can both arrive here, and this guard lets only the first
        // one act.
        if (moved_on) { return; }
        moved_on = true;

        AudioHelper.play(Audio.Music.D);

        GameHandler.instance.moveToScene("GameScene", false);

        GameHandler.MetaData.intro_cutscene_played = true;
    }

    public void onSkip(InputAction.CallbackContext _context)
    {
        // Holding skip starts the fill and releasing it starts the drain.
        if (_context.performed) { startSkip(); return; }
        if (_context.canceled) { endSkip(); return; }
    }

    public void startSkip()
    {
        // The circle fills over 2 s. Only a complete fill stops the video and audio and moves on.
        skip_runner.run(CoroutineLibrary.addCallback(CoroutineLibrary.fill(skip_circle, 1, 2, CoroutineExtensions.easeInOutFunc), () => { video_player.Stop(); AudioHandler.Cutscene.stopCutscene(true); moveOn(); }));
    }

    public void endSkip()
    {
        // Drains the circle over 0.25 s on the same skip_runner that the fill uses.
        skip_runner.run(CoroutineLibrary.fill(skip_circle, 0, 0.25f, CoroutineExtensions.easeOutFunc));
    }
}
