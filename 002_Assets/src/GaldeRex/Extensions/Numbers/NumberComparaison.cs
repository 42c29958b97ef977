namespace GaldeRex.Extensions.Numbers {
	/// <summary> How a number is compared to a reference. </summary>
	public enum NumberComparaison {
		BELOW,
		ABOVE,
		EXACT,
		EXACT_AND_BELOW,
		EXACT_AND_ABOVE,
	}
}
