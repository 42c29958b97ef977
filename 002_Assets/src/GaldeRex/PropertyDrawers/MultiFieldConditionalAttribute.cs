using System;

namespace GaldeRex.PropertyDrawers {
	/// <summary> Inspector only: shows the field when all the named bool fields are true (or, inverted, false). </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class MultiFieldConditionalAttribute : Attribute {
		public bool inverse { get; }
		public string[] fields_to_check { get; }

		public MultiFieldConditionalAttribute(params string[] _fields_to_check) : this(false, _fields_to_check) { }

		public MultiFieldConditionalAttribute(bool _inverse, params string[] _fields_to_check) {
			inverse = _inverse;
			fields_to_check = _fields_to_check ?? new string[0];
		}
	}
}
