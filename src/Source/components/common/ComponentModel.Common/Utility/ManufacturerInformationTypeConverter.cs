using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Provides a type converter to convert an <see cref="ManufacturerInformation"/> object to and from other
    /// representations. 
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Much of the dependency would be from .NET framework. Interop is used for integer interop " +
                        "and EstimateConverter used for estimate fields.")]
    public class ManufacturerInformationTypeConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Converts a <see cref="ManufacturerInformation"/> object into a string representation.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <param name="culture">
        /// A <see cref="CultureInfo"/> providing the target culture for the resulting string.
        /// </param>
        /// <param name="value">
        /// An <see cref="ManufacturerInformation"/> to convert to a string.
        /// May be a null reference.
        /// </param>
        /// <param name="destinationType">
        /// The <see cref="Type"/> of destination conversion. The type must be a string.
        /// </param>
        /// <returns>
        /// A string representation of the specified <see cref="ManufacturerInformation"/> object.
        /// If <paramref name="value"/> is null, the null reference will be returned.
        /// Otherwise, comma-separated representation of the characteristic with manufacturer
        /// first, then model, then serial, with any strings that don't contain actual characters
        /// omitted entirely.
        /// </returns>
        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The as test sends null and values of other types to the base converter instead of
            // casting them.
            if (destinationType == typeof(string) && value as ManufacturerInformation != null)
            {
                ManufacturerInformation tmiProperty = (ManufacturerInformation)value;

                StringBuilder sb = new StringBuilder();
                // string.Compare against the empty string is positive only for a non-empty string.
                // Null compares lower, so both null and empty fields are skipped.
                if (string.Compare(tmiProperty.Manufacturer, string.Empty) > 0)
                {
                    sb.Append(tmiProperty.Manufacturer);
                }

                if (string.Compare(tmiProperty.Model, string.Empty) > 0)
                {
                    // A comma is added only when something comes before it, so the text never
                    // starts with a comma. Manufacturer "M", an empty model and serial "S" give
                    // "M,S".
                    if (sb.Length > 0)
                    {
                        sb.Append(',');
                    }

                    sb.Append(tmiProperty.Model);
                }

                if (string.Compare(tmiProperty.Serial, string.Empty) > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(',');
                    }

                    sb.Append(tmiProperty.Serial);
                }

                // If all three fields are null or empty, the result is an empty string.
                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns a value indicating whether any conversions are possible from an
        /// <see cref="ManufacturerInformation"/> to a different representation.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <param name="destinationType">
        /// The <see cref="Type"/> of destination conversion. The type must be a string.
        /// </param>
        /// <returns>
        /// Whether or not conversions are possible.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only string output is handled here. Other destinations are left to the base
            // converter.
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Gets a value indicating whether this object supports the GetProperties method.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <returns>
        /// Whether or not the object supports the GetProperties method.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Lets a property grid expand the value into its sub-properties.
            return true;
        }

        /// <summary>
        /// Returns a collection of properties for an <see cref="ManufacturerInformation"/> value.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <param name="value">
        /// An <see cref="ManufacturerInformation"/> to retrieve properties for.
        /// </param>
        /// <param name="attributes">
        /// An array of <see cref="Attribute"/> types for filtering properties.
        /// </param>
        /// <returns>
        /// A collection of properties for the object, or a null reference, if there are no properties.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties come from the type, not from value, so every instance shows the same set,
            // filtered by attributes.
            PropertyDescriptorCollection propertyDescriptorCollection =
                TypeDescriptor.GetProperties(typeof(ManufacturerInformation), attributes);

            // Sort puts these names first, in this order. Properties not named here follow
            // alphabetically, and names with no matching property are ignored.
            string[] sortOrder =
            {
                "Description",
                "Manufacturer",
                "Model",
                "Serial",
                "Options",
                "FirmwareVersion",
                "HardwareRevision",
                "AbbreviatedManufacturer",
                "BrandingName",
                "Family"
            };

            return propertyDescriptorCollection.Sort(sortOrder);
        }

        /// <summary>
        /// Indicates whether changing a value on this object requires a call to the
        /// <see cref="CreateInstance"/> method to create a new value.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <returns>
        /// Whether or not the <see cref="CreateInstance"/> method should be called to create a new value.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Any sub-property edit rebuilds the whole object through CreateInstance.
            return true;
        }

        /// <summary>
        /// Creates an instance of an <see cref="ManufacturerInformation"/> using the specified
        /// context and the specified set of new property values.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <param name="propertyValues">
        /// A dictionary of new property values.
        /// </param>
        /// <returns>
        /// An object representing the new value.
        /// </returns>
        /// <remarks>
        /// Unlike many other type converters, all properties must be supplied for this method to
        /// construct a new object.
        /// </remarks>
        public override object CreateInstance(
            ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Every entry is read and cast, and a value of the wrong type throws, so the
            // dictionary has to carry all properties.
            string manufacturer = (string)propertyValues["Manufacturer"];
            string model = (string)propertyValues["Model"];
            string serial = (string)propertyValues["Serial"];
            Options options = new Options((IEnumerable<string>)propertyValues["Options"]);
            string firmware = (string)propertyValues["FirmwareVersion"];
            string hardware = (string)propertyValues["HardwareRevision"];
            string abbreviatedManufacturer = (string)propertyValues["AbbreviatedManufacturer"];
            string brandingName = (string)propertyValues["BrandingName"];
            string description = (string)propertyValues["Description"];
            string family = (string)propertyValues["Family"];

            // Arguments are positional, so their order has to follow the constructor's parameter
            // list.
            return new ManufacturerInformation(
                manufacturer,
                model,
                serial,
                options,
                firmware,
                hardware,
                abbreviatedManufacturer,
                brandingName,
                description);
        }
    }
}
