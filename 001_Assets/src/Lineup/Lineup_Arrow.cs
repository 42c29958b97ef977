using GaldeRex.Coroutines;
using UnityEngine;

namespace Lineup {
    /// <summary>
    /// Used as a component to grow and shrink in scale as it's selected
    /// </summary>
    public class LineupArrow : MonoBehaviour {

		[Header("Settings")]
		[SerializeField] private bool should_flip;
		[SerializeField, Range(1f, 1.5f)] private float scale_factor = 1.1f;	// how much to scale when selected

		private CoroutineRunner bob_runner;

		void Awake() => bob_runner = new CoroutineRunner(this);

		public void scale(bool _up) {
			// should_flip gives a negative scale that mirrors the arrow. Both targets keep that
			// sign, so the mirror survives selection.
			bob_runner.run(CoroutineLibrary.scaleTransform(gameObject.transform, (_up ? scale_factor : 1f) * (should_flip ? -1 : 1f), 0.2f, CoroutineExtensions.easeInOutFunc));
		}
	}
}
