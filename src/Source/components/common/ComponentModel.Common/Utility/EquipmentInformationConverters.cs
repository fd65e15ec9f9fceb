/*
 * Type converters for equipment information shown in the property grid and written by the
 * designer. The environmental condition converter reads and writes a value followed by its range.
 * The conditions converter splits and joins four such texts, in a fixed order, through that
 * converter. It uses the invariant culture at both ends, so the text reads back the same on any
 * machine. The calibration, tracking and asset converters only produce display text for an
 * expandable entry. The validation attribute converter turns an attribute into the constructor
 * call that designer code uses to recreate it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Converts an <see cref="EnvironmentalCondition"/> to and from its invariant string form, "value range",
    /// the range in interval notation, e.g. "23 [18, 28]".
    /// </summary>
    public class EnvironmentalConditionConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            text = text.Trim();
            // Trace "23 [18, 28]": the first bracket is at index 3, "23" parses as 23, and "[18,
            // 28]" goes to Interval.TryParse. An index of -1 (no bracket) or 0 (no value before
            // the bracket) fails the rangeStart < 1 test. Any failure throws a FormatException
            // that quotes the untrimmed input.
            int rangeStart = text.IndexOfAny(new[] { '[', '(' });
            double conditionValue;
            Interval range;
            if (rangeStart < 1
                || !double.TryParse(text.Substring(0, rangeStart).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out conditionValue)
                || !Interval.TryParse(text.Substring(rangeStart), out range))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not an environmental condition such as 23 [18, 28].", value));
            }
            return new EnvironmentalCondition(conditionValue, range);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            EnvironmentalCondition condition = value as EnvironmentalCondition;
            if (condition != null && destinationType == typeof(string))
            {
                // The "R" format writes a double that parses back to the same value. The range is
                // written by the Interval's own text form, so reading it back relies on
                // Interval.TryParse accepting that form.
                return condition.Value.ToString("R", CultureInfo.InvariantCulture) + " " + condition.Interval;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Converts <see cref="EnvironmentalConditions"/> to and from the string of its temperature, relative humidity,
    /// atmospheric pressure and line frequency conditions, separated by semicolons.
    /// </summary>
    public class EnvironmentalConditionsConverter : ExpandableObjectConverter
    {
        private readonly EnvironmentalConditionConverter m_conditionConverter = new EnvironmentalConditionConverter();

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            // ConvertFromInvariantString runs each part through the single-condition ConvertFrom
            // with the invariant culture, so a bad part throws that converter's FormatException
            // before the count is checked. For example, "a; b; c; d;" yields a fifth, empty part,
            // which fails for lack of a bracket. Ranges use commas, not semicolons, so splitting
            // on ';' does not cut a range apart.
            EnvironmentalCondition[] conditions = text.Split(';')
                .Select(s => (EnvironmentalCondition)m_conditionConverter.ConvertFromInvariantString(s)).ToArray();
            // Reached only when every part parsed, for example with three well-formed conditions.
            if (conditions.Length != 4)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' does not hold four environmental conditions.", value));
            }
            return new EnvironmentalConditions(conditions[0], conditions[1], conditions[2], conditions[3]);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            EnvironmentalConditions conditions = value as EnvironmentalConditions;
            if (conditions != null && destinationType == typeof(string))
            {
                // The order matches the constructor arguments used in ConvertFrom. The "; "
                // separator is harmless because each part is trimmed when parsed. A null condition
                // becomes empty text, which ConvertFrom later rejects.
                return string.Join("; ", new[] { conditions.Temperature, conditions.RelativeHumidity, conditions.AtmosphericPressure, conditions.LineFrequency }
                    .Select(c => m_conditionConverter.ConvertToInvariantString(c)));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Shows a <see cref="CalibrationStatus"/> in the property grid as its identity and expiration.
    /// </summary>
    public class CalibrationStatusConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// With no ConvertFrom override, this text cannot be typed back into an object; it only
        /// labels the expandable entry, whose sub-properties are edited instead. The same holds for
        /// the two converters below.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            CalibrationStatus status = value as CalibrationStatus;
            if (status != null && destinationType == typeof(string))
            {
                // The yyyy-MM-dd format shows only the date part of the expiration, in the same
                // form on every culture.
                return string.Format(CultureInfo.InvariantCulture, "{0}, {1:yyyy-MM-dd}", status.CalibrationIdentity, status.Expiration);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Shows <see cref="EquipmentTrackingInformation"/> in the property grid as its tracking identity.
    /// </summary>
    public class EquipmentTrackingInformationConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            EquipmentTrackingInformation tracking = value as EquipmentTrackingInformation;
            if (tracking != null && destinationType == typeof(string))
            {
                return tracking.TrackingIdentity;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Shows an <see cref="AssetDescriptor"/> in the property grid as its manufacturer information.
    /// </summary>
    public class AssetDescriptorConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            AssetDescriptor asset = value as AssetDescriptor;
            if (asset != null && destinationType == typeof(string))
            {
                // A missing manufacturer shows as empty text instead of failing.
                return asset.ManufacturerInformation == null ? string.Empty : asset.ManufacturerInformation.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Writes a <see cref="ValidationAttribute"/> in designer code through its constructor.
    /// </summary>
    public class ValidationAttributeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Designer serialization asks for an InstanceDescriptor when it must write code that
            // recreates the attribute.
            return destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ValidationAttribute attribute = value as ValidationAttribute;
            if (attribute != null && destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                // In interval mode the range's text is passed to the constructor; in any other
                // mode the regular expression is passed. Either way, the call is the
                // three-argument constructor (mode, validation text, error message).
                string validation = attribute.Mode == ValidationMode.Interval ? attribute.Range.ToString() : attribute.RegularExpression;
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                    typeof(ValidationAttribute).GetConstructor(new[] { typeof(ValidationMode), typeof(string), typeof(string) }),
                    new object[] { attribute.Mode, validation, attribute.ErrorMessage });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
