using System;
using UnityEngine;

namespace GaldeRex.Coroutines {
	/// <summary> The easing curves and time sources that the coroutines of CoroutineLibrary take, and plain
	/// (non-extension) entry points to those coroutines, so that a file with `using static` of this class can
	/// call them by their bare name (C# does not bring extension methods in by bare name).
	/// Each ease maps a progress in [0, 1] to a value that starts at 0 and ends at 1 (the back and
	/// elastic ones overshoot on the way). The coroutines themselves are in CoroutineLibrary; the eases as
	/// extensions on float (`t.easeInOutFunc()`) are in EaseExtensions. </summary>
	public static partial class CoroutineExtensions {
		#region [Time Sources]
		/// <summary> The scaled time of the last frame. </summary>
		public static float getDeltaTime() => Time.deltaTime;

		/// <summary> The real time of the last frame, whatever Time.timeScale is. </summary>
		public static float getUnscaledDeltaTime() => Time.unscaledDeltaTime;
		#endregion

		#region [Eases]
		private const float BACK_OVERSHOOT = 1.70158f;

		/// <summary> Linear: no easing. </summary>
		public static float noEaseFunc(float _t) => _t;

		/// <summary> Quadratic ease in: starts slow. </summary>
		public static float easeInFunc(float _t) => _t * _t;

		/// <summary> Quadratic ease out: ends slow. </summary>
		public static float easeOutFunc(float _t) => 1f - (1f - _t) * (1f - _t);

		/// <summary> Quadratic ease in and out: starts and ends slow. </summary>
		public static float easeInOutFunc(float _t) =>
			_t < 0.5f ? 2f * _t * _t : 1f - Mathf.Pow(-2f * _t + 2f, 2f) / 2f;

		/// <summary> Pulls back below 0 before going to 1. </summary>
		public static float easeInBackFunc(float _t) =>
			(BACK_OVERSHOOT + 1f) * _t * _t * _t - BACK_OVERSHOOT * _t * _t;

		/// <summary> Overshoots above 1 before settling. </summary>
		public static float easeOutBackFunc(float _t) => backOut(_t, BACK_OVERSHOOT);

		/// <summary> Pulls back at the start and overshoots at the end. </summary>
		public static float easeInOutBackFunc(float _t) {
			float c2 = BACK_OVERSHOOT * 1.525f;
			return _t < 0.5f
				? (Mathf.Pow(2f * _t, 2f) * ((c2 + 1f) * 2f * _t - c2)) / 2f
				: (Mathf.Pow(2f * _t - 2f, 2f) * ((c2 + 1f) * (_t * 2f - 2f) + c2) + 2f) / 2f;
		}

		/// <summary> Springs past 1 and wobbles back to it. </summary>
		public static float easeOutElasticFunc(float _t) {
			if (_t <= 0f)
				return 0f;
			if (_t >= 1f)
				return 1f;
			const float c4 = (2f * Mathf.PI) / 3f;
			return Mathf.Pow(2f, -10f * _t) * Mathf.Sin((_t * 10f - 0.75f) * c4) + 1f;
		}

		/// <summary> Falls to 1 and bounces three times (the usual bounce: each bounce a quarter as high). </summary>
		public static float easeOutBounceFunc(float _t) => bounceOut(_t, 3, 0.25f);

		/// <summary> An ease out back with the given overshoot (0 gives no overshoot). </summary>
		public static Func<float, float> getCustomEaseOutBackFunc(float _overshoot) => _t => backOut(_t, _overshoot);

		/// <summary> A bounce that falls to 1 then bounces _bounces times, the first bounce rising _bounce_height
		/// (a fraction of the fall) and each next one that fraction of the one before. </summary>
		public static Func<float, float> getCustomEaseOutBounceFunc(int _bounces, float _bounce_height) => _t => bounceOut(_t, _bounces, _bounce_height);

		private static float backOut(float _t, float _overshoot) {
			float u = _t - 1f;
			return 1f + (_overshoot + 1f) * u * u * u + _overshoot * u * u;
		}

		// A ball dropped from height 1 under constant gravity, each bounce reaching _height times the one before.
		// The fall takes 1 unit of time, a bounce of height h takes 2 * sqrt(h); the whole is scaled to [0, 1].
		private static float bounceOut(float _t, int _bounces, float _height) {
			if (_t <= 0f)
				return 0f;
			if (_t >= 1f)
				return 1f;
			_height = Mathf.Clamp01(_height);
			_bounces = Mathf.Max(0, _bounces);

			float total = 1f, h = 1f;
			for (int i = 0; i < _bounces; i++) {
				h *= _height;
				total += 2f * Mathf.Sqrt(h);
			}

			float time = _t * total;
			if (time < 1f)
				return time * time;
			time -= 1f;
			h = 1f;
			for (int i = 0; i < _bounces; i++) {
				h *= _height;
				float half = Mathf.Sqrt(h);
				if (time < 2f * half) {
					float from_top = time - half;
					return 1f - (h - from_top * from_top);
				}
				time -= 2f * half;
			}
			return 1f;
		}
		#endregion
	}
}
