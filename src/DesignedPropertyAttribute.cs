using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Describes how a property is implemented in the designer and which bindings it has.
	/// </summary>
	[DesignerSerializer("Agilent.TMDeveloper.Design.DesignedPropertyAttributeSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(CodeDomSerializer))]
	[AttributeUsage(AttributeTargets.Property)]
	public class DesignedPropertyAttribute : Attribute
	{
		private readonly PropertyImplementation m_propertyImplementation;

		/// <summary>
		/// Starts as an empty array so Bindings is never null when only the first constructor runs.
		/// </summary>
		private readonly string[] m_bindings = new string[0];

		/// <summary>
		/// Initializes a new instance with no bindings.
		/// </summary>
		/// <param name="propertyImplementation">How the property is implemented.</param>
		public DesignedPropertyAttribute(PropertyImplementation propertyImplementation)
		{
			m_propertyImplementation = propertyImplementation;
		}

		/// <summary>
		/// Initializes a new instance with a list of bindings.
		/// </summary>
		/// <param name="propertyImplementation">How the property is implemented.</param>
		/// <param name="bindings">The bindings of the property.</param>
		public DesignedPropertyAttribute(PropertyImplementation propertyImplementation, params string[] bindings)
			: this(propertyImplementation)
		{
			// A null bindings array makes the ArrayList constructor throw ArgumentNullException.
			ArrayList temp = new ArrayList(bindings);
			// Remove drops only the first empty string. Later empty strings and null entries are
			// kept.
			temp.Remove(string.Empty);

			m_bindings = (string[])temp.ToArray(typeof(string));
		}

		/// <summary>
		/// Initializes a new instance with one binding.
		/// </summary>
		public DesignedPropertyAttribute(PropertyImplementation propertyImplementation, string binding)
			: this(propertyImplementation, new string[] { binding })
		{
		}

		/// <summary>
		/// Initializes a new instance with two bindings.
		/// </summary>
		public DesignedPropertyAttribute(PropertyImplementation propertyImplementation, string binding1, string binding2)
			: this(propertyImplementation, new string[] { binding1, binding2 })
		{
		}

		/// <summary>
		/// Initializes a new instance with three bindings.
		/// </summary>
		public DesignedPropertyAttribute(PropertyImplementation propertyImplementation, string binding1, string binding2, string binding3)
			: this(propertyImplementation, new string[] { binding1, binding2, binding3 })
		{
		}

		/// <summary>
		/// Gets how the property is implemented.
		/// </summary>
		public PropertyImplementation PropertyImplementation
		{
			get
			{
				return m_propertyImplementation;
			}
		}

		/// <summary>
		/// Gets the bindings of the property.
		/// </summary>
		public string[] Bindings
		{
			get
			{
				// Returns the stored array itself, not a copy, so changes made by a caller alter
				// this attribute.
				return m_bindings;
			}
		}
	}
}
