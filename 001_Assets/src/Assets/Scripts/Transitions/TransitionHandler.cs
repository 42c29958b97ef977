/*
 * Keeps one persistent instance that plays a fade-out scene transition and a save-icon animation,
 * each on its own coroutine runner. moveToScene builds a loader whose activation is held back.
 * transitionAnimation fades the audio down and the load overlay in, allows activation, waits for
 * the scene, restores the music and fades the overlay out. is_loading covers the load itself,
 * while is_transitioning stays true until the final fade ends. The two wait coroutines let callers
 * run code after either one.
 */
using System;
using System.Collections;

using GaldeRex.Coroutines;
using GaldeRex.Mono;
using Audio;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Random = System.Random;

public class TransitionHandler : MonoBehaviour {
   [Header("Scene Loading Animation")]
   [SerializeField] private CanvasGroup load_group;
   [SerializeField] private TMP_Text loading_progress_text;

   [Header("Save Icon Animation")]
   [SerializeField] private CanvasGroup save_group;
   [SerializeField] private Image fill_image;
   [SerializeField] private TMP_Text save_text;

   private CoroutineRunner transition_runner;
   private CoroutineRunner save_runner;

   public static TransitionHandler instance { get; private set; }

   private void Awake() {
      if (instance != null && instance != this) {
         Destroy(gameObject);
         return;
      }

      DontDestroyOnLoad(gameObject);
      instance = this;

      setUpCoroutineRunners();
   }

   /// <summary>
   /// Tied to the runner, so this is still true during the final fade, after is_loading has gone
   /// false.
   /// </summary>
   public bool is_transitioning => transition_runner.is_running;
   public bool is_loading { get; private set; }

   private void setUpCoroutineRunners() {
      transition_runner = new CoroutineRunner(this);
      save_runner = new CoroutineRunner(this);
   }

   public IEnumerator waitForLoading(Action _callback) {
      while (is_loading) {
         yield return null;
      }

      _callback();
   }

   public IEnumerator waitForTransition(Action _callback) {
      while (is_transitioning) {
         yield return null;
      }

      _callback();
   }

   public void moveToScene(string _scene, bool _fade_audio = true) {
      // Only is_loading is checked, so the final fade-out does not block a new call.
      if (is_loading) {
         Debug.Log("Already Loading Scene! Cannot load scene while another scene is loading!");
         return;
      }

      AsyncSceneLoader loader = new AsyncSceneLoader(this, _scene, () => { }, updateProgress, false);
      // Activation is allowed only inside transitionAnimation, once the overlay is opaque.
      transition_runner.run(transitionAnimation(loader, _fade_audio));
   }

   private IEnumerator transitionAnimation(AsyncSceneLoader _loader, bool _fade_audio = true) {
      is_loading = true;
      // -1 is a placeholder that is read back only when _fade_audio is true, and by then it holds
      // the saved volume.
      float starting_music_volume = -1;

      if (_fade_audio) {
         starting_music_volume = AudioHandler.Music.changeVolume(0.5f, 0.75f);
         AudioHandler.Atmo.changeAllVolume(0.5f, 1f);
      }

      // The overlay fully covers the screen before the scene switches.
      yield return load_group.fadeRealTime(1f, 1f, CoroutineExtensions.easeInOutFunc);

      _loader.allowSceneActivation();
      yield return _loader.waitForSceneLoad();
      yield return CoroutineLibrary.wait(0.15f);

      if (_fade_audio) {
         AudioHandler.Music.changeVolume(starting_music_volume, 1.5f);
      }

      // Cleared before the fade-out, so waitForLoading callers resume while the overlay is still
      // fading.
      is_loading = false;
      yield return load_group.fadeRealTime(0f, 1.5f, CoroutineExtensions.easeInOutFunc);
   }
   
   /// <summary>
   /// Progress reports from the loader are ignored.
   /// </summary>
   private void updateProgress(float _progress) {

   }

   public void saveGameIcon(bool _success) {
      // A failed save shows no icon, and a missing fill image also skips the icon.
      if (!_success) return;

      if (fill_image == null) return;

      // Fill and text are reset so a repeated save restarts the animation from empty.
      fill_image.fillAmount = 0f;
      save_text.text = "";
      save_runner.run(saveGameIconAnimation());
   }

   private IEnumerator saveGameIconAnimation() {
      yield return save_group.fadeRealTime(1.0f, 0.35f, CoroutineExtensions.easeInOutFunc);
      yield return fill_image.fill(1.0f, 0.85f, CoroutineExtensions.easeInOutFunc);
      save_text.text = "Saved!";
      yield return save_group.fadeRealTime(0.0f, 0.6f, CoroutineExtensions.easeInOutFunc);
   }
}
