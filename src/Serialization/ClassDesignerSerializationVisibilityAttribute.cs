using System;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
	/// <summary>
	/// Specifies the designer serialization visibility of a class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ClassDesignerSerializationVisibilityAttribute : Attribute
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">The serialization visibility.</param>
		public ClassDesignerSerializationVisibilityAttribute(DesignerSerializationVisibility val)
		{
			// Unlike DesignerSerializationVisibilityAttribute on members, this applies to a whole
			// class. The value is stored without range checks.
			Visibility = val;
		}

		/// <summary>
		/// Gets or sets the serialization visibility.
		/// </summary>
		public DesignerSerializationVisibility Visibility { get; set; }
	}
}
