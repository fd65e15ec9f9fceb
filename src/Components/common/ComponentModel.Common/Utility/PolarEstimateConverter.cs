using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Provides a type converter to convert <see cref="PolarEstimate"/>
    /// objects to and from other representations.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1720:IdentifiersShouldNotContainTypeNames",
        Justification = "Using the term Polar is semantically correct.")]
    public class PolarEstimateConverter : ExpandableObjectConverter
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
            // InstanceDescriptor support lets designer code serialization write a constructor call
            // for the value.
            if (destinationType == typeof(string) ||
                destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            
            return base.CanConvertTo(context, destinationType);
        }
    
        /// <summary>
        /// Converts the specified <see cref="object"/> into a <see cref="PolarEstimate"/> object.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="culture">
        /// A <see cref="CultureInfo"/> providing the target culture for the resulting <see cref="string"/>.
        /// </param>
        /// <param name="value">
        /// A <see cref="object"/> to convert to a <see cref="PolarEstimate"/>. This can be a null reference.
        /// </param>
        /// <returns>
        /// If <paramref name="value"/> is a <see cref="string"/> then the return is a new <see cref="PolarEstimate"/>.
        /// unless the string provided is an empty string, in which case a null reference is returned. 
        /// If <paramref name="value"/> is an unsupported type then the next widest type conversion is attempted.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// The string does not have exactly two parts separated by a '&lt;'.
        /// </exception>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1304:SpecifyCultureInfo",
            Justification = "Using invariant parse, and culture is set.")]
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            Justification = "Using invariant parse, and culture is set.")]
        [SuppressMessage(
            "Microsoft.Usage", 
            "CA2201:DoNotRaiseReservedExceptionTypes",
            Justification = "Want to use ArgumentException instead of something else.")]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // The caller's culture is replaced, so numbers always parse with a period as the
                // decimal separator, whatever the locale.
                culture = CultureInfo.InvariantCulture;
                EstimateConverter estimateConv = new EstimateConverter();
                string valueAsString = value as string;
                // Only the exact empty string maps to null. Text made only of spaces trims to
                // nothing and is then rejected by the part-count check.
                if (valueAsString == string.Empty)
                {
                    return null;
                }

                // Brackets and spaces are stripped only at the ends, so the bracketed ToString
                // form and the unbracketed ConvertTo form are both accepted.
                valueAsString = valueAsString.TrimStart('[', ' ');
                valueAsString = valueAsString.TrimEnd(']', ' ');

                // the string should have two parts separated by a <
                string[] deliminatedString = valueAsString.Split('<');
                // Every '<' counts, so the text must hold exactly one. "(1, 0.1, 5) <(90, 0.5, 5)"
                // splits into "(1, 0.1, 5) " and "(90, 0.5, 5)", and EstimateConverter removes the
                // trailing space.
                if (deliminatedString.Length != 2)
                {
                    throw new ArgumentException(
                        string.Format("Could not convert type '{0}' to type ComplexEstimate.", value.GetType()),
                        "value");
                }

                // convert the magnitude
                Estimate magnitude = (Estimate)estimateConv.ConvertFrom(context, culture, deliminatedString[0]);

                // get the phase and convert it
                Estimate phase = (Estimate)estimateConv.ConvertFrom(context, culture, deliminatedString[1]);
                
                // An empty piece comes back from EstimateConverter as null, so Magnitude or Phase
                // can be null here.
                return new PolarEstimate(magnitude, phase);
            }

            // Non-string input goes to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the <see cref="PolarEstimate"/> object into another representation.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="culture">
        /// A <see cref="CultureInfo"/> providing the target culture for the resulting object.
        /// </param>
        /// <param name="value">
        /// A <see cref="PolarEstimate"/> to convert, or a null reference.
        /// </param>
        /// <param name="destinationType">
        /// A <see cref="Type"/> of destination conversion, most likely <see cref="string"/>.
        /// </param>
        /// <returns>
        /// If <paramref name="destinationType"/> is a <see cref="string"/>, then the string converted
        /// in the format of magnitude &lt;phase is returned. If the value is not null but 
        /// the destination type is not a <see cref="string"/>, the next widest conversion 
        /// will be attempted. If the value is null, the null reference will be returned.
        /// </returns>
        /// <remarks>
        /// This will convert to an <see cref="InstanceDescriptor"/> object as well, containing at most
        /// 2 values, corresponding to the constructor parameters of <see cref="PolarEstimate"/>.
        /// </remarks>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1304:SpecifyCultureInfo",
            Justification = "String conversion from dbl to string isn't locale specific, culture specified.")]
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            Justification = "String conversion from dbl to string isn't locale specific, culture specified.")]
        [SuppressMessage(
            "Microsoft.Security", 
            "CA2303:DoNotHardcodeLocaleSpecificStrings", 
            Justification="Dev only, won't be localized.")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value falls through to the base converter, even for a string destination.
            if ((destinationType == typeof(string)) && value != null)
            {
                culture = CultureInfo.InvariantCulture;
                    
                // get the polar estimate value
                EstimateConverter estimateConverter = new EstimateConverter();

                // Magnitude (1, 0.1, 5) and phase (90, 0.5, 5) give "(1, 0.1, 5) <(90, 0.5, 5)",
                // without the brackets that ToString adds. Each part is written with the invariant
                // culture.
                return
                    estimateConverter.ConvertTo(context, culture, ((PolarEstimate)value).Magnitude, typeof(string)) +
                    " <" +
                    estimateConverter.ConvertTo(context, culture, ((PolarEstimate)value).Phase, typeof(string));
            }
            else if ((destinationType == typeof(InstanceDescriptor)) &&
                     (value is PolarEstimate))
            {
                // The constructor is found by its two Estimate parameters, and the values must be
                // passed in the same order, Magnitude then Phase.
                Type[] constructorForTypes = { typeof(Estimate), typeof(Estimate) };
                ConstructorInfo computedConstructor = typeof(PolarEstimate).GetConstructor(constructorForTypes);
                if (computedConstructor != null)
                {
                    PolarEstimate rc = (PolarEstimate)value;
                    object[] values = { rc.Magnitude, rc.Phase };
                    // true marks the arguments as a complete description, so the designer needs no
                    // further property assignments.
                    return new InstanceDescriptor(computedConstructor, values, true);
                }
            }

            // Also reached when the constructor lookup fails.
            return base.ConvertTo(context, culture, value, destinationType);
        }
        
        /// <summary>
        /// Gets a value indicating whether changing a value on this object requires a call to
        /// <see cref="CreateInstance(ITypeDescriptorContext, IDictionary)"/> 
        /// to create a new value, using <see cref="PolarEstimate"/>.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <returns>
        /// Always returns true since this object always supports instantiation.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Editing Magnitude or Phase in a property grid rebuilds the whole object through
            // CreateInstance instead of setting the property in place.
            return true;
        }

        /// <summary>
        /// Creates an <see cref="PolarEstimate"/> using the specified context and
        /// a new set of property values.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> providing access to PropertyDescriptor information.
        /// </param>
        /// <param name="propertyValues">
        /// A <see cref="IDictionary"/> of new property values.
        /// </param>
        /// <returns>
        /// An instance of <see cref="PolarEstimate"/> representing the given <paramref name="propertyValues"/>.
        /// </returns>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The keys must match the property names exactly, and each value must be an Estimate
            // or the cast throws.
            return new PolarEstimate(
                (Estimate)propertyValues["Magnitude"],
                (Estimate)propertyValues["Phase"]);
        }
    }
}
