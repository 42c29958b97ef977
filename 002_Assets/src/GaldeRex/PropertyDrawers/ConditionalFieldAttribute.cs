using System;

namespace GaldeRex.PropertyDrawers {
	/// <summary> Inspector only: shows the field when the named field holds one of the given values
	/// (a bool field with no value given: when it is true). Callers pass the values and, after them or
	/// between, a bool to invert the check; all are kept as given. </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class ConditionalFieldAttribute : Attribute {
		public string field_to_check { get; }
		public object[] compare_values { get; }

		public ConditionalFieldAttribute(string _field_to_check, params object[] _compare_values) {
			field_to_check = _field_to_check;
			compare_values = _compare_values ?? new object[0];
		}
	}
}
