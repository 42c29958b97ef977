namespace GaldeRex.Coroutines {
	/// <summary> The eases of CoroutineExtensions as extensions on a progress: `t.easeInOutFunc()`. </summary>
	public static class EaseExtensions {
		public static float noEaseFunc(this float _t) => CoroutineExtensions.noEaseFunc(_t);
		public static float easeInFunc(this float _t) => CoroutineExtensions.easeInFunc(_t);
		public static float easeOutFunc(this float _t) => CoroutineExtensions.easeOutFunc(_t);
		public static float easeInOutFunc(this float _t) => CoroutineExtensions.easeInOutFunc(_t);
		public static float easeInBackFunc(this float _t) => CoroutineExtensions.easeInBackFunc(_t);
		public static float easeOutBackFunc(this float _t) => CoroutineExtensions.easeOutBackFunc(_t);
		public static float easeInOutBackFunc(this float _t) => CoroutineExtensions.easeInOutBackFunc(_t);
		public static float easeOutElasticFunc(this float _t) => CoroutineExtensions.easeOutElasticFunc(_t);
		public static float easeOutBounceFunc(this float _t) => CoroutineExtensions.easeOutBounceFunc(_t);
	}
}
