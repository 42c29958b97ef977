using System;

namespace GaldeRex.PropertyDrawers {
	/// <summary> Inspector only: shows the field when the named field holds one of the given values
	/// (a bool field with no value given: when it is true). Callers pass the values and, after them or
	/// between, a bool to invert the check; only the inspector reads them. </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class ConditionalFieldAttribute : Attribute {
		public ConditionalFieldAttribute(string _field_to_check, params object[] _compare_values) { }
	}
}
