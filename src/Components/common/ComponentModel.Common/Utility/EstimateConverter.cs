using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Provides a type converter to convert <see cref="Estimate"/>
    /// objects to and from other representations.
    /// </summary>
    public class EstimateConverter : ExpandableObjectConverter
    {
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
        /// otherwise the next widest conversion is tested.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are read by ConvertFrom. Other source types go to ExpandableObjectConverter.
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns whether or not this object can convert to a given type.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="destinationType">
        /// A <see cref="Type"/> indicating the destination type being tested.
        /// </param>
        /// <returns>
        /// Returns true when <paramref name="destinationType"/> is a <see cref="string"/> or
        /// a <see cref="InstanceDescriptor"/>, otherwise the next widest conversion is tested.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) ||
                destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            
            return base.CanConvertTo(context, destinationType);
        }
    
        /// <summary>
        /// Converts the specified <see cref="object"/> into a <see cref="Estimate"/> object.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="culture">
        /// A <see cref="CultureInfo"/> providing the target culture for the resulting <see cref="string"/>.
        /// </param>
        /// <param name="value">
        /// A <see cref="object"/> to convert to a <see cref="Estimate"/>. This can be a null reference.
        /// </param>
        /// <returns>
        /// If <paramref name="value"/> is a <see cref="string"/> then the return is a new
        /// <see cref="Estimate"/> unless the string provided is an empty string, in which case
        /// a null reference is returned. If <paramref name="value"/> is an unsupported type
        /// then the next widest type conversion is attempted.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Usage", 
            "CA2201:DoNotRaiseReservedExceptionTypes",
            Justification = "Want to use ArgumentException instead of something else.")]
        [SuppressMessage(
            "Microsoft.Security", 
            "CA2303:DoNotHardcodeLocaleSpecificStrings", 
            Justification="Dev only, won't be localized.")]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // The caller's culture is replaced and each number below is parsed invariantly, so
                // a period is always the decimal separator.
                culture = CultureInfo.InvariantCulture;
                string valueAsString = value as string;
                // Only the exact empty string maps to null. The complex and polar converters pass
                // split pieces here, so an empty piece becomes a null part.
                if (valueAsString == string.Empty)
                {
                    return null;
                }

                // Holds up to five numbers, so four or five are read and then rejected by the
                // count check. A sixth overruns the array and throws IndexOutOfRangeException
                // instead of ArgumentException.
                double[] extractedDoubleVals = { 0, 0, 0, 0, 0 };
                // Parentheses and spaces are stripped only at the ends, so "(1.5, 0.02, 9)"
                // becomes "1.5, 0.02, 9".
                valueAsString = valueAsString.TrimStart('(', ' ');
                valueAsString = valueAsString.TrimEnd(')', ' ');

                int currIndex = 0;
                TypeConverter doubleConv = new DoubleConverter();
                foreach (string currStr in valueAsString.Split(','))
                {
                    // Each piece is trimmed and parsed with the invariant culture. A blank or
                    // non-numeric piece makes DoubleConverter throw before the count is checked.
                    extractedDoubleVals[currIndex] = (double)doubleConv.ConvertFromInvariantString(currStr.Trim());
                    currIndex++;
                }

                // Exactly three numbers are required, in the order value, uncertainty, degrees of
                // freedom.
                if (currIndex != 3)
                {
                    throw new ArgumentException(
                        string.Format("Could not convert type '{0}' to type Estimate.", value.GetType()),
                        "value");
                }

                return new Estimate(extractedDoubleVals[0], extractedDoubleVals[1], extractedDoubleVals[2]);
            }

            return base.ConvertFrom(context, culture, value);
        }
        
        /// <summary>
        /// Converts the <see cref="Estimate"/> object into another representation.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="culture">
        /// A <see cref="CultureInfo"/> providing the target culture for the resulting object.
        /// </param>
        /// <param name="value">
        /// A <see cref="Estimate"/> to convert, or a null reference.
        /// </param>
        /// <param name="destinationType">
        /// A <see cref="Type"/> of destination conversion, most likely <see cref="string"/>.
        /// </param>
        /// <returns>
        /// If <paramref name="destinationType"/> is a <see cref="string"/>, then the string converted
        /// as a comma-separated list of values will be returned. If the value is not null but the
        /// destination type is not a <see cref="string"/>, the next widest conversion will be attempted.
        /// If the value is null, the null reference will be returned.
        /// </returns>
        /// <remarks>
        /// This will convert to an <see cref="InstanceDescriptor"/> object as well, containing at most
        /// 3 values, corresponding to the constructor parameters of <see cref="Estimate"/>.
        /// </remarks>
        [SuppressMessage(
            "Microsoft.Security", 
            "CA2303:DoNotHardcodeLocaleSpecificStrings", 
            Justification="Dev only, won't be localized.")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && value != null)
            {
                // Invariant text keeps the output readable by ConvertFrom on any locale.
                culture = CultureInfo.InvariantCulture;

                // The order must stay value, uncertainty, degrees of freedom to match ConvertFrom
                // and the constructor. For example, (1.5, 0.02, 9) is written as "(1.5, 0.02, 9)".
                object[] values = { ((Estimate)value).Value, ((Estimate)value).Uncertainty, ((Estimate)value).DegreesOfFreedom };
                string[] stringValues = (string[])Array.CreateInstance(typeof(string), values.Length);
                TypeConverter doubleConv = new DoubleConverter();
                for (int counter = 0; counter < values.Length; counter++)
                {
                    stringValues[counter] = doubleConv.ConvertToInvariantString(values[counter]);
                }

                return "(" + string.Join(", ", stringValues) + ")";
            }
            else if (destinationType == typeof(InstanceDescriptor) &&
                     value is Estimate)
            {
                Type[] constructorForTypes =
                {
                    typeof(double),
                    typeof(double),
                    typeof(double)
                };
                // Found by its three double parameters, and the values below must follow the same
                // order.
                ConstructorInfo estimateConstructor = typeof(Estimate).GetConstructor(constructorForTypes);
                if (estimateConstructor != null)
                {
                    Estimate estimate = (Estimate)value;
                    object[] values = { estimate.Value, estimate.Uncertainty, estimate.DegreesOfFreedom };
                    // true marks the arguments as a complete description, so no property
                    // assignments follow.
                    return new InstanceDescriptor(estimateConstructor, values, true);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        
        /// <summary>
        /// Gets a value indicating whether changing a value on this object requires a call to
        /// <see cref="CreateInstance(ITypeDescriptorContext, IDictionary)"/> 
        /// to create a new value, using <see cref="Estimate"/>.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <returns>
        /// Always returns true since this object always supports instantiation.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Editing any sub-property in a property grid rebuilds the estimate through
            // CreateInstance.
            return true;
        }

        /// <summary>
        /// Creates an <see cref="Estimate"/> using the specified context and
        /// a new set of property values.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="propertyValues">
        /// A <see cref="IDictionary"/> of new property values.
        /// </param>
        /// <returns>
        /// An instance of <see cref="Estimate"/> representing the given <paramref name="propertyValues"/>.
        /// </returns>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Each entry is unboxed to double, so a missing entry (null) or a boxed value of
            // another numeric type throws.
            return new Estimate(
                (double)propertyValues["Value"],
                (double)propertyValues["Uncertainty"],
                (double)propertyValues["DegreesOfFreedom"]);
        }
    }
}
