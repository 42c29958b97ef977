// Stand-in for UnityEngine.SceneManagement. Scenes are not written: loading one records its name,
// destroys the objects that are not kept with DontDestroyOnLoad, has the program that hosts the game make
// what the scene holds (sceneContent, as Unity reads a scene file), and raises sceneLoaded.
using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		/// <summary>The objects at the top of the hierarchy: every object lives in the one loaded scene.</summary>
		public int rootCount => Engine.rootObjects().Count();
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		static Scene s_active = new Scene { name = "" };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		/// <summary>Makes a scene's objects, by the scene's name, before they wake (what Unity reads from the scene file).</summary>
		public static Action<string> sceneContent;

		public static Scene GetActiveScene() => s_active;

		public static void LoadScene(string _name, LoadSceneMode _mode)
		{
			if (_mode == LoadSceneMode.Single) Engine.unloadScene();
			s_active = new Scene { name = _name };
			sceneContent?.Invoke(_name);
			sceneLoaded?.Invoke(s_active, _mode);
		}

		public static AsyncOperation LoadSceneAsync(string _name) => LoadSceneAsync(_name, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string _name, LoadSceneMode _mode) => new SceneLoadOperation(_name, _mode);

		/// <summary>A scene load that happens on the next frame once activation is allowed, as Unity's does.</summary>
		sealed class SceneLoadOperation : AsyncOperation
		{
			public SceneLoadOperation(string _name, LoadSceneMode _mode)
			{
				isDone = false;
				var runner = new GameObject("SceneLoader");
				Object.DontDestroyOnLoad(runner);
				runner.AddComponent<SceneLoadRunner>().run(this, () => { LoadScene(_name, _mode); isDone = true; });
			}
		}
	}

	sealed class SceneLoadRunner : MonoBehaviour
	{
		internal void run(AsyncOperation _operation, Action _load) => StartCoroutine(wait(_operation, _load));
		System.Collections.IEnumerator wait(AsyncOperation _operation, Action _load)
		{
			yield return null;
			while (!_operation.allowSceneActivation) yield return null;
			_load();
			Destroy(gameObject);
		}
	}
}
