using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Establishes a property state attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyStateAttribute : Attribute
	{

		/// <summary>
		/// Shared instances, one per state. State has a public setter, so assigning it on one of
		/// these changes it for every holder of that field.
		/// </summary>
		public static readonly PropertyStateAttribute Assemble = new PropertyStateAttribute(PropertyState.Assemble);
		public static readonly PropertyStateAttribute Cleanup = new PropertyStateAttribute(PropertyState.Cleanup);
		public static readonly PropertyStateAttribute Run = new PropertyStateAttribute(PropertyState.Run);
		public static readonly PropertyStateAttribute Setup = new PropertyStateAttribute(PropertyState.Setup);

		/// <summary>
		/// Initializes a new instance of the PropertyStateAttribute class.
		/// </summary>
		/// <param name="val">The state a property parameter is associated with.</param>
		public PropertyStateAttribute(PropertyState val)
		{
			State = val;
		}

		/// <summary>
		/// The state the property is associated with.
		/// </summary>
		public PropertyState State { get; set; }
	}
}
