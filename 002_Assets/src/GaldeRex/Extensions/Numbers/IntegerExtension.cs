using System;

namespace GaldeRex.Extensions.Numbers {
	public static class IntegerExtension {
		/// <summary> Whether _value stands to _reference as _comparaison says (BELOW: _value &lt; _reference ...). </summary>
		public static bool compareInt(int _value, NumberComparaison _comparaison, int _reference) {
			switch (_comparaison) {
				case NumberComparaison.BELOW:
					return _value < _reference;
				case NumberComparaison.ABOVE:
					return _value > _reference;
				case NumberComparaison.EXACT:
					return _value == _reference;
				case NumberComparaison.EXACT_AND_BELOW:
					return _value <= _reference;
				case NumberComparaison.EXACT_AND_ABOVE:
					return _value >= _reference;
				default:
					throw new ArgumentException($"Number comparaison '{_comparaison}' case not set up! In IntegerExtension.compareInt()");
			}
		}

		/// <summary> Whether _value lies between _min and _max, the bounds included or not. </summary>
		public static bool between(this int _value, int _min, int _max, bool _inclusive) =>
			_inclusive ? _value >= _min && _value <= _max : _value > _min && _value < _max;

		/// <summary> _value modulo _mod, always in [0, _mod) even for a negative _value. </summary>
		public static int modNoNegative(this int _value, int _mod) {
			if (_mod == 0)
				return 0;
			int r = _value % _mod;
			return r < 0 ? r + Math.Abs(_mod) : r;
		}
	}
}
