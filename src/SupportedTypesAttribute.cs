using System;
using System.Collections;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Lists the types supported by a component.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	[Obsolete("The designer should automatically remove this attribute.", false)]
	public class SupportedTypesAttribute : Attribute
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="vals">The values the attribute takes.</param>
		public SupportedTypesAttribute(params string[] vals)
		{
			// A null vals array makes the ArrayList constructor throw ArgumentNullException.
			ArrayList temp = new ArrayList(vals);
			// Only the first empty string is removed. Further empty strings and nulls stay in
			// SupportedTypes.
			temp.Remove(string.Empty);

			SupportedTypes = (string[])temp.ToArray(typeof(string));
		}

		/// <summary>
		/// Gets or sets the supported types.
		/// </summary>
		public string[] SupportedTypes { get; set; }
	}
}
