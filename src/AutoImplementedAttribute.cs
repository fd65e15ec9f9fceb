using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Indicates the method by which a property is implemented in the designer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property), Obsolete("The AutoImplementedAttribute has been replaced by the DesignedPropertyAttribute. When making a change and saving, this component's designer will update this attribute.", false) ]
	public class AutoImplementedAttribute : Attribute
	{
		private PropertyImplementationStyle m_val = PropertyImplementationStyle.NotDesigned;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="val">PropertyImplementationStyle enumeration denoting how a property is implemented.</param>
		public AutoImplementedAttribute(PropertyImplementationStyle val)
		{
			m_val = val;
		}

		/// <summary>
		/// Gets or sets the auto implemented state of the property as represented by the PropertyImplementationStyle enumeration.
		/// </summary>
		public PropertyImplementationStyle AutoImplemented
		{
			get { return m_val; }
			set { m_val = value; }
		}

		/// <summary>
		/// Has 'Implement Property' been performed? Called from outside designers. For the default style, return true.
		/// </summary>
		public override bool IsDefaultAttribute()
		{
			// NotDesigned is the default style, the same value the field starts with, so designers
			// can treat an attribute carrying it as if the property had no attribute at all.
			return m_val == PropertyImplementationStyle.NotDesigned;
		}
	}
}
