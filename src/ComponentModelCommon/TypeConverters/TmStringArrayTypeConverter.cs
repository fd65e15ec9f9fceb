using System;
using System.ComponentModel;
using System.Globalization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Converts only from string, passing the text to the shared array helper with string as the
    /// element type.
    /// </summary>
    public class TmStringArrayTypeConverter : TmArrayTypeConverter
    {
        /// <summary>
        /// Gets a value indicating whether this converter can convert an object in the given source type to a string array.
        /// </summary>
        /// <param name="context">A TypeDescriptorContext that provides a format context.</param>
        /// <param name="sourceType">A Type that represents the type you want to convert from.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
            return false;
        }

        /// <summary>
        /// Converts the given value object to a string array.
        /// </summary>
        /// <remarks>
        /// A null reference is an invalid value. Providing one as a property value will cause an exception to be thrown.
        /// Also, string arrays may only contain strings.  
        /// An array containing non-string elements will cause an exception to be thrown.
        /// </remarks>
        /// <param name="context">Describes the context used to format the string.</param>
        /// <param name="culture">Contains specifics about how to format the string.</param>
        /// <param name="value">The String to convert to a value object.</param>
        /// <returns>The string specified as a value object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s != null)
            {
                return ConvertFromStringHelper(s, typeof(string));
            }
            // Values that are not strings, null included, are left to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
