using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Indicates whether a component supports measurement uncertainty calculations.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class SupportsMeasurementUncertaintyAttribute : Attribute
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="val">If the component supports uncertainty calculations.</param>
		public SupportsMeasurementUncertaintyAttribute(bool val)
		{
			// There is no parameterless constructor, so support must be stated explicitly. The
			// setter allows it to change after construction.
			SupportsUncertainty = val;
		}

		/// <summary>
		/// Gets or sets whether the component supports uncertainty calculations.
		/// </summary>
		public bool SupportsUncertainty { get; set; }
	}
}
