using System;

namespace GaldeRex.PropertyDrawers {
	/// <summary> Inspector only: the field is shown but cannot be edited. </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ReadOnlyAttribute : Attribute { }
}
