using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Establishes a property kind attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property), Obsolete("Superceded by PropertyStateAttribute; designer will migrate.", false)]
	public class PropertyKindAttribute : Attribute
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public PropertyKindAttribute(PropertyKinds val)
		{
			// Obsolete is applied with error false, so existing uses still compile with only a
			// warning.
			Kind = val;
		}

		/// <summary>
		/// The kind of properties this measurement has.
		/// </summary>
		public PropertyKinds Kind { get; set; }
	}
}
