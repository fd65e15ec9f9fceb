/*
 * Converts Interval values to and from text such as "[0, 10]" or "(0, 10]", and to an
 * InstanceDescriptor or a CodeDom expression for designer code. ConvertFrom checks the brackets
 * and the comma split, then parses both bounds in the invariant culture. ConvertTo writes the same
 * form using round-trip "R" numbers, which is the form ConvertFrom reads. The InstanceDescriptor
 * path and IntervalCodeDomSerializer both rebuild an interval through its four-argument
 * constructor: min, max, lower boundary, upper boundary.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Converts an <see cref="Interval"/> to and from its interval notation, "[min, max]", where '[' and ']'
    /// mark closed boundaries and '(' and ')' open ones. Numbers are written in the invariant culture.
    /// </summary>
    public class IntervalConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Gets a converter for intervals.
        /// </summary>
        public static IntervalConverter GetConverter()
        {
            // Returns a new converter on each call.
            return new IntervalConverter();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                // Values that are not strings are left to the base converter.
                return base.ConvertFrom(context, culture, value);
            }

            text = text.Trim();
            // Drops the first and last characters and splits what lies between them on commas, so
            // "(0, 10]" gives "0" and " 10". Text shorter than two characters gives an empty
            // array, and the check below then throws.
            string[] bounds = text.Length < 2 ? new string[0] : text.Substring(1, text.Length - 2).Split(',');
            // bounds.Length is tested first, so an empty or one-character string is rejected
            // before text[0] is indexed. "[1]" gives one part and "[1,2,3]" gives three, and both
            // throw.
            if (bounds.Length != 2 || "[(".IndexOf(text[0]) < 0 || "])".IndexOf(text[text.Length - 1]) < 0)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not an interval such as [0, 10] or (0, 10].", value));
            }

            // Numbers must use the invariant culture, so "0.5" parses and "0,5" splits into an
            // extra part; a bound that is not a number makes double.Parse throw.
            double min = double.Parse(bounds[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            double max = double.Parse(bounds[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            // '[' makes the lower boundary Closed and '(' makes it Open; ']' and ')' do the same
            // for the upper boundary.
            return new Interval(min, max,
                text[0] == '[' ? Interval.BoundaryType.Closed : Interval.BoundaryType.Open,
                text[text.Length - 1] == ']' ? Interval.BoundaryType.Closed : Interval.BoundaryType.Open);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Interval interval = value as Interval;
            if (interval != null && destinationType == typeof(string))
            {
                // Example: a closed lower boundary at 0 with an open upper boundary at 10 is
                // written as "[0, 10)".
                return string.Format(CultureInfo.InvariantCulture, "{0}{1}, {2}{3}",
                    interval.BoundMin == Interval.BoundaryType.Closed ? '[' : '(',
                    interval.Min.ToString("R", CultureInfo.InvariantCulture),
                    interval.Max.ToString("R", CultureInfo.InvariantCulture),
                    interval.BoundMax == Interval.BoundaryType.Closed ? ']' : ')');
            }
            if (interval != null && destinationType == typeof(InstanceDescriptor))
            {
                // The constructor is found by its exact parameter types, and passing true as the
                // third argument marks the descriptor as complete, so no properties are set after
                // construction.
                ConstructorInfo constructor = typeof(Interval).GetConstructor(new[] { typeof(double), typeof(double), typeof(Interval.BoundaryType), typeof(Interval.BoundaryType) });
                return new InstanceDescriptor(constructor, new object[] { interval.Min, interval.Max, interval.BoundMin, interval.BoundMax }, true);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Writes an <see cref="Interval"/> in designer code as <c>new Interval(min, max, boundMin, boundMax)</c>,
    /// since its properties cannot be set.
    /// </summary>
    public class IntervalCodeDomSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            Interval interval = value as Interval;
            if (interval == null)
            {
                // A null interval is written as a null literal.
                return new CodePrimitiveExpression(null);
            }
            // Each boundary is written as a field reference named by the enum value's ToString,
            // for example Interval.BoundaryType.Closed.
            CodeTypeReferenceExpression boundaryType = new CodeTypeReferenceExpression(typeof(Interval.BoundaryType));
            return new CodeObjectCreateExpression(typeof(Interval),
                new CodePrimitiveExpression(interval.Min),
                new CodePrimitiveExpression(interval.Max),
                new CodeFieldReferenceExpression(boundaryType, interval.BoundMin.ToString()),
                new CodeFieldReferenceExpression(boundaryType, interval.BoundMax.ToString()));
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Reading back is left to the base expression deserializer; the cast throws when
            // codeObject is not a CodeExpression.
            return DeserializeExpression(manager, null, (CodeExpression)codeObject);
        }
    }
}
