using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Provides a type converter to convert <see cref="Estimate"/>
    /// arrays to and from other representations
    /// </summary>
    public class EstimateArrayConverter : TmArrayTypeConverter
    {
        /// <summary>
        /// Returns whether or not this object can convert to a given type.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <param name="destinationType">
        /// A <see cref="Type"/> indicating the destination type being tested.
        /// </param>
        /// <returns>
        /// Returns true when <paramref name="destinationType"/> is a <see cref="string"/>,
        /// otherwise the next widest conversion is tested.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Usage", 
            "CA2208:InstantiateArgumentExceptionsCorrectly",
            Justification = "Dev only code, won't be localized.")]
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Strings are written by ConvertTo. Other destinations are left to the base converter.
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the <see cref="Estimate"/> array object into another representation.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <param name="culture">A <see cref="CultureInfo"/> providing the target culture for the resulting object.
        /// </param>
        /// <param name="value">A <see cref="Estimate"/> array to convert, or null.
        /// </param>
        /// <param name="destinationType">A <see cref="Type"/> of destination conversion, most likely <see cref="string"/>.
        /// </param>
        /// <returns>
        /// If <paramref name="destinationType"/> is a <see cref="string"/>, then the string converted 
        /// as a comma-separated list of a semi-colon separated list of values will be returned. If the 
        /// value is not null but the destination type is not a <see cref="string"/>, the next widest 
        /// conversion will be attempted. 
        /// If the value is null, null will be returned.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2208:InstantiateArgumentExceptionsCorrectly",
            Justification = "Dev only code, won't be localized.")]
        [SuppressMessage(
            "Microsoft.Globalization", 
            "CA1304:SpecifyCultureInfo", 
            Justification = "ToString function is used on dev-only code, so don't need to localize")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Two estimates give "{(1, 0.1, 5), (2, 0.2, 5)}", and an empty array gives "{}".
            if ((destinationType == typeof(string)) && (value != null))
            {
                // value must be an Estimate array, otherwise the cast throws.
                Estimate[] valueEstimate = (Estimate[])value;
                EstimateConverter estimateConverter = new EstimateConverter();
                string[] justStrings = (string[])Array.CreateInstance(typeof(string), valueEstimate.Length);
                for (int counter = 0; counter < valueEstimate.Length; counter++)
                {
                    // Each element is written with the invariant culture. A null element becomes
                    // an empty string, which is what the base converter returns for null.
                    justStrings[counter] = estimateConverter.ConvertToInvariantString(context, valueEstimate[counter]);
                }

                return "{" + string.Join(", ", justStrings) + "}";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns whether or not this object can convert from a given type.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="sourceType">
        /// A <see cref="Type"/> indicating the source type being tested.
        /// </param>
        /// <returns>
        /// Returns true when <paramref name="sourceType"/> is a <see cref="string"/>,
        /// otherwise false.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2208:InstantiateArgumentExceptionsCorrectly",
            Justification = "Dev only code, won't be localized.")]
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Returns false instead of asking the base class, so strings are the only accepted
            // source type.
            if (sourceType == typeof(string))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the specified <see cref="object"/> into a <see cref="Estimate"/> object array.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to TypeDescriptor information.
        /// </param>
        /// <param name="culture">
        /// A <see cref="CultureInfo"/> providing the target culture for the resulting <see cref="string"/>.
        /// </param>
        /// <param name="value">
        /// A <see cref="object"/> to convert to a <see cref="Estimate"/>. This can be a null reference.
        /// </param>
        /// <returns>
        /// If <paramref name="value"/> is a <see cref="string"/> then the return is a new
        /// <see cref="Estimate"/> array. If <paramref name="value"/> is an unsupported type
        /// then the next widest type conversion is attempted.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2208:InstantiateArgumentExceptionsCorrectly",
            Justification = "Dev only code, won't be localized.")]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string valueAsString = (string)value;

                // remove whitespace
                string tempString = valueAsString.Replace(" ", string.Empty).TrimStart('{');
                // All spaces are removed before the braces are trimmed, so "{ (1, 0.1, 5), (2,
                // 0.2, 5) }" becomes "(1,0.1,5),(2,0.2,5)".
                valueAsString = tempString.TrimEnd('}');

                // separate the list contents
                valueAsString = valueAsString.Replace("),(", "):(");
                // Replacing "),(" with "):(" marks element boundaries and leaves the commas inside
                // each estimate alone. Splitting on ':' then yields "(1,0.1,5)" and "(2,0.2,5)".
                // This depends on the spaces having been removed first. Empty entries are dropped,
                // so "{}" gives an empty array.
                string[] individualEstimate = valueAsString.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                EstimateConverter estimateConverter = new EstimateConverter();
                ArrayList estimateList = new ArrayList();

                // build the array up
                foreach (string curr in individualEstimate)
                {
                    // Each element goes through EstimateConverter with the invariant culture and
                    // must hold exactly three numbers.
                    estimateList.Add(estimateConverter.ConvertFromInvariantString(curr));
                }

                // Typed as Estimate[] rather than object[], so the result can be cast back to the
                // property's array type.
                return estimateList.ToArray(typeof(Estimate));
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
