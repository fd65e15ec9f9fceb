using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Provides the ability to convert an <see cref="Outcome"/> object to and from another type.
    /// </summary>
    public class OutcomeConverter : TypeConverter
    {
        /// <summary>
        /// Gets whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
        /// </param>
        /// <param name="sourceType">
        /// A <see cref="Type"/> that represents the type you want to convert from.
        /// </param>
        /// <returns>
        /// <c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are the only extra source type; anything else defers to the base converter.
            if (sourceType == typeof (string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
        /// </param>
        /// <param name="culture">
        /// The <see cref="CultureInfo" /> to use as the current culture.
        /// </param>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <param name="destinationType">
        /// The destination type being converted.
        /// </param>
        /// <returns>
        /// An <see cref="object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destinationType)
        {
            if (destinationType == typeof (string))
            {
                // A value that is not an Outcome throws InvalidCastException here; null throws
                // when AllOutcomes is read.
                var outcome = (Outcome) value;
                // Format example: "Overall:Pass;Limit1:Pass,ProbablyPass". Primary names use the
                // enum's ToString. ConvertFrom splits on ';', ':' and ',', so keys and secondary
                // names must not contain them.
                var strings = outcome.AllOutcomes.Select(
                    i =>
                    {
                        if (!i.Value.HasSecondaryOutcome)
                        {
                            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", i.Key,
                                                 i.Value.PrimaryOutcome.ToString());
                        }

                        return string.Format(CultureInfo.InvariantCulture, "{0}:{1},{2}", i.Key,
                                             i.Value.PrimaryOutcome.ToString(), i.Value.SecondaryOutcome);
                    });

                return string.Join(";", strings.ToArray());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
        /// </param>
        /// <param name="culture">
        /// The <see cref="CultureInfo" /> to use as the current culture.
        /// </param>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <returns>
        /// An <see cref="object"/> that represents the converted value.
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var inValue = value as string;
            if(inValue != null)
            {
                var keyValueStrings = inValue.Split(';');
                var keyValuePairs = keyValueStrings.Select(s =>
                                                               {
                                                                   // A segment without exactly one ':' becomes a
                                                                   // default pair with a null key, and that pair is
                                                                   // filtered out below. An empty input string
                                                                   // therefore yields an Outcome with no entries.
                                                                   var pairs = s.Split(':');
                                                                   if (pairs.Length != 2)
                                                                       return new KeyValuePair<string, Outcome>();

                                                                   var primaryAndSecondary = pairs[1].Split(',');

                                                                   // More than one ',' discards the segment.
                                                                   if (primaryAndSecondary.Length < 1 || primaryAndSecondary.Length > 2)
                                                                       return new KeyValuePair<string, Outcome>();

                                                                   // Parsing ignores case. An unknown name throws
                                                                   // ArgumentException, which fails the whole
                                                                   // conversion.
                                                                   var primaryOutcome =
                                                                       (PrimaryOutcome)
                                                                       Enum.Parse(typeof (PrimaryOutcome),
                                                                                  primaryAndSecondary[0], true);

                                                                   // The ordinal is recomputed from the parsed names;
                                                                   // it is not part of the text.
                                                                   var outcome = primaryAndSecondary.Length == 1
                                                                                     ? new Outcome(primaryOutcome)
                                                                                     : new Outcome(primaryOutcome,
                                                                                                   primaryAndSecondary[1]);

                                                                   return new KeyValuePair<string, Outcome>(pairs[0],
                                                                                                            outcome);
                                                               });
                // A repeated key makes ToDictionary throw ArgumentException.
                var keyValuePairCollection =
                    keyValuePairs.Where(i => i.Key != null).ToDictionary(i => i.Key, i => i.Value);

                // The "Overall" entry becomes the root outcome. If it is absent, the root keeps
                // default values and ordinal -1.
                return new Outcome(keyValuePairCollection);
            }           
            // The base TypeConverter throws NotSupportedException for source types it cannot
            // handle.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
