/*
 * Defines a set of named compliance modes and converts any mode to and from one comma-separated
 * string. Each mode is a name, display name, description and two flags. The static constructor
 * builds the predefined modes once. Equality compares all five fields, so a parsed copy equals the
 * predefined instance it came from. ToString goes through StandardsConverter: ConvertTo writes the
 * five fields, escaped by StringExtensions.Escape, and ConvertFrom splits them back, so both must
 * keep the same field order.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Linq;

namespace Agilent.TMDeveloper.ComponentModel
{
    [DataContract]
    [TypeConverter(typeof(StandardsConverter))]
    public class StandardsCompliance
    {
        public static StandardsCompliance CommercialCalibration { get; private set; }
        public static StandardsCompliance ZeroGuardband { get; private set; }
        public static StandardsCompliance Expanded { get; private set; }
        public static StandardsCompliance ManagedRisk { get; private set; }
        public static StandardsCompliance ZeroGuardbandLegacy { get; private set; }
        public static StandardsCompliance ExpandedLegacy { get; private set; }
        public static StandardsCompliance OverallCompliance { get; private set; }

        /// <summary>
        /// Runs once before first use. Modes built with the three-argument constructor get both
        /// flags true. Commercial and ZeroGuardbandLegacy pass false for both, so they neither
        /// require a valid uncertainty nor report Indeterminate.
        /// </summary>
        static StandardsCompliance()
        {
            CommercialCalibration = new StandardsCompliance(
                "Commercial", "Commercial",
                "Acceptance limits equal the specifications.\n" +
                "Does not include Indeterminate outcomes.\n" +
                "Commercial reports.",
                false,
                false);

            ZeroGuardband = new StandardsCompliance(
                "ZeroGuardband", "Zero guard band",
                "Acceptance limits equal the specifications.\n" +
                "Includes Indeterminate outcomes.\n" +
                "ANSI/NCSL Z540-1 compliant reports.");

            Expanded = new StandardsCompliance(
                "ExpandedUncertainty", "Expanded uncertainty guard band",
                "Acceptance limits equal the specifications minus the expanded uncertainty.\n" +
                "Includes Indeterminate outcomes.\n" +
                "ANSI/NCSL Z540-1, ANSI/NCSL Z540.3:2006, ISO 17025 compliant reports.");

            ManagedRisk = new StandardsCompliance(
                "ManagedRisk", "Managed risk guard band",
                "Acceptance limits ensure false-accept risk is less than 2%.\n" +
                "Includes Indeterminate outcomes.\n" +
                "ANSI/NCSL Z540-1, ANSI/NCSL Z540.3:2006 compliant reports.");

            ZeroGuardbandLegacy = new StandardsCompliance(
                "ZeroGuardbandLegacy", "Guard band off (Z540-1)",
                "Acceptance limits equal the specifications.\n" +
                "Does not include Indeterminate outcomes.\n" +
                "ANSI/NCSL Z540-1compliant reports.",
                false,
                false);

            ExpandedLegacy = new StandardsCompliance(
                "ExpandedLegacy", "Guard band on (17025)",
                "Acceptance limits equal the specifications minus the expanded uncertainty.\n" +
                "Measured values between the acceptance limits and the specification " +
                "reported as Indeterminate.\n" +
                "ISO 17025 compliant reports.");

            OverallCompliance = new StandardsCompliance(
                "Overall", "Overall Compliance", "Overall Compliance");
        }

        /// <summary>
        /// Empty strings rather than null keep GetHashCode, which calls Name.GetHashCode, from
        /// failing; both flags stay false.
        /// </summary>
        public StandardsCompliance() 
        {
            Name = string.Empty;
            DisplayName = string.Empty;
            Description = string.Empty;
        }

        /// <summary>
        /// Passes true for both RequiresValidUncertainty and ReportsIndeterminate.
        /// </summary>
        public StandardsCompliance(string name, string displayName, string description) : 
            this(name, displayName, description, true, true)
        {
        }

        public StandardsCompliance(string name, string displayName, string description, bool requiresValidUncertainty, bool reportsIndeterminate)
        {
            // Any null string is rejected with ArgumentException, so each instance built here has
            // non-null text for Equals, GetHashCode and the converter.
            if (name == null || displayName == null || description == null)
                throw new ArgumentException("Invalid arguments to standards (nulls are not allowed).");

            Name = name;
            DisplayName = displayName;
            Description = description;
            RequiresValidUncertainty = requiresValidUncertainty;
            ReportsIndeterminate = reportsIndeterminate;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string DisplayName { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public bool RequiresValidUncertainty { get; private set; }

        [DataMember]
        public bool ReportsIndeterminate { get; private set; }

        /// <summary>
        /// For OverallCompliance this yields "Overall,Overall Compliance,Overall
        /// Compliance,True,True", which StandardsConverter.ConvertFrom parses back into an equal
        /// instance.
        /// </summary>
        public override string ToString()
        {
            return new StandardsConverter().ConvertToInvariantString(this);
        }

        public override bool Equals(object obj)
        {
            StandardsCompliance sc = obj as StandardsCompliance;
            if (sc == null)
                return false;

            // Value equality over all five fields, so a mode read back from its string equals the
            // static instance it was written from.
            return Name == sc.Name &&
                DisplayName == sc.DisplayName &&
                Description == sc.Description &&
                RequiresValidUncertainty == sc.RequiresValidUncertainty &&
                ReportsIndeterminate == sc.ReportsIndeterminate;
        }

        public override int GetHashCode()
        {
            // Hashing only Name stays consistent with Equals, since equal instances share the same
            // Name.
            return Name.GetHashCode();
        }

        public static bool operator ==(StandardsCompliance lhs, StandardsCompliance rhs)
        {
            // The static object.Equals returns true when both are null or the same reference,
            // false when only one is null, and otherwise calls the instance Equals above.
            return Equals(lhs, rhs);
        }

        public static bool operator !=(StandardsCompliance lhs, StandardsCompliance rhs)
        {
            return !(lhs == rhs);
        }
    }

    public class StandardsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string input = value as string;
            if (input != null)
            {
                // Fields are comma separated; a field holding a comma is quoted, as StringExtensions.Escape writes it
                string[] parts = Regex.Matches(input, "(?<=^|,)(\"(?:[^\"]|\"\")*\"|[^,]*)").Cast<Match>()
                    .Select(m => m.Value.StartsWith("\"") ? m.Value.Substring(1, m.Value.Length - 2).Replace("\"\"", "\"") : m.Value).ToArray();
                // The pattern takes a field that starts at the beginning or after a comma. The
                // field is either a quoted run, in which doubled quotes stand for one quote, or
                // any run without commas. A quoted match loses its outer quotes and has doubled
                // quotes undone. For a,"b,c",d,True,False the parts are a, b,c, d, True and False.
                // Empty fields are kept, so an empty input gives one part and throws here; parts
                // past the fifth are ignored.
                if (parts.Length < 5)
                {
                    throw new InvalidProgramException("Invalid string format for StandardsCompliance: " + input);
                }

                string name = parts[0];
                string displayName = parts[1];
                string desc = parts[2];
                // bool.Parse accepts True or False in any letter case, which covers what ConvertTo
                // writes, and throws FormatException on other text.
                bool requiresValidUncertainty = bool.Parse(parts[3]);
                bool reportsIndeterminate = bool.Parse(parts[4]);

                return new StandardsCompliance(name, displayName, desc, requiresValidUncertainty, reportsIndeterminate);
            }
            // Non-string input goes to the base TypeConverter, which throws NotSupportedException.
            return base.ConvertFrom(context, culture, value);
        }

        //string conversion will work for all standards compliance values:
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A value of another type fails this cast with InvalidCastException.
                StandardsCompliance sc = (StandardsCompliance)value;
                // The flags use the invariant culture, so they are written as True or False
                // whatever the current culture is.
                string[] parts = { sc.Name.Escape(), sc.DisplayName.Escape(),
                    sc.Description.Escape(), sc.RequiresValidUncertainty.
                    ToString(CultureInfo.InvariantCulture),
                    sc.ReportsIndeterminate.ToString(CultureInfo.InvariantCulture) };

                var str = string.Join(",", parts);
                return str;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public static class StringExtensions
    {
        public static string Escape(this string s)
        {
            // Only text holding a comma is quoted, with inner quotes doubled: a,"b" becomes
            // "a,""b""", which ConvertFrom reads back as a,"b".
            return s.Contains(',') ? '"' + s.Replace("\"", "\"\"") + '"' : s;
        }
    }
}
