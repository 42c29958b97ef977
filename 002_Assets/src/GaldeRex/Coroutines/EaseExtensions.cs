namespace GaldeRex.Coroutines {
	/// <summary> The eases of CoroutineExtensions that callers use as an extension on a progress: `t.easeInOutFunc()`. </summary>
	public static class EaseExtensions {
		public static float easeInBackFunc(this float _t) => CoroutineExtensions.easeInBackFunc(_t);
		public static float easeInOutFunc(this float _t) => CoroutineExtensions.easeInOutFunc(_t);
	}
}
