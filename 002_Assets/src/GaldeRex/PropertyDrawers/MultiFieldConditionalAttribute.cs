using System;

namespace GaldeRex.PropertyDrawers {
	/// <summary> Inspector only: shows the field when all the named bool fields are true (or, inverted, false). </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class MultiFieldConditionalAttribute : Attribute {
		public MultiFieldConditionalAttribute(params string[] _fields_to_check) : this(false, _fields_to_check) { }

		public MultiFieldConditionalAttribute(bool _inverse, params string[] _fields_to_check) { }
	}
}
