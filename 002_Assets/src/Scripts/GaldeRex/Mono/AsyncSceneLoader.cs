using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GaldeRex.Mono
{
    /// <summary>
    /// <para>Loads a scene in the background on the given MonoBehaviour as soon as it is made, reporting its progress.</para>
    /// The new scene is only shown once <see cref="allowSceneActivation"/> is called (or straight away if made with activation allowed).
    /// </summary>
    public class AsyncSceneLoader
    {
        private readonly MonoBehaviour mono;
        private readonly string scene_name;
        private readonly Action on_loaded;
        private readonly Action<float> on_progress;

        private AsyncOperation operation;

        private bool is_loaded;

        /// <param name="_mono"> The MonoBehaviour that runs the loading coroutine; it must outlive the load (e.g. kept with DontDestroyOnLoad). </param>
        /// <param name="_scene_name"> Name of the scene to load. </param>
        /// <param name="_on_loaded"> Called once the scene is loaded and activated. </param>
        /// <param name="_on_progress"> Called each frame while loading with the progress from 0 to 1. </param>
        /// <param name="_allow_scene_activation"> If false the loaded scene waits for <see cref="allowSceneActivation"/>. </param>
        public AsyncSceneLoader(MonoBehaviour _mono, string _scene_name, Action _on_loaded, Action<float> _on_progress, bool _allow_scene_activation)
        {
            mono = _mono;
            scene_name = _scene_name;
            on_loaded = _on_loaded;
            on_progress = _on_progress;

            operation = SceneManager.LoadSceneAsync(scene_name);
            operation.allowSceneActivation = _allow_scene_activation;
            mono.StartCoroutine(loadScene());
        }

        /// <summary> Lets the loaded scene replace the current one. </summary>
        public void allowSceneActivation()
        {
            operation.allowSceneActivation = true;
        }

        /// <summary> A coroutine that ends once the scene is loaded and activated. </summary>
        public IEnumerator waitForSceneLoad()
        {
            while (!is_loaded)
            {
                yield return null;
            }
        }

        private IEnumerator loadScene()
        {
            while (!operation.isDone)
            {
                // Unity stops the progress at 0.9 until the scene may be activated
                on_progress?.Invoke(Mathf.Clamp01(operation.progress / 0.9f));
                yield return null;
            }

            on_progress?.Invoke(1f);
            is_loaded = true;
            on_loaded?.Invoke();
        }
    }
}
