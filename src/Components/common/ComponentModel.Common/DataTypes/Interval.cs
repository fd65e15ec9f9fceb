using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Represents a mathematical interval of numbers.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Utility.IntervalConverter))]
    [DesignerSerializer(typeof(Utility.IntervalCodeDomSerializer), typeof(CodeDomSerializer))]
    [DataContract]
    public class Interval
    {
        /// <summary>
        /// Represents an <see cref="Interval"/> where both the minimum and maximum
        /// values are zero, but the maximum value is not less than the minimum value.
        /// This field is <b>read-only</b>.
        /// </summary>
        public static readonly Interval Empty = new Interval();

        /// <summary>
        /// Represents an <see cref="Interval"/> where both the minimum and maximum
        /// values are <see cref="double.NaN"/>. This field is <b>read-only</b>.
        /// </summary>
        public static readonly Interval NaN = new Interval(double.NaN, double.NaN, BoundaryType.Closed, BoundaryType.Closed);

        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> class
        /// using the <see cref="Interval.Empty"/> interval.
        /// </summary>
        public Interval()
        {
            // Min and Max of zero with closed bounds describe the single point 0. Interval.Empty
            // therefore reports IsEmpty as false and Contains(0) as true.
            this.Min = 0;
            this.Max = 0;
            this.BoundMin = BoundaryType.Closed;
            this.BoundMax = BoundaryType.Closed;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> class
        /// to have the specified minimum, maximum, and boundaries.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="boundMin">The minimum boundary type.</param>
        /// <param name="boundMax">The maximum boundary type.</param>
        /// <exception cref="ArgumentException">The minimum is greater than the maximum.</exception>
        public Interval(double min, double max, BoundaryType boundMin, BoundaryType boundMax)
        {
            // Equal values are allowed. Comparisons with NaN are false, so NaN bounds pass this
            // check, which is how Interval.NaN is built.
            if (min > max)
            {
                throw new ArgumentException(string.Format(Resources.IntervalMinGreaterThanMax, min, max));
            }

            this.Min = min;
            this.Max = max;
            this.BoundMin = boundMin;
            this.BoundMax = boundMax;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> class
        /// to have the specified minimum and maximum values.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        public Interval(double min, double max)
        {
            // Same check as the four-argument constructor, with both boundaries closed.
            if (min > max)
            {
                throw new ArgumentException(string.Format(Resources.IntervalMinGreaterThanMax, min, max));
            }

            this.Min = min;
            this.Max = max;
            this.BoundMin = BoundaryType.Closed;
            this.BoundMax = BoundaryType.Closed;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> class
        /// to have the same minimum, maximum, and boundaries as the specified interval.
        /// </summary>
        /// <param name="i">The interval to copy.</param>
        public Interval(Interval i)
        {
            // Copies the four fields, so the new interval is independent of i afterwards. i must
            // not be null.
            this.Min = i.Min;
            this.Max = i.Max;
            this.BoundMin = i.BoundMin;
            this.BoundMax = i.BoundMax;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> class
        /// to have the specified minimum and maximum boundaries.
        /// </summary>
        /// <param name="boundMin">The minimum boundary type.</param>
        /// <param name="boundMax">The maximum boundary type.</param>
        public Interval(BoundaryType boundMin, BoundaryType boundMax)
        {
            // Min and Max are fixed at zero, so any open boundary makes the result empty: (0, 0),
            // [0, 0) and (0, 0] all report IsEmpty.
            this.Min = 0;
            this.Max = 0;
            this.BoundMin = boundMin;
            this.BoundMax = boundMax;
        }

        /// <summary>The different types of mathematical boundaries.</summary>
        [DataContract]
        public enum BoundaryType
        {
            /// <summary>Open boundary, excluding the boundaries as valid values</summary>
            [EnumMember]
            Open,

            /// <summary>Closed boundary, including the boundaries as valid values</summary>
            [EnumMember]
            Closed,
        }

        /// <summary>
        /// Gets a value indicating whether the interval has elements from boundaries.
        /// </summary>
        /// <value>A value indicating whether or not the interval is empty.</value>
        [Description("Computes whether the interval has elements from boundaries.")]
        public bool IsEmpty
        {
            get
            {
                // With any open boundary Min must be strictly below Max: (2, 2] is empty while [2,
                // 2] is not. NaN bounds fail every comparison, so Interval.NaN is empty.
                if (this.BoundMin == BoundaryType.Open && this.BoundMax == BoundaryType.Open)
                {
                    return !(this.Min < this.Max);
                }

                if (this.BoundMin == BoundaryType.Open && this.BoundMax == BoundaryType.Closed)
                {
                    return !(this.Min < this.Max);
                }

                if (this.BoundMin == BoundaryType.Closed && this.BoundMax == BoundaryType.Open)
                {
                    return !(this.Min < this.Max);
                }

                if (this.BoundMin == BoundaryType.Closed && this.BoundMax == BoundaryType.Closed)
                {
                    return !(this.Min <= this.Max);
                }

                // Only reached for BoundaryType values other than Open and Closed, such as an
                // undefined value cast to the enum.
                return false;
            }
        }

        /// <summary>
        /// Gets the minimum boundary type in the interval.
        /// </summary>
        /// <value>The minimum boundary type in the interval.</value>
        [DataMember]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The type of the minimum boundary of the interval.")]
        [DefaultValue(BoundaryType.Closed)]
        public BoundaryType BoundMin { get; private set; }

        /// <summary>
        /// Gets the maximum boundary type in the interval.
        /// </summary>
        /// <value>The maximum boundary type in the interval.</value>
        [DataMember]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The type of the maximum boundary of the interval.")]
        [DefaultValue(BoundaryType.Closed)]
        public BoundaryType BoundMax { get; private set; }

        /// <summary>
        /// Gets the minimum value in the interval.
        /// </summary>
        /// <value>The minimum value in the interval.</value>
        [DataMember]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The minimum value in the interval.")]
        [DefaultValue(0d)]
        public double Min { get; private set; }

        /// <summary>
        /// Gets the maximum value in the interval.
        /// </summary>
        /// <value>The maximum value in the interval.</value>
        [DataMember]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The maximum value in the interval.")]
        [DefaultValue(0d)]
        public double Max { get; private set; }

        /// <summary>
        /// Gets the mid-point of the interval.
        /// </summary>
        /// <value>The mid-point of the interval.</value>
        [Description("The computed mid-point in the interval.")]
        [DefaultValue(0d)]
        public double Midpoint
        {
            get
            {
                // An empty interval has no midpoint, so NaN is returned instead of the average.
                // For example, [2, 6) gives 4.
                if (this.IsEmpty)
                {
                    return double.NaN;
                }

                return (this.Max + this.Min) / 2.0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the interval is a single point.
        /// </summary>
        /// <value>A value indicating whether the interval is a single point.</value>
        [Description("Indicates whether the minimum and maximum values in the interval are equal.")]
        public bool IsPoint
        {
            get
            {
                // Ignores the boundary types, so (3, 3) counts as a point even though it is empty.
                // NaN bounds never form a point.
                return this.Min == this.Max;
            }
        }

        /// <summary>
        /// Indicates whether the interval has NaN value for both the minimum and maximum values of that interval.
        /// </summary>
        /// <param name="val">The interval to check whether it has NaN value for both the minimum and maximum values.</param>
        /// <returns>True if the interval's minimum and the maximum values are both NaN - return false otherwise.</returns>
        public static bool IsNaN(Interval val)
        {
            // Both bounds must be NaN, so an interval with only one NaN bound does not match. val
            // must not be null.
            return double.IsNaN(val.Max) && double.IsNaN(val.Min);
        }

        /// <summary>
        /// Indicates whether the interval defined by the user is null, empty, or has NaN values.
        /// </summary>
        /// <param name="val">The interval to check.</param>
        /// <returns>True if the interval is null, empty, or a NaN interval - return false otherwise.</returns>
        public static bool IsNanNullOrEmpty(Interval val)
        {
            // The null test runs first so the later calls never see null. Matching Interval.Empty
            // also requires closed bounds, so an open (0, 0) is not caught by that test.
            return val == null || val.Equals(Interval.Empty) || IsNaN(val);
        }

        /// <summary>
        /// Indicates whether this interval contains the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if this interval contains the specified value; false otherwise.</returns>
        public bool Contains(double value)
        {
            // Each boundary pair selects a strict or an inclusive comparison. For example, [1, 5)
            // contains 1 but not 5. A NaN value or NaN bounds always give false.
            if (this.BoundMin == BoundaryType.Open && this.BoundMax == BoundaryType.Open)
            {
                return this.Min < value && value < this.Max;
            }

            if (this.BoundMin == BoundaryType.Open && this.BoundMax == BoundaryType.Closed)
            {
                return this.Min < value && value <= this.Max;
            }

            if (this.BoundMin == BoundaryType.Closed && this.BoundMax == BoundaryType.Open)
            {
                return this.Min <= value && value < this.Max;
            }

            if (this.BoundMin == BoundaryType.Closed && this.BoundMax == BoundaryType.Closed)
            {
                return this.Min <= value && value <= this.Max;
            }

            // Only reached for BoundaryType values other than Open and Closed.
            return false;
        }

        /// <summary>
        /// Whether or not the current interval is the same as another.
        /// </summary>
        /// <param name="obj">The interval to compare.</param>
        /// <returns>
        /// Whether or not the given object is an interval and has the same 
        /// values as the current interval.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is Interval)
            {
                Interval interval = obj as Interval;
                // double.Equals is used, so two NaN intervals with the same boundaries compare
                // equal.
                if (this.Min.Equals(interval.Min))
                {
                    if (this.Max.Equals(interval.Max))
                    {
                        if (this.BoundMin.Equals(interval.BoundMin))
                        {
                            if (this.BoundMax.Equals(interval.BoundMax))
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a hash code representing the interval.
        /// </summary>
        /// <returns>The interval's hash code.</returns>
        [SuppressMessage(
            "Microsoft.Security", 
            "CA2303:DoNotHardcodeLocaleSpecificStrings", 
            Justification = "Hashcode type isn't important for uniqueness.")]
        public override int GetHashCode()
        {
            // Boundary types are left out of the hash. Intervals that differ only in their
            // boundaries share a hash, but Equals still tells them apart.
            return this.Min.GetHashCode() ^ this.Max.GetHashCode();
        }

        /// <summary>
        /// Checks if two intervals are the same.
        /// </summary>
        /// <param name="lhs">The left hand side interval.</param>
        /// <param name="rhs">The right hand side interval.</param>
        /// <returns>
        /// True if the left hand side and right hand side intervals
        /// are the same. False otherwise.
        /// </returns>
        public static bool operator ==(Interval lhs, Interval rhs)
        {
            // object.Equals handles null on either side before it calls Equals.
            return object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Checks if two intervals are not the same.
        /// </summary>
        /// <param name="lhs">The left hand side interval.</param>
        /// <param name="rhs">The right hand side interval.</param>
        /// <returns>
        /// True if the left hand side and right hand side intervals
        /// are not the same. False otherwise.
        /// </returns>
        public static bool operator !=(Interval lhs, Interval rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Determines if an interval can be converted from a given string.
        /// </summary>
        /// <param name="s">The string to check.</param>
        /// <param name="result">The output interval if successful.</param>
        /// <returns>
        /// True if the string can be converted to an interval. False otherwise.
        /// </returns>
        public static bool TryParse(string s, out Interval result)
        {
            // Assigned before parsing so that result is Interval.NaN, not null, whenever false is
            // returned. The shared instance can be handed out because its setters are private.
            result = Interval.NaN;
            try
            {
                result = Interval.Parse(s);
                return true;
            }
            catch (Exception)
            {
                // Any failure, including null or malformed text, becomes false instead of an
                // exception.
                return false;
            }
        }

        /// <summary>
        /// Converts a string into an interval.
        /// </summary>
        /// <param name="s">The string to check.</param>
        /// <returns>An interval generated from the converted string.</returns>
        public static Interval Parse(string s)
        {
            // Passes the invariant culture to IntervalConverter, so the machine's locale does not
            // change how the text is read.
            return (Interval)Utility.IntervalConverter.GetConverter().ConvertFromInvariantString(s);
        }

        /// <summary>
        /// Takes an interval and converts it to its string representation.
        /// </summary>
        /// <returns>The string representation of the interval.</returns>
        public override string ToString()
        {
            // The text format is whatever IntervalConverter writes, and Parse reads text through
            // the same converter type.
            Utility.IntervalConverter ic = new Utility.IntervalConverter();
            return (string)ic.ConvertTo(this, typeof(string));
        }
    }
}
