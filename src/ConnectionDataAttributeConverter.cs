using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Converts the ConnectionDataAttribute to a string, such as "System: URL".
	/// </summary>
	public class ConnectionDataAttributeConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Returns whether the converter supports CreateInstance
		/// </summary>
		/// <param name="context">Type descriptor context.</param>
		/// <returns>Returns whether the converter supports CreateInstance.</returns>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Creates an instance of the ConnectionData attribute.
		/// </summary>
		/// <param name="context">Type descriptor context.</param>
		/// <param name="propertyValues">A collection of new property values.</param>
		/// <returns>Object.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Two values mean the Url and System were edited separately, and the keys must match
			// those property names. One value is expected to be the whole attribute under "Value";
			// "as" yields null if it is some other type. Any other count falls back to an empty
			// instance.
			if (propertyValues.Count == 2)
			{
				return new ConnectionDataAttribute((string)propertyValues["Url"], (string)propertyValues["System"]);
			}
			else if (propertyValues.Count == 1)
			{
				return propertyValues["Value"] as ConnectionDataAttribute;
			}
			else
			{
				return new ConnectionDataAttribute();
			}
		}

		/// <summary>
		/// Gets the property descriptor collection for this object.
		/// </summary>
		/// <remarks>
		/// TypeId is a property of all attributes, but it cannot be editing, so it is hidden.
		/// </remarks>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			ArrayList list = new ArrayList();
			foreach (PropertyDescriptor desc in base.GetProperties(context, value, attributes))
			{
				// Filtering by name keeps the other descriptors in their original order.
				if (desc.Name != "TypeId") list.Add(desc);
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
		}
	}
}
