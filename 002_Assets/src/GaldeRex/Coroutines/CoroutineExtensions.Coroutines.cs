/*
 * Every member hands its arguments, unchanged and in the same order, to the CoroutineLibrary
 * method of the same name and returns what that gives back, holding no state of its own. Apart
 * from start, each returns an IEnumerator, which does nothing until it is started (for instance
 * through start with a MonoBehaviour).
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRex.Coroutines {
	/// <summary> Plain (non-extension) entry points to the coroutines of CoroutineLibrary, for the files that
	/// import this class with `using static` and call them by their bare name. Kept apart from the eases
	/// because it needs CoroutineLibrary (and so TMPro and the UI types). </summary>
	public static partial class CoroutineExtensions {
		#region [Coroutines By Bare Name]
		/// <summary>
		/// T is generic only so that any MonoBehaviour subclass is accepted; it adds nothing beyond
		/// MonoBehaviour itself.
		/// </summary>
		public static Coroutine start<T>(IEnumerator _coroutine, T _mono) where T : MonoBehaviour => CoroutineLibrary.start(_coroutine, _mono);

		public static IEnumerator wait(float _duration) => CoroutineLibrary.wait(_duration);
		public static IEnumerator wait(float _duration, Action _callback) => CoroutineLibrary.wait(_duration, _callback);

		public static IEnumerator addCallback(IEnumerator _coroutine, Action _callback) => CoroutineLibrary.addCallback(_coroutine, _callback);

		/// <summary>
		/// The overload without _ease_func leaves the curve to CoroutineLibrary's own fade
		/// overload.
		/// </summary>
		public static IEnumerator fade(CanvasGroup _group, float _target, float _duration) => CoroutineLibrary.fade(_group, _target, _duration);
		public static IEnumerator fade(CanvasGroup _group, float _target, float _duration, Func<float, float> _ease_func) => CoroutineLibrary.fade(_group, _target, _duration, _ease_func);

		/// <summary>
		/// Every _ease_func slot takes any Func&lt;float, float&gt;, such as the eases in the other
		/// part of CoroutineExtensions (easeInOutFunc, for example) or one built by
		/// getCustomEaseOutBackFunc(0.5f).
		/// </summary>
		public static IEnumerator fadeToColour(Image _img, Color _target, float _duration, Func<float, float> _ease_func) => CoroutineLibrary.fadeToColour(_img, _target, _duration, _ease_func);

		public static IEnumerator moveTransform(Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func) => CoroutineLibrary.moveTransform(_trans, _target, _duration, _ease_func);

		/// <summary>
		/// Unlike moveTransform, the target is given as a function rather than as a fixed Vector3.
		/// </summary>
		public static IEnumerator moveTransformToMovingTarget(Transform _trans, Func<Vector3> _get_pos, float _duration, Func<float, float> _ease_func) =>
			CoroutineLibrary.moveTransformToMovingTarget(_trans, _get_pos, _duration, _ease_func);

		public static IEnumerator scaleTransform(Transform _trans, float _target, float _duration, Func<float, float> _ease_func) => CoroutineLibrary.scaleTransform(_trans, _target, _duration, _ease_func);

		public static IEnumerator shake(Transform _transform, float _duration, float _power) => CoroutineLibrary.shake(_transform, _duration, _power);

		public static IEnumerator countDown(TMP_Text _text, string _before, string _after, int _start_number, int _end_number, float _duration, Func<float, float> _ease) =>
			CoroutineLibrary.countDown(_text, _before, _after, _start_number, _end_number, _duration, _ease);
		#endregion
	}
}
