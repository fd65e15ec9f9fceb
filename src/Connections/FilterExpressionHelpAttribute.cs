using System;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Gives the help text that the filter expression editor shows for a Filter property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class FilterExpressionHelpAttribute : Attribute
	{
		/// <summary>
		/// Creates the attribute.
		/// </summary>
		/// <param name="helpText">The help text on the expression syntax.</param>
		public FilterExpressionHelpAttribute(string helpText)
		{
			HelpText = helpText;
		}

		/// <summary>
		/// Gets the help text on the expression syntax.
		/// </summary>
		public string HelpText { get; private set; }
	}
}
