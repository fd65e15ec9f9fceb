using System;
using System.Collections;											// for IDictionary
using System.ComponentModel;										// for TypeConverter
using System.Globalization;											// for CultureInfo
using Agilent.TMDeveloper.ComponentModel.Properties;						// for localized resources


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Custom type converter used to display a user-friendly connection File Editor
	/// for PathEnds.
	/// </summary>
	class PathEndConverter : ConnectionElementConverter
	{
		/// <summary>
		/// Flag to indicate if a new instance of our object can be created.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// If the property is ReadOnly, then it can not be changed/created
			return !context.PropertyDescriptor.IsReadOnly;
		}

		/// <summary>
		/// Filters the display of property names shown in the property grid.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext</param>
		/// <param name="value">Object</param>
		/// <param name="attributes">Attribute[]</param>
		/// <returns>PropertyDescriptorCollection</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Create a list of the properties in the order chosen
			return base.GetProperties(context, value, attributes).Sort(new string[] { "AssetName", "PortName" });
		}

		/// <summary>
		/// Creates an instance of the custom object from the dictionary of property values.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext</param>
		/// <param name="propertyValues">IDictionary</param>
		/// <returns>Object</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Compose the new object instance with the proper code entry parameters
			return new PathEnd((string)propertyValues["AssetName"], (string)propertyValues["PortName"]);
		}

		/// <summary>
		/// Converts the value to a string value if the object is a PathEnd object
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture">Current _culture_.</param>
		/// <param name="value">PathEnd instance.</param>
		/// <param name="destinationType">string.</param>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Test for our right objects
			if (destinationType == typeof(string) && value is PathEnd)
			{
				// An empty end shows as "(none)" in the grid, while PathEnd.ToString returns an
				// empty string for it.
				PathEnd end = (PathEnd)value;

				// If all of the properties are empty, then the end is empty
				if (end.IsEmpty)
				{
					// Show as empty
					return "(none)";
				}
				else
				{
					// Show as asset name and port name
					return string.Format("{0}, {1}", end.AssetName, end.PortName);
				}
			}
			// Call the base object for other undefined conversions
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
