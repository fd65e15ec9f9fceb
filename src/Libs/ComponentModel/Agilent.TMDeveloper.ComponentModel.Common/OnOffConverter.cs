using System;
using System.ComponentModel;
using System.Globalization;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Used instead of the default bool converter by JediIO and ConnectedIO. It writes true and
    /// false as ON and OFF, and reads ON, OFF, 1 and 0.
    /// </summary>
    internal class OnOffConverter : TypeConverter
    {
        /// <summary>
        /// Determines if a type can be converted from another type
        /// </summary>
        /// <param name="context">I think this is for feedback of the conversion process, I don't know.</param>
        /// <param name="sourceType">The source type, typically string coming into the converter</param>
        /// <returns>returns true if the conversion is possible, false if it is not possible</returns>

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) // if the parameter type is a string, return true as we know this is possible
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Determines if a type can be converted to another type
        /// </summary>
        /// <param name="context">I think this is for feedback of the conversion process, I don't know.</param>
        /// <param name="destinationType">The destination type, typically string going out of the converter</param>
        /// <returns>returns true if the conversion is possible, false if it is not possible</returns>

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string)) // if the parameter type is a string, return true as we know this is possible
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts an incoming value into an outgoing string.
        /// </summary>
        /// <param name="context">I think this is for feedback of the conversion process, I don't know.</param>
        /// <param name="culture">The culture to set the return value to if there are date stamp formatting issues</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The type of the value to be converted to.</param>
        /// <returns>returns the converted value as a string value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is bool && destinationType == typeof(string))
            {
                // Only bool to string is handled here; everything else goes to the base converter.
                return ((bool)value) ? "ON" : "OFF";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Converts an incoming string into its value.
        /// </summary>
        /// <param name="context">I think this is for feedback of the conversion process, I don't know.</param>
        /// <param name="culture">The culture to set the return value to if there are date stamp formatting issues.</param>
        /// <param name="value">The value that MAY need to be converted from type string.</param>
        /// <returns>Returns the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Trimmed and upper-cased invariantly, so " on\n" and "On" both read as true.
                String input = ((string)value).Trim().ToUpperInvariant();

                // Any other text, such as "TRUE", falls through to the base, which throws
                // NotSupportedException.
                if (input == "ON" || input == "1")
                {
                    return true;
                }
                else if (input == "OFF" || input == "0")
                {
                    return false;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
