/*
 * Marks a property or field with a required flag that is set at construction and can be changed
 * later through its public setter.
 */
using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    [Obsolete("This attribute is obsolete. The designer will upgrade to the Resource attribute")]
	public class RequiredAttribute : Attribute
	{
		public RequiredAttribute(bool required)
		{
			Required = required;
		}

		public bool Required { get; set; }
	}
}
