using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Establishes a parametric attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ParametricAttribute : Attribute
	{
		/// <summary>
		/// These are shared instances. Because Value has a public setter, changing it on one of
		/// them affects every user of that field.
		/// </summary>
		public static readonly ParametricAttribute Dependent = new ParametricAttribute(Parametric.Dependent);
		public static readonly ParametricAttribute Independent = new ParametricAttribute(Parametric.Independent);

		/// <summary>
		/// Constructor.
		/// </summary>
		public ParametricAttribute(Parametric val)
		{
			Value = val;
		}

		/// <summary>
		/// Gets or sets type of parametirc property.
		/// </summary>
		public Parametric Value { get; set; }
	}
}
