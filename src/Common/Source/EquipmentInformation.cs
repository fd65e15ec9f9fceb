using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel {
    #region class CalibrationStatus

    /// <summary>
    /// Describes the calibration status of a piece of equipment.
    /// </summary>
	[DataContract, TypeConverter(typeof(CalibrationStatusConverter))]
    public class CalibrationStatus : IExtensibleDataObject {
        #region Constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public CalibrationStatus() {
            // The default instance equals one built from a null or empty identity with
            // DateTime.MinValue for both dates, since the interval is ignored in comparison.
            this.CalibrationIdentity = String.Empty;
            this.LastCalibration     = DateTime.MinValue;
            this.Expiration          = DateTime.MinValue;
            this.CalibrationInterval = TimeSpan.Zero;
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="calID">An universal identifier of a calibration event, that normally implies or indicates who performed a calibration.</param>
        /// <param name="lastCal">The most recent calibration date and time.</param>
        /// <param name="expiry">The time when the device's calibration expires.</param>
        public CalibrationStatus(String calID, DateTime lastCal, DateTime expiry) {
            // Null and empty identities are both stored as String.Empty, so the property is
            // non-null after construction and Equals and GetHashCode call into it directly. The
            // identity is kept untrimmed.
            this.CalibrationIdentity = (String.IsNullOrEmpty(calID)) ? String.Empty : calID;
            this.LastCalibration     = lastCal;
            this.Expiration          = expiry;
            // DateTime subtraction works on ticks and ignores Kind, so lastCal and expiry need the
            // same Kind for the span to mean anything. Example: an expiry 365 days after lastCal
            // gives a 365-day interval. An expiry 10 days before lastCal gives minus 10 days,
            // which is clamped below.
            this.CalibrationInterval = this.Expiration - this.LastCalibration ;
            // Only the interval is clamped. Expiration keeps the earlier date, so on this path
            // Expiration can precede LastCalibration.
            if (this.CalibrationInterval < TimeSpan.Zero) {
                this.CalibrationInterval = TimeSpan.Zero;
            }
        }

		/// <summary>
		/// Constructs an instance and initializes its fields to the specified values.
		/// </summary>
		/// <param name="calID">An universal identifier of a calibration event, that normally implies or indicates who performed a calibration.</param>
		/// <param name="lastCal">The most recent calibration date and time.</param>
		/// <param name="calGoodFor">The time of how good the device's calibration in.</param>
		public CalibrationStatus(String calID, DateTime lastCal, TimeSpan calGoodFor)
		{
			this.CalibrationIdentity = (String.IsNullOrEmpty(calID)) ? String.Empty : calID;
			this.LastCalibration = lastCal;

		    // A negative span counts as already expired. Expiration is set to lastCal and the
		    // interval to zero, the same result as passing TimeSpan.Zero.
		    if (calGoodFor < TimeSpan.Zero)
		    {
		        this.Expiration = lastCal;
                this.CalibrationInterval = TimeSpan.Zero;
		        return;
		    }

			// DateTime plus TimeSpan throws ArgumentOutOfRangeException past DateTime.MaxValue.
			// TimeSpan.MaxValue, about 29,000 years, throws for every lastCal.
			this.Expiration = lastCal + calGoodFor;
            this.CalibrationInterval = calGoodFor;
		}

        #endregion

        #region Properties

        /// <summary>
        /// Identifies an overall equipment calibration event for a physical device, and normally implies or indicates 
        /// the entity that performed the calibration.
        /// </summary>
		[Description("Identifies an overall equipment calibration event for a physical device, and normally implies "
            + "or indicates the entity that performed the calibration."), DataMember()]
        public String CalibrationIdentity { get; private set; }

        /// <summary>
        /// The date and time of the most recent overall calibration of the equipment.
        /// </summary>
		[Description("The date and time of the most recent overall calibration of the equipment."), DataMember, 
		TypeConverter(typeof(CustomFormatDateTimeConverter))]
        public DateTime LastCalibration { get; private set; }

        /// <summary>
        /// The date and time when the most recent calibration of the equipment will expire.
        /// </summary>
        [Description("Obsoleted : Please use CalibrationInterval. The date and time when the most recent calibration of the equipment will expire."), DataMember,
        TypeConverter(typeof(CustomFormatDateTimeConverter))]
        public DateTime Expiration { get; private set; }

        /// <summary>
        /// The time span of how long a calibration of the equipment is good for.
        /// </summary>
	    [Description("The time span of how long a calibration of the equipment is good for."), DataMember()]
        public TimeSpan CalibrationInterval { get; private set; }

        #endregion

        #region IExtensibleDataObject Members

        // Is there any way to prevent other classes from calling these?
        [NonSerialized]
        private ExtensionDataObject m_extensionDataObject;
        
        /// <summary>
        /// ExtensionData holds data members that this contract does not declare, so a
        /// DataContractSerializer round trip keeps them. NonSerialized keeps the field out of
        /// Serializable-style formatting.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return m_extensionDataObject; }
            set { m_extensionDataObject = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Compares this object to the specified <see cref="System.Object" /> for equality.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="System.Object" /> to compare to this object.
        /// </param>
        /// <returns>
        /// Returns true if the specified <see cref="System.Object" /> is equal to this
        /// instance; otherwise, false.
        /// </returns>
        public override bool Equals(Object obj) {
            if (obj == null) {
                return false;
            }

            // The is test admits subclasses, and EqualToValue is virtual, so a subclass can extend
            // the comparison.
            return (obj is CalibrationStatus) ? this.EqualToValue(obj as CalibrationStatus) : false;
        }

        /// <summary>
        /// Tests whether two <see cref="CalibrationStatus">CalibrationStatus</see> values are the same.
        /// </summary>
        /// <param name="c0">The first <see cref="CalibrationStatus">CalibrationStatus</see> value.</param>
        /// <param name="c1">The second <see cref="CalibrationStatus">CalibrationStatus</see> value.</param>
        /// <returns>True if <see cref="c0"/> is the same as <see cref="c1"/>; false otherwise.</returns>
        public static bool operator ==(CalibrationStatus c0, CalibrationStatus c1) {
            // Object.Equals returns true for the same reference or two nulls and false when only
            // one side is null. Otherwise it calls the virtual Equals. This keeps the operator
            // from recursing into itself and from throwing on null operands.
            return Object.Equals(c0, c1);
        }

        /// <summary>
        /// Tests whether two <see cref="CalibrationStatus">CalibrationStatus</see> values are the different.
        /// </summary>
        /// <param name="c0">The first <see cref="CalibrationStatus">CalibrationStatus</see> value.</param>
        /// <param name="c1">The second <see cref="CalibrationStatus">CalibrationStatus</see> value.</param>
        /// <returns>False if <see cref="c0"/> is the same as <see cref="c1"/>; true otherwise.</returns>
        public static bool operator !=(CalibrationStatus c0, CalibrationStatus c1) {
            // This is defined through ==, so the two operators cannot disagree.
            return !(c0 == c1);
        }

        /// <summary>
        /// Returns a hash code for this instance. 
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode() {
            // Only the three fields that EqualToValue compares feed the hash, which keeps it
            // consistent with Equals.
            return this.CalibrationIdentity.GetHashCode()
                 ^ this.LastCalibration.GetHashCode()
                 ^ this.Expiration.GetHashCode();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns true if Equal method returns true and the values are equal. 
        /// </summary>
        /// <param name="calStatus">otherCalStatus</param>
        protected virtual bool EqualToValue(CalibrationStatus calStatus) {
            // Identities are compared ordinally and case-sensitively. CalibrationInterval is not
            // compared, so equality rests on the identity and the two timestamps. DateTime.Equals
            // compares ticks only, so the same reading in UTC and in local Kind counts as equal.
            return this.CalibrationIdentity.Equals(calStatus.CalibrationIdentity) &&
                   this.LastCalibration    .Equals(calStatus.LastCalibration)     &&
                   this.Expiration         .Equals(calStatus.Expiration);
        }

        #endregion
    }

    /// <summary>
    /// Localized type converter for date and time values.
    /// </summary>
    public class CustomFormatDateTimeConverter : DateTimeConverter {
        private String m_Format = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";

        /// <summary>
        /// Format to use when converting DateTime to a string
        /// </summary>
        public String Format {
            get { return m_Format; }
            set { m_Format = value; }
        }

        /// <summary>
        /// Convert an instance of a DateTime value into a formatted string
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
            // Only DateTime-to-String goes through Format. Every other conversion, including
            // parsing back from a string, is left to DateTimeConverter. The format writes seven
            // fractional digits and the offset (zzz).
            if(destinationType == typeof(String) && value is DateTime) {
                String retVal = ((DateTime)value).ToString(this.Format);
                return retVal;
            } else {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
    #endregion

    #region class EnvironmentalCondition

    /// <summary>
    /// Describes the environmental conditions under which a piece of equipment might have been subjected.
    /// Does not imply that the actual environmental conditions were recorded.
    /// </summary>
	[DataContract, Serializable, TypeConverter("Agilent.TMDeveloper.ComponentModel.Utility.EnvironmentalConditionConverter, Agilent.TMDeveloper.ComponentModel.Common, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    public class EnvironmentalCondition : ICloneable, IExtensibleDataObject {
        #region Constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public EnvironmentalCondition() {
            this.Value = 0;
            // This is the content of Empty: value 0 with a default Interval. IsEmpty matches it by
            // value, not by reference.
            this.Interval = new Interval();
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="val">The quantity's value.</param>
        public EnvironmentalCondition(double val) {
            this.Value = val;
            // A single value yields a zero-width interval. 20.0 gives Interval(20.0, 20.0).
            this.Interval = new Interval(val, val);
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="val">The quantity's value.</param>
        /// <param name="range">The quantity's interval or range of values.</param>
        public EnvironmentalCondition(double val, Interval range) {
            this.Value = val;
            this.Interval = range;
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="val">The values.</param>
        public EnvironmentalCondition(EnvironmentalCondition val) {
            this.Value = val.Value;
            // Interval is assigned as is, with the same sharing as Clone.
            this.Interval = val.Interval;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// ICloneable Member
        /// </summary>
        /// <returns></returns>
        object ICloneable.Clone() {
          // MemberwiseClone copies both fields as they are. The clone shares the Interval instance
          // whenever Interval is a reference type, and the extension data reference is copied too.
          return base.MemberwiseClone();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The quantity's value. 
        /// </summary>
        [Description("The value of the quantity."), 
        DefaultValue(0.0), DataMember(), RefreshProperties(RefreshProperties.Repaint)]
        public double Value { get; private set; }

        /// <summary>
        /// The interval about the quantity.
        /// </summary>
        [DataMember(), RefreshProperties(RefreshProperties.Repaint)]
        [Description("The interval about the quantity.")]
        public Interval Interval { get; private set; }

        /// <summary>
        /// An empty environmental condition. Same as instantiating a new instace with the above parameterless constructor, 
        /// except it is available at compile time.
        /// </summary>
        public static readonly EnvironmentalCondition Empty = new EnvironmentalCondition();

        /// <summary>
        /// An empty or invalid environmental condition. Similar to 'double.NaN', except this value for better usability
        /// has a specified range instead of being empty.
        /// </summary>
        public static readonly EnvironmentalCondition NaN = new EnvironmentalCondition(double.NaN, Interval.NaN);

        #endregion

        #region IExtensibleDataObject Members

        // Is there any way to prevent other classes from calling these?
        [NonSerialized]
        private ExtensionDataObject m_extensionDataObject;

        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return m_extensionDataObject; }
            set { m_extensionDataObject = value; }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Determines whether the specified value is NaN.
        /// </summary>
        /// <param name="e">An <see cref="EnvironmentalCondition"/>.</param>
        /// <returns>True if the value is known to be a NaN value, false if it is a known empty value or the type of value is not
        /// known to be a NaN value or empty value.</returns>
        public static bool IsNaN(EnvironmentalCondition e) {
            // This relies on double.Equals, which, unlike ==, counts NaN as equal to NaN. Under ==
            // no value would ever match the NaN sentinel. A null argument throws
            // NullReferenceException here; IsNaNNullOrEmpty is the null-tolerant form.
            return e.Equals(EnvironmentalCondition.NaN);
        }

        /// <summary>
        /// Determines whether the specified value is empty.
        /// </summary>
        /// <param name="e">An <see cref="EnvironmentalCondition"/>.</param>
        /// <returns>True if the value is known to be an empty value, false if it is a known NaN value or the type of value 
        /// is not known to be a NaN value or empty value.</returns>
        public static bool IsEmpty(EnvironmentalCondition e) {
            return e.Equals(EnvironmentalCondition.Empty);
        }

        /// <summary>
        /// Determines whether the specified reference is NaN, a NaN value, or an empty value.
        /// </summary>
        /// <param name="e">An <see cref="EnvironmentalCondition"/>.</param>
        /// <returns>True if the reference or value is known to be a NaN value, empty value, or null.</returns>
        public static bool IsNaNNullOrEmpty(EnvironmentalCondition e) {
            // e == null goes through the overloaded operator and so through Object.Equals, which
            // returns true for null without an instance call. The Equals calls after it only run
            // on a non-null e.
            return (e == null) || (e.Equals(EnvironmentalCondition.NaN)) || (e.Equals(EnvironmentalCondition.Empty));
        }

        /// <summary>
        /// Compares this object to the specified <see cref="System.Object" /> for equality.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare to this object.</param>
        /// <returns>True if the <see cref="System.Object" /> is equal to this object.</returns>
        public override bool Equals(Object obj) {
            if(obj is EnvironmentalCondition) {
                // Value.Equals is double.Equals, so NaN matches NaN and the NaN sentinel equals
                // itself. The is test admits derived types.
                return this.Value.Equals((obj as EnvironmentalCondition).Value) && this.Interval.Equals((obj as EnvironmentalCondition).Interval);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns a hash code for this instance. 
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode() {
            // This XORs the two parts that Equals compares.
            return this.Value.GetHashCode() ^ this.Interval.GetHashCode();
        }

        /// <summary>
        /// Tests whether two EnvironmentalCondition structures are the same.
        /// </summary>
        /// <param name="lhs">The first EnvironmentalCondition structure to compare.</param>
        /// <param name="rhs">The second EnvironmentalCondition structure to compare.</param>
        /// <returns>True if lhs is the same as rhs; otherwise, false.</returns>
        public static bool operator == (EnvironmentalCondition lhs, EnvironmentalCondition rhs) {
            return Object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Tests whether two EnvironmentalCondition structures are the different.
        /// </summary>
        /// <param name="lhs">The first EnvironmentalCondition structure to compare.</param>
        /// <param name="rhs">The second EnvironmentalCondition structure to compare.</param>
        /// <returns>False if lhs is the same as rhs; otherwise, true.</returns>
        public static bool operator != (EnvironmentalCondition lhs, EnvironmentalCondition rhs) {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A reference to the new object.</returns>
        public EnvironmentalCondition Clone() {
            return (EnvironmentalCondition) base.MemberwiseClone();
        }

        /// <summary>
        /// Returns the computer invariant string form of the data structure.
        /// </summary>
        /// <returns>A string of the format "value (V, range range-bounds)".</returns>
        public override String ToString() {
            // The class's TypeConverter attribute names this converter by a string. Renaming or
            // moving the converter type is not caught by the compiler there, only at run time.
            EnvironmentalConditionConverter c = new EnvironmentalConditionConverter();
            // This is formatted through the converter with the invariant culture, the counterpart
            // of Parse.
            return c.ConvertToInvariantString(this);
        }

        /// <summary>
        /// Determines whether the specified string can be converted to an EnvironmentalCondition object.
        /// </summary>
        /// <param name="s">A string representation of a EnvironmentalCondition object .</param>
        /// <param name="result">A variable that is assigned the converted object on success.</param>
        /// <returns>True if the conversion succeeds; otherwise, false.</returns>
        public static bool TryParse(String s, out EnvironmentalCondition result) {
            // On failure result stays NaN. Only FormatException is caught; any other exception
            // from the converter reaches the caller.
            result = EnvironmentalCondition.NaN;

            try {
                result = EnvironmentalCondition.Parse(s);
                return true;
            } catch(FormatException) {
                return false;
            }
        }

        /// <summary>
        /// Converts a specified string into an EnvironmentalCondition object.
        /// </summary>
        /// <param name="s">A string representation of an environmental condition value.</param>
        /// <returns>An EnvironmentalConditionInstance.</returns>
        /// <exception cref="FormatException">Passed a string that is not a valid EnvironmentalCondition
        /// representation.</exception>
        public static EnvironmentalCondition Parse(String s) {
            // The text reaches the converter with the invariant culture, regardless of the thread
            // culture.
            return (EnvironmentalCondition)new EnvironmentalConditionConverter().ConvertFromInvariantString(s);
        }
        
        #endregion
    }
    #endregion

    #region class EnvironmentalConditions

    /// <summary>
    /// Describes the environmental conditions under which a piece of equipment might have been subjected.
    /// Does not imply that the actual environmental conditions were recorded.
    /// </summary>
	[DataContract, Serializable, TypeConverter(typeof(EnvironmentalConditionsConverter))]
    public class EnvironmentalConditions : IExtensibleDataObject {
        #region Constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public EnvironmentalConditions() {
            // A default instance reports every condition as NaN, meaning not known, rather than
            // zero. It is the same as the NaN field, and the Nominal properties then return
            // double.NaN. DataContractSerializer does not run this constructor when it
            // deserializes.
            this.Temperature = EnvironmentalCondition.NaN;
            this.RelativeHumidity = EnvironmentalCondition.NaN;
            this.AtmosphericPressure = EnvironmentalCondition.NaN;
			this.LineFrequency = EnvironmentalCondition.NaN;
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="temperature">Nominal temperature and expected variation to which a product under test or test equipment is subjected.</param>
        /// <param name="humidity">Nominal relative humidity and expected variation to which a product under test or test equipment is subjected.</param>
        /// <param name="pressure">Nominal Pressure and expected variation to which a product under test or test equipment is subjected.</param>
        public EnvironmentalConditions(EnvironmentalCondition temperature, EnvironmentalCondition humidity, EnvironmentalCondition pressure)
            : this(temperature, humidity, pressure, null) { }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="temperature">Nominal temperature and expected variation to which a product under test or test equipment is subjected.</param>
        /// <param name="humidity">Nominal relative humidity and expected variation to which a product under test or test equipment is subjected.</param>
        /// <param name="pressure">Nominal Pressure and expected variation to which a product under test or test equipment is subjected.</param>
        /// <param name="lineFrequency">Nominal Line Frequency and expected variation to which a product under test or test equipment is subjected.</param>
        public EnvironmentalConditions(EnvironmentalCondition temperature, EnvironmentalCondition humidity, EnvironmentalCondition pressure, EnvironmentalCondition lineFrequency) {
            // Null arguments become NaN, so instances made by these constructors have no null
            // condition. The Set methods inherit this rule.
            this.Temperature = temperature ?? EnvironmentalCondition.NaN;
            this.RelativeHumidity = humidity ?? EnvironmentalCondition.NaN;
            this.AtmosphericPressure = pressure ?? EnvironmentalCondition.NaN;
			this.LineFrequency = lineFrequency ?? EnvironmentalCondition.NaN;
        }
        #endregion

        #region Properties
        
        /// <summary>
        /// Nominal temperature (degrees C) and expected temperature range to which test equipment or a product being tested is subjected.
        /// </summary>
        [Description("Nominal temperature (degrees C) and expected temperature range to which test equipment or a product being tested is subjected."),
        DataMember]
        public EnvironmentalCondition Temperature { get ; private set; }

        /// <summary>
        /// Nominal relative humidity (%) and expected range of relative humidity to which test equipment or a product being tested is subjected.
        /// </summary>
        [Description("Nominal relative humidity (%) and expected range of relative humidity to which test equipment or a product being tested is subjected."), 
        DataMember]
        public EnvironmentalCondition RelativeHumidity { get; private set; }

        /// <summary>
        /// Nominal atmospheric pressure (mm of Mercury at 0 degrees C) and expected range of atmospheric pressure to which test equipment or a product being tested is subjected.
        /// </summary>
        [Description("Nominal atmospheric pressure (mm of Mercury at 0 degrees C) and expected range of atmospheric pressure to which test equipment or a product being tested is subjected."), 
        DataMember]
        public EnvironmentalCondition AtmosphericPressure { get; private set; }

        /// <summary>
        /// Nominal Line Frequency and expected range of Line Frequency to which test equipment or a product being tested is subjected.
        /// </summary>
        [DataMember, Description("Nominal Line Frequency and expected range of Line Frequency to which test equipment or a product being tested is subjected.")]
        public EnvironmentalCondition LineFrequency { get; private set; }

		/// <summary>
		/// Nominal temperature (degrees C) to which test equipment or a product being tested is subjected.
		/// </summary>
		[Description("Nominal temperature (degrees C) to which test equipment or a product being tested is subjected."),
        DefaultValue(0.0)]
		public double NominalTemperature { get { return this.Temperature.Value; } }

		/// <summary>
		/// Nominal relative humidity (%) to which test equipment or a product being tested is subjected.
		/// </summary>
		[Description("Nominal relative humidity (%) to which test equipment or a product being tested is subjected."), 
        DefaultValue(0.0)]
        public double NominalRelativeHumidity { get { return this.RelativeHumidity.Value; } }

		/// <summary>
		/// Nominal atmospheric pressure (mm of Mercury at 0 degrees C) to which test equipment or a product being tested is subjected.
		/// </summary>
		[Description("Nominal atmospheric pressure (mm of Mercury at 0 degrees C) to which test equipment or a product being tested is subjected."), 
        DefaultValue(0.0)]
        public double NominalAtmosphericPressure { get { return this.AtmosphericPressure.Value; } }

        /// <summary>
		/// Nominal Line Frequency to which test equipment or a product being tested is subjected.
		/// </summary>
		[Description("Nominal Line Frequency to which test equipment or a product being tested is subjected."),
        DefaultValue(0.0)]
		public double NominalLineFrequency { get { return this.LineFrequency.Value; } }

        /// <summary>
        /// An empty environmental conditions. Same as instantiating a new instace with the above parameterless constructor, 
        /// except it is available at compile time.
        /// </summary>
        public static readonly EnvironmentalConditions Empty = new EnvironmentalConditions(EnvironmentalCondition.Empty,
            EnvironmentalCondition.Empty, EnvironmentalCondition.Empty, EnvironmentalCondition.Empty);

        /// <summary>
        /// An empty or invalid environmental condition. Similar to 'double.NaN', except this value for better usability
        /// has a specified range instead of being empty.
        /// </summary>
        public static readonly EnvironmentalConditions NaN = new EnvironmentalConditions();

        #endregion

        #region IExtensibleDataObject Members

        // Is there any way to prevent other classes from calling these?
        [NonSerialized]
        private ExtensionDataObject m_extensionDataObject;

        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return m_extensionDataObject; }
            set { m_extensionDataObject = value; }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Determines whether the specified value is NaN.
        /// </summary>
        /// <param name="e">An <see cref="EnvironmentalConditions"/>.</param>
        /// <returns>True if the value is known to be a NaN value, false if it is a known empty value or the type of value is not
        /// known to be a NaN value or empty value.</returns>
        public static bool IsNaN(EnvironmentalConditions e) {
            // This matches only when all four conditions are NaN. A single known value makes it
            // false. A null argument throws.
            return e.Equals(EnvironmentalConditions.NaN);
        }

        /// <summary>
        /// Determines whether the specified value is empty.
        /// </summary>
        /// <param name="e">An <see cref="EnvironmentalConditions"/>.</param>
        /// <returns>True if the value is known to be an empty value, false if it is a known NaN value or the type of value 
        /// is not known to be a NaN value or empty value.</returns>
        public static bool IsEmpty(EnvironmentalConditions e) {
            return e.Equals(EnvironmentalConditions.Empty);
        }

        /// <summary>
        /// Determines whether the specified reference is NaN, a NaN value, or an empty value.
        /// </summary>
        /// <param name="e">An <see cref="EnvironmentalConditions"/>.</param>
        /// <returns>True if the reference or value is known to be a NaN value, empty value, or null.</returns>
        public static bool IsNaNNullOrEmpty(EnvironmentalConditions e) {
            // As in EnvironmentalCondition, e == null goes through Object.Equals and is
            // null-tolerant.
            return (e == null) || (e.Equals(EnvironmentalConditions.NaN)) || (e.Equals(EnvironmentalConditions.Empty));
        }
        #endregion

        #region Public Methods

		/// <summary>
		/// Nominal atmospheric pressure (inches at 0 degrees C) and expected range of atmospheric pressure to which test equipment or a product being tested is subjected.
		/// </summary>
		[Description("Nominal atmospheric pressure (inches at 0 degrees C) and expected range of atmospheric pressure to which test equipment or a product being tested is subjected.")]
        public EnvironmentalCondition AtmosphericPressureAsInches() {
            // The value and both interval ends are divided by 25.4, and the bound kinds are copied
            // unchanged. 760 mmHg gives about 29.92 inHg, and a 750 to 770 range gives about 29.53
            // to 30.31. A NaN value stays NaN.
            return new EnvironmentalCondition(MillimetersToInches(this.AtmosphericPressure.Value),
                new Interval(MillimetersToInches(this.AtmosphericPressure.Interval.Min), MillimetersToInches(this.AtmosphericPressure.Interval.Max),
                    this.AtmosphericPressure.Interval.BoundMin, this.AtmosphericPressure.Interval.BoundMax));
        }

        /// <summary>
        /// Compares this object to the specified <see cref="System.Object" /> for equality.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="System.Object" /> to compare to this object.
        /// </param>
        /// <returns>
        /// Returns true if the specified <see cref="System.Object" /> is equal to this
        /// instance; otherwise, false.
        /// </returns>
        public override bool Equals(Object obj) {
            // The is test admits derived types, and EqualToValue is virtual, so a subclass can add
            // its own fields.
            return (obj is EnvironmentalConditions) && (this.EqualToValue(obj as EnvironmentalConditions));
        }

        /// <summary>
        /// Returns a hash code for this instance. 
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode() {
            return this.Temperature.GetHashCode()
                 ^ this.RelativeHumidity.GetHashCode()
                 ^ this.AtmosphericPressure.GetHashCode()
                 ^ this.LineFrequency.GetHashCode();
        }

        /// <summary>
        /// Tests whether two EnvironmentalConditions structures are the same.
        /// </summary>
        /// <param name="lhs">The first EnvironmentalConditions structure to compare.</param>
        /// <param name="rhs">The second EnvironmentalConditions structure to compare.</param>
        /// <returns>True if lhs is the same as rhs; otherwise, false.</returns>
        public static bool operator ==(EnvironmentalConditions lhs, EnvironmentalConditions rhs) {
            return Object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Tests whether two EnvironmentalConditions structures are the different.
        /// </summary>
        /// <param name="lhs">The first EnvironmentalConditions structure to compare.</param>
        /// <param name="rhs">The second EnvironmentalConditions structure to compare.</param>
        /// <returns>False if lhs is the same as rhs; otherwise, true.</returns>
        public static bool operator !=(EnvironmentalConditions lhs, EnvironmentalConditions rhs) {
            return !(lhs == rhs);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns true if Equal method returns true and the values are equal. 
        /// </summary>
        /// <param name="envInfo">envInfo</param>
        protected virtual bool EqualToValue(EnvironmentalConditions envInfo) {
            // Each condition compares value and interval, so two NaN conditions match each other.
            return this.Temperature         .Equals(envInfo.Temperature)
                && this.RelativeHumidity    .Equals(envInfo.RelativeHumidity)
                && this.AtmosphericPressure .Equals(envInfo.AtmosphericPressure)
                && this.LineFrequency.Equals(envInfo.LineFrequency);
        }

        /// <summary>
        /// Convert from millimeters of mercury to millibars
        /// </summary>
        public static double MillimetersToMillibars(double val) {
            double inches  = MillimetersToInches(val);
            // 33.864 is the millibars per inch of mercury. 760 mmHg becomes 29.921 in, then about
            // 1013.25 mbar.
            double retVal  = inches * 33.864;
            return retVal;
        }

        /// <summary>
        /// Convert from millimeters to inches
        /// </summary>
        public static double MillimetersToInches(double val) {
            // There are exactly 25.4 mm per inch, so 254 gives 10.
            double retVal = val / 25.4;
            return retVal;
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A reference to the new object.</returns>
        public EnvironmentalConditions Clone() {
            // This is a shallow copy; the four condition objects are shared with the original.
            return (EnvironmentalConditions) base.MemberwiseClone();
        }

        #endregion

        #region Return copy of object with new data

        /// <summary>
        /// Ignoring current setting, return copy of object with updated <see cref="Temperature"/> value.
        /// </summary>
        /// <param name="temperature">The new Temperature value</param>
        /// <returns></returns>
        public EnvironmentalConditions SetTemperature(EnvironmentalCondition temperature) {
            // This returns a new instance and leaves this one untouched. A null argument becomes
            // NaN through the constructor.
            return new EnvironmentalConditions(temperature, this.RelativeHumidity, this.AtmosphericPressure, this.LineFrequency);
        }

        /// <summary>
        /// Ignoring current setting, return copy of object with updated <see cref="RelativeHumidity"/> value.
        /// </summary>
        /// <param name="relativeHumidity">The new RelativeHumidity value</param>
        /// <returns></returns>
        public EnvironmentalConditions SetRelativeHumiditiy(EnvironmentalCondition relativeHumidity) {
            return new EnvironmentalConditions(this.Temperature, relativeHumidity, this.AtmosphericPressure, this.LineFrequency);
        }

        /// <summary>
        /// Ignoring current setting, return copy of object with updated <see cref="AtmosphericPressure"/> value.
        /// </summary>
        /// <param name="atmosphericPressure">The new AtmosphericPressure value</param>
        /// <returns></returns>
        public EnvironmentalConditions SetAtmosphericPressure(EnvironmentalCondition atmosphericPressure) {
            return new EnvironmentalConditions(this.Temperature, this.RelativeHumidity, atmosphericPressure, this.LineFrequency);
        }

        /// <summary>
        /// Ignoring current setting, return copy of object with updated <see cref="LineFrequency"/> value.
		/// </summary>
		/// <param name="lineFrequency">The new LineFrequency value</param>
		/// <returns></returns>
		public EnvironmentalConditions SetLineFrequency(EnvironmentalCondition lineFrequency) {
            return new EnvironmentalConditions(this.Temperature, this.RelativeHumidity, this.AtmosphericPressure, lineFrequency);
		}

        #endregion
    }
    #endregion

    #region class EquipmentTrackingInformation

    /// <summary>
    /// Describes the overall tracking information of a piece of equipment.
    /// </summary>
	[DataContract, TypeConverter(typeof(EquipmentTrackingInformationConverter))]
    public class EquipmentTrackingInformation : IExtensibleDataObject {

        #region Constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public EquipmentTrackingInformation() {
            this.TrackingIdentity = String.Empty;
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="identity">The test equipment's tracking number or device identifier .</param>
        public EquipmentTrackingInformation(String identity) {
            // Null becomes empty so Equals and GetHashCode can call on the identity. It is kept
            // untrimmed.
            this.TrackingIdentity = identity ?? String.Empty;
        }

        #endregion

        #region IExtensibleDataObject Members

        // Is there any way to prevent other classes from calling these?
        [NonSerialized]
        private ExtensionDataObject m_extensionDataObject;

        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return m_extensionDataObject; }
            set { m_extensionDataObject = value; }
        }

        #endregion

        #region Properties

		/// <summary>
		/// The test equipment's tracking number or device identifier.
		/// </summary>
		[DataMember]
        public String TrackingIdentity{ get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Compares this object to the specified <see cref="System.Object" /> for equality.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="System.Object" /> to compare to this object.
        /// </param>
        /// <returns>
        /// Returns true if the specified <see cref="System.Object" /> is equal to this
        /// instance; otherwise, false.
        /// </returns>
        public override bool Equals(Object obj) {
            return (obj is EquipmentTrackingInformation) ? this.EqualToValue(obj as EquipmentTrackingInformation) : false;
        }

        /// <summary>
        /// Returns a hash code for this instance. 
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures 
        /// like a hash table. 
        /// </returns>
        public override int GetHashCode() {
            return this.TrackingIdentity.GetHashCode();
        }

        /// <summary>
        /// Tests whether two <see cref="EquipmentTrackingInformation">EquipmentTrackingInformation</see> 
        /// values are the same.
        /// </summary>
        /// <param name="lhs">
        /// The first <see cref="EquipmentTrackingInformation">EquipmentTrackingInformation</see> value.
        /// </param>
        /// <param name="rhs">
        /// The second <see cref="EquipmentTrackingInformation">EquipmentTrackingInformation</see>
        /// value.
        /// </param>
        /// <returns>
        /// True if <see cref="lhs"/> is the same as <see cref="rhs"/>; false otherwise.
        /// </returns>
        public static bool operator ==(EquipmentTrackingInformation lhs, EquipmentTrackingInformation rhs) {
            return Object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Tests whether two <see cref="EquipmentTrackingInformation">EquipmentTrackingInformation</see> values 
        /// are different.
        /// </summary>
        /// <param name="lhs">
        /// The first <see cref="EquipmentTrackingInformation">EquipmentTrackingInformation</see>
        /// value.
        /// </param>
        /// <param name="rhs">
        /// The second <see cref="EquipmentTrackingInformation">EquipmentTrackingInformation</see> value.
        /// </param>
        /// <returns>
        /// False if <see cref="lhs"/> is the same as <see cref="rhs"/>; true otherwise.
        /// </returns>
        public static bool operator !=(EquipmentTrackingInformation lhs, EquipmentTrackingInformation rhs) {
            return !(lhs == rhs);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns true if <see cref="Equals"/> returns true and the values are equal. 
        /// </summary>
        /// <param name="trackingInformation"></param>
        protected virtual bool EqualToValue(EquipmentTrackingInformation trackingInformation) {
            // The comparison is ordinal and case-sensitive, so "ab" and "AB" are different
            // identities.
            return this.TrackingIdentity.Equals(trackingInformation.TrackingIdentity);
        }
        #endregion
    }
    #endregion

    #region class ManufacturerInformation

    /// <summary>
    /// Encapsulates static manufacturer and model identification information.
    /// </summary>
	[DataContract, TypeConverter(typeof(ManufacturerInformationTypeConverter))]
    public class ManufacturerInformation : IExtensibleDataObject {
        #region Constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public ManufacturerInformation()
        {
            // All strings are empty and there are no options. The abbreviation is empty because
            // ShortEquivalentOf returns the empty manufacturer unchanged.
            this.Initialize(String.Empty, String.Empty, String.Empty, new String[0], String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="mfr">The name of the manufacturer of a product.</param>
        /// <param name="model">The model of a product.</param>
        /// <param name="serial">The device serial number.</param>
        public ManufacturerInformation(String mfr, String model, String serial)
        {
            // Only the identity is set here, and the abbreviation is derived from mfr.
            this.Initialize(mfr, model, serial, new String[0], String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="mfr">The name of the manufacturer of a product.</param>
        /// <param name="model">The model of a product.</param>
        /// <param name="serial">The device serial number.</param>
        /// <param name="opts">A list of unit options that determine which subset of a module's full functionality is described by a product model number.</param>
        /// <param name="fw_ver">The revision code of the firmware installed on a physical product.</param>
        public ManufacturerInformation(String mfr, String model, String serial, IEnumerable<String> opts, String fw_ver)
        {
            this.Initialize(mfr, model, serial, opts, fw_ver, string.Empty, String.Empty, string.Empty, String.Empty, String.Empty);
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="mfr">The name of the manufacturer of a product.</param>
        /// <param name="model">The model of a product.</param>
        /// <param name="serial">The device serial number.</param>
        /// <param name="opts">A list of unit options that determine which subset of a module's full functionality is described by a product model number.</param>
        /// <param name="fw_ver">The revision code of the firmware installed on a physical product.</param>
        /// <param name="hw_rev">The revision code of a physical product.</param>
        /// <param name="abb_mfr">The abbreviated name of the manufacturer of a product.</param>
        /// <param name="brand">The branding of a product, normally under the manufacturer's name.</param>
        /// <param name="description">A description of a product.</param>
        public ManufacturerInformation(String mfr, String model, String serial, IEnumerable<String> opts, String fw_ver, String hw_rev, String abb_mfr, String brand, String description)
        {
            this.Initialize(mfr, model, serial, opts, fw_ver, hw_rev, abb_mfr, brand, description, String.Empty);
        }

        /// <summary>
        /// Constructs an instance and initializes its fields to the specified values.
        /// </summary>
        /// <param name="mfr">The name of the manufacturer of a product.</param>
        /// <param name="model">The model of a product.</param>
        /// <param name="serial">The device serial number.</param>
        /// <param name="opts">A list of unit options that determine which subset of a module's full functionality is described by a product model number.</param>
        /// <param name="fw_ver">The revision code of the firmware installed on a physical product.</param>
        /// <param name="hw_rev">The revision code of a physical product.</param>
        /// <param name="abb_mfr">The abbreviated name of the manufacturer of a product.</param>
        /// <param name="brand">The branding of a product, normally under the manufacturer's name.</param>
        /// <param name="description">A description of a product.</param>
        /// <param name="familyName">The product family.</param>
		public ManufacturerInformation(String mfr, String model, String serial, IEnumerable<String> opts, String fw_ver, String hw_rev, String abb_mfr, String brand, String description, String familyName)
		{
			this.Initialize(mfr, model, serial, opts, fw_ver, hw_rev, abb_mfr, brand, description, familyName);
		}
        #endregion

        #region Properties

        /// <summary>
		/// An abbreviation of the product manufacturer's name.
		/// </summary>
		[Description("An abbreviation of the product manufacturer's name."), DataMember]
        public String AbbreviatedManufacturer { get; private set; }

        /// <summary>
        /// A product branding name.
        /// </summary>
		[Description("A product branding name."), DataMember]
        public String BrandingName { get; private set; }

        /// <summary>
        /// Describes the product.
        /// </summary>
		[Description("Describes the product."), DataMember]
        public String Description { get; private set; }

        /// <summary>
        /// The product manufacturer's name.
        /// </summary>
        [Description("The product manufacturer's name."), DataMember]
        public String Manufacturer { get; private set; }

        /// <summary>
        /// The product model number.
        /// </summary>
        [Description("The product model number."), DataMember]
        public String Model { get; private set; }

        /// <summary>
        /// The product serial number.
        /// </summary>
		[Description("The product serial number."), DataMember]
        public String Serial { get; private set; }

		/// <summary>
		/// This product's option codes.
		/// </summary>
		[Description("This product's option codes."), DataMember, TypeConverter(typeof(TmStringArrayTypeConverter))]
        public Options Options{ get; private set; }

        /// <summary>
        /// This product's option codes.
        /// </summary>
		[Description("This product's option codes."), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String[] OptionList { get { return this.Options.ToArray(); } }

        /// <summary>
        /// Instrument firmware version.
        /// </summary>
        [Description("Instrument firmware version."), DataMember]
        public String FirmwareVersion { get; private set; }

        /// <summary>
        /// The product hardware revision.
        /// </summary>
		[Description("The product hardware revision."), DataMember]
        public String HardwareRevision { get; private set; }

		/// <summary>
		/// The product Family.
		/// </summary>
		[Description("The product Family."), DataMember]
		public String Family { get; private set; }
        #endregion

        #region IExtensibleDataObject Members

        // Is there any way to prevent other classes from calling these?
        [NonSerialized]
        private ExtensionDataObject m_extensionDataObject;

        ExtensionDataObject IExtensibleDataObject.ExtensionData {
            get { return m_extensionDataObject; }
            set { m_extensionDataObject = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Human-readable description of test equipment.
        /// </summary>
        public override String ToString() {
            ManufacturerInformationTypeConverter converter = new ManufacturerInformationTypeConverter();
            // Without a culture argument the converter uses the current culture. The result is
            // null if the converter returns something other than a string.
            return converter.ConvertTo(this, typeof(String)) as String;
        }

        /// <summary>
        /// Compares the identity fields Manufacturer, Model and Serial of this object with those
        /// of the provided object.
        /// </summary>
        /// <param name="other">ManufacturerInformation object whose identity fields are compared</param>
        public bool IdentityEquals(ManufacturerInformation other)
        {
            if (other == null)
            {
                return false;
            }

            // Only Manufacturer, Model and Serial are compared; firmware, options and the other
            // fields may differ.
            if(!Manufacturer.Equals(other.Manufacturer))
            {
                return false;
            }

            if (!Model.Equals(other.Model))
            {
                return false;
            }

            if (!Serial.Equals(other.Serial))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares this object to the specified <see cref="System.Object" /> for equality.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare to this object.</param>
        /// <returns>True if the specified <see cref="System.Object" /> is equal to this instance; otherwise, false.</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // This is an exact type check, so a derived instance never equals a plain
            // ManufacturerInformation, even with identical fields. The comparison stays symmetric.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            ManufacturerInformation other = (ManufacturerInformation)obj;

            // String.Equals is ordinal and case-sensitive. Values were trimmed at construction, so
            // surrounding whitespace never matters.
            if (!Manufacturer.Equals(other.Manufacturer))
            {
                return false;
            }

            if (!Model.Equals(other.Model))
            {
                return false;
            }

            if (!Serial.Equals(other.Serial))
            {
                return false;
            }

			if (!FirmwareVersion.Equals(other.FirmwareVersion))
            {
				return false;
            }

			if (!HardwareRevision.Equals(other.HardwareRevision))
            {
                return false;
            }

			if (!AbbreviatedManufacturer.Equals(other.AbbreviatedManufacturer))
            {
                return false;
            }

			if (!BrandingName.Equals(other.BrandingName))
            {
                return false;
            }

			if(!Options.Equals(other.Options))
			{
				return false;
			}

			if (!Description.Equals(other.Description))
			{
				return false;
			}

			if (!Family.Equals(other.Family))
			{
				return false;
			}

            return true;
        }

        /// <summary>
        /// Returns a value whether the provided object is null or empty.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(ManufacturerInformation value)
        {
            // Only the three identity fields decide emptiness. An instance with only firmware or
            // options set still counts as empty.
            return value == null 
                || (String.IsNullOrEmpty(value.Model)     
                && (String.IsNullOrEmpty(value.Manufacturer))
                && (String.IsNullOrEmpty(value.Serial)));
        }

        /// <summary>
        /// Tests whether two <see cref="ManufacturerInformation">ManufacturerInformation</see> values are the same.
        /// </summary>
        /// <param name="lhs">The first <see cref="ManufacturerInformation">ManufacturerInformation</see> value.</param>
        /// <param name="rhs">The second <see cref="ManufacturerInformation">ManufacturerInformation</see> value.</param>
        /// <returns>True if <see cref="lhs"/> is the same as <see cref="rhs"/>; false otherwise.</returns>
        public static bool operator ==(ManufacturerInformation lhs, ManufacturerInformation rhs)
        {
            return Object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Tests whether two <see cref="ManufacturerInformation">ManufacturerInformation</see> values are different.
        /// </summary>
        /// <param name="lhs">The first <see cref="ManufacturerInformation">ManufacturerInformation</see> value.</param>
        /// <param name="rhs">The second <see cref="ManufacturerInformation">ManufacturerInformation</see> value.</param>
        /// <returns>False if <see cref="lhs"/> is the same as <see cref="rhs"/> ; true otherwise.</returns>
        public static bool operator !=(ManufacturerInformation lhs, ManufacturerInformation rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Returns a hash code for this instance. 
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            // The IsNullOrEmpty guards make a null or empty field add 0 instead of calling
            // GetHashCode on it.
            int hashcode = String.IsNullOrEmpty(Manufacturer) ? 0 : Manufacturer.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(Model) ? 0 : Model.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(Serial) ? 0 : Serial.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(FirmwareVersion) ? 0 : FirmwareVersion.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(HardwareRevision) ? 0 : HardwareRevision.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(AbbreviatedManufacturer) ? 0 : AbbreviatedManufacturer.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(BrandingName) ? 0 : BrandingName.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(Description) ? 0 : Description.GetHashCode();
            hashcode ^= String.IsNullOrEmpty(Family) ? 0 : Family.GetHashCode();
            hashcode ^= Options.GetHashCode();
            
            return hashcode;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns true if Equal method returns true and the values are equal. 
        /// </summary>
        /// <param name="mfrInfo">mfrInfo</param>
        protected bool EqualToValue(ManufacturerInformation mfrInfo)
        {
            // This is non-virtual and delegates to Equals, so it includes the exact type check.
            return this.Equals(mfrInfo);
        }

        /// <summary>
        /// Initialize the manufacturer info
        /// </summary>
        /// <param name="mfr">The name of the manufacturer of a product.</param>
        /// <param name="model">The model of a product.</param>
        /// <param name="serial">The device serial number.</param>
        /// <param name="opts">A list of unit options that determine which subset of a module's full functionality is described by a product model number.</param>
        /// <param name="fw_ver">The revision code of the firmware installed on a physical product.</param>
        /// <param name="hw_rev">The revision code of a physical product.</param>
        /// <param name="abb_mfr">The abbreviated name of the manufacturer of a product.</param>
        /// <param name="brand">The branding of a product, normally under the manufacturer's name.</param>
        /// <param name="description">A description of a product.</param>
		/// <param name="family">The product family of a product.</param>
		private void Initialize(String mfr, String model, String serial, IEnumerable<String> opts, String fw_ver, String hw_rev, String abb_mfr, String brand, String description, String family)
        {
            // Null or empty inputs become String.Empty and the rest are trimmed, so
            // whitespace-only input also ends up empty. The string properties are never null after
            // construction.
            Manufacturer = String.IsNullOrEmpty(mfr)    ? String.Empty : mfr.Trim();
            Model        = String.IsNullOrEmpty(model)  ? String.Empty : model.Trim();
            Serial       = String.IsNullOrEmpty(serial) ? String.Empty : serial.Trim();
			// A null list gives an empty Options rather than null.
			Options = (opts != null) ? new Options(opts) : new Options();
			FirmwareVersion = String.IsNullOrEmpty(fw_ver) ? String.Empty : fw_ver.Trim();
			HardwareRevision = String.IsNullOrEmpty(hw_rev) ? String.Empty : hw_rev.Trim();
			// This must stay after the Manufacturer assignment. With no abbreviation given, it is
			// derived from the already trimmed Manufacturer, so " X " and "X" map the same way.
			AbbreviatedManufacturer = String.IsNullOrEmpty(abb_mfr) ? ShortEquivalentOf(Manufacturer) : abb_mfr.Trim();
			BrandingName = String.IsNullOrEmpty(brand) ? String.Empty : brand.Trim();
            Description = String.IsNullOrEmpty(description) ? String.Empty : description.Trim();
			Family = String.IsNullOrEmpty(family) ? String.Empty : family.Trim();
        }

        /// <summary>
        /// Return a short equivalent of the longManufacturerName
        /// </summary>
        /// <param name="longManufacturerName"></param>
        /// <returns></returns>
        private String ShortEquivalentOf(String longManufacturerName) {
            // This matches two known full names exactly and case-sensitively. Any other name,
            // including the empty string, is returned unchanged, and the abbreviation then equals
            // the manufacturer.
            switch(longManufacturerName) {
                case "Agilent Technologies":
                    return "AGT";
                case "Hewlett-Packard":
                    return "HP";
                default:
                    return longManufacturerName;
            }
        }
        #endregion

        #region Return copy of object with new data

        /// <summary>
        /// Ignoring current setting, return copy of object with updated <see cref="Manufacturer"/> <see cref="Model"/> and <see cref="Serial"/> value.
        /// </summary>
        /// <param name="manufacturer">the new manufacturer value</param>
        /// <param name="model">the new Model value</param>
        /// <param name="serial">>the new Serial value</param>
		/// <returns></returns>
        public ManufacturerInformation SetIdentity(String manufacturer, String model, String serial) {
            // The stored abbreviation is passed back in, so a new manufacturer does not re-derive
            // it. Initialize derives it only when the value it receives is empty.
            return new ManufacturerInformation(manufacturer, model, serial, this.Options, this.FirmwareVersion, this.HardwareRevision, this.AbbreviatedManufacturer, this.BrandingName, this.Description, this.Family);
        }

        /// <summary>
        /// Ignoring current setting, return copy of object with updated <see cref="Options"/> value,
        /// </summary>
		/// <param name="newOptions">The new Options value.</param>
		/// <returns></returns>
		public ManufacturerInformation SetOptions(Options newOptions) {
			return new ManufacturerInformation(this.Manufacturer, this.Model, this.Serial, newOptions, this.FirmwareVersion, this.HardwareRevision, this.AbbreviatedManufacturer, this.BrandingName, this.Description, this.Family);
		}

		/// <summary>
		/// Ignoring current setting, return copy of object with updated <see cref="Manufacturer"/> value.
		/// </summary>
		/// <param name="newManufacturer">The new Manufacturer value</param>
		/// <returns></returns>
		public ManufacturerInformation SetManufacturer(String newManufacturer) {
			// The current AbbreviatedManufacturer is handed on, so it keeps the value taken from
			// the old manufacturer unless that value was empty.
			return new ManufacturerInformation(newManufacturer, this.Model, this.Serial, this.Options, this.FirmwareVersion, this.HardwareRevision, this.AbbreviatedManufacturer, this.BrandingName, this.Description, this.Family);
		}

		/// <summary>
		/// Ignoring current setting, return copy of object with updated <see cref="Model"/> value.
		/// </summary>
		/// <param name="newModel">The new Model value</param>
		/// <returns></returns>
		public ManufacturerInformation SetModel(String newModel) {
			return new ManufacturerInformation(this.Manufacturer, newModel, this.Serial, this.Options, this.FirmwareVersion, this.HardwareRevision, this.AbbreviatedManufacturer, this.BrandingName, this.Description, this.Family);
		}

		/// <summary>
		/// Ignoring current setting, return copy of object with updated <see cref="Serial"/> value.
		/// </summary>
		/// <param name="newSerial">The new Serial value.</param>
		/// <returns></returns>
		public ManufacturerInformation SetSerial(String newSerial) {
			return new ManufacturerInformation(this.Manufacturer, this.Model, newSerial, this.Options, this.FirmwareVersion, this.HardwareRevision, this.AbbreviatedManufacturer, this.BrandingName, this.Description, this.Family);
		}
        #endregion
    }
    #endregion
}

namespace Agilent.TMDeveloper.ComponentModel.Services.Station {
	/// <summary>
	/// Expands on the description of the Manufacturer Information type.
	/// </summary>
	[Obsolete("The properties and methods of this class are now in the ManufacturerInformation type.", true)]
	public class ExtendedManufacturerInformation : ManufacturerInformation {
		#region Private Fields

		/// <summary>
		/// The Obsolete attribute with error set to true makes any reference to this type a compile
		/// error. These fields are separate from the base class's properties of the same names.
		/// Field initializers run before the base constructor, so the fields are set even in
		/// constructors that assign nothing else.
		/// </summary>
		private String m_AbbreviatedManufacturer = String.Empty;
		private String m_Brand                   = String.Empty;
		private String m_FirmwareVersion         = String.Empty;
		private String m_HardwareRevision        = String.Empty;
		private ArrayList m_Options              = new ArrayList();

		#endregion

		#region Constructors

		/// <summary>
		/// The default constructor.
		/// </summary>
		public ExtendedManufacturerInformation() { }

		/// <summary>
		/// Constructs an instance and initializes its fields to the specified values.
		/// </summary>
		/// <param name="manufacturer">The name of the manufacturer of a product.</param>
		/// <param name="model">The product model number.</param>
		/// <param name="serial">The product serial number.</param>
		public ExtendedManufacturerInformation(String manufacturer, String model, String serial) : base(manufacturer, model, serial) { }

		/// <summary>
		/// Constructs an instance and initializes its fields to the specified values.
		/// </summary>
		/// <param name="manufacturer">The name of the manufacturer of a product.</param>
		/// <param name="model">The product model number.</param>
		/// <param name="serial">The product serial number.</param>
		/// <param name="abbreviatedMfr">A product's abbreviated name.</param>
		/// <param name="brand">A product's branding.</param>
		/// <param name="hardwareRev">The revision code of a product's hardware.</param>
		/// <param name="firmwareVer">The product's installed firmware's revision code.</param>
		/// <param name="options">A list of unit options that determine which subset of a module's full functionality is described by a product model number.</param>
		public ExtendedManufacturerInformation(String manufacturer, String model, String serial, String abbreviatedMfr, String brand, String hardwareRev, String firmwareVer, String[] options) : base(manufacturer, model, serial) {
			// Only null is mapped to empty, and non-null values are trimmed. The base receives
			// only the identity, so its firmware, hardware revision and options keep base
			// defaults, and its abbreviation is derived from the manufacturer.
			this.m_AbbreviatedManufacturer = (abbreviatedMfr == null) ? String.Empty : abbreviatedMfr.Trim();
			this.m_Brand                   = (brand         == null) ? String.Empty : brand       .Trim();
			this.m_HardwareRevision        = (hardwareRev   == null) ? String.Empty : hardwareRev .Trim();
			this.m_FirmwareVersion         = (firmwareVer   == null) ? String.Empty : firmwareVer .Trim();
			// new ArrayList(options) copies the array's elements, so later changes to the caller's
			// array do not show here.
			this.m_Options                 = (options       == null) ? new ArrayList() : new ArrayList(options);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The product manufacturer's abbreviated name.
		/// </summary>
		public String AbbreviatedManufacturer {
			// These properties hide the base ones. Code holding a ManufacturerInformation
			// reference reads the base values, not these fields.
			get {
				// A null field is replaced on first read, so the getter never returns null.
				if(this.m_AbbreviatedManufacturer == null) {
					this.m_AbbreviatedManufacturer = String.Empty; 
				}
				return this.m_AbbreviatedManufacturer;
			}
		}

		/// <summary>
		/// The product branding.
		/// </summary>
		public String Brand {
			get {
				if(this.m_Brand == null) {
					this.m_Brand = String.Empty; 
				}
				return this.m_Brand;
			}
		}

		/// <summary>
		/// The product hardware revision.
		/// </summary>
		public String HardwareRevision {
			get {
				if(this.m_HardwareRevision == null) {
					this.m_HardwareRevision = String.Empty; 
				}
				return this.m_HardwareRevision;
			}
		}

		/// <summary>
		/// Firmware version.
		/// </summary>
		public String FirmwareVersion {
			get {
				if(this.m_FirmwareVersion == null) {
					this.m_FirmwareVersion = String.Empty; 
				}
				return this.m_FirmwareVersion;
			}
		}

		/// <summary>
		/// Options.
		/// </summary>
		public ArrayList Options {
			// The list itself is returned, so callers can change the options that Equals and
			// GetHashCode read.
			get {
				if(this.m_Options == null) {
					this.m_Options = new ArrayList();
				}
				return this.m_Options;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Returns true if Equal method returns true and the values are equal. 
		/// </summary>
		/// <param name="mfrInfo"></param>
		protected virtual bool EqualToValue(ExtendedManufacturerInformation mfrInfo) {
			// base.Equals runs ManufacturerInformation.Equals, whose exact type check passes
			// because both sides are ExtendedManufacturerInformation. The hidden fields are then
			// compared directly.
			bool eq = (base.Equals(mfrInfo))
				&& this.m_AbbreviatedManufacturer.Equals(mfrInfo.m_AbbreviatedManufacturer)
				&& this.m_Brand                  .Equals(mfrInfo.m_Brand)
				&& this.m_HardwareRevision       .Equals(mfrInfo.m_HardwareRevision)
				&& this.m_FirmwareVersion        .Equals(mfrInfo.m_FirmwareVersion);
			eq = eq && (mfrInfo.m_Options.Count == this.m_Options.Count);
			for(int ii=0; ii<this.m_Options.Count; ii++) {
				// Once eq turns false, && stops before indexing the other list, so a shorter list
				// is never read past its end. With equal counts the codes are compared pairwise in
				// order, so the same codes in another order do not match.
				eq = eq && mfrInfo.m_Options[ii].Equals(this.m_Options[ii]);
			}
			return eq;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Compares this object to the specified <see cref="System.Object" /> for equality.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="System.Object" /> to compare to this object.
		/// </param>
		/// <returns>
		/// Returns true if the specified <see cref="System.Object" /> is equal to this
		/// instance; otherwise, false.
		/// </returns>
		public override bool Equals(Object obj) {
			// Null or another type gives false before EqualToValue runs.
			return (obj is ExtendedManufacturerInformation) ? this.EqualToValue(obj as ExtendedManufacturerInformation) : false;
		}

		/// <summary>
		/// Returns a hash code for this instance. 
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures 
		/// like a hash table. 
		/// </returns>
		public override int GetHashCode() {
			// This starts from the base hash so the fields of both layers contribute.
			int result = base.GetHashCode();
			result = result ^ this.m_AbbreviatedManufacturer.GetHashCode();
			result = result ^ this.m_Brand                  .GetHashCode();
			result = result ^ this.m_HardwareRevision       .GetHashCode();
			result = result ^ this.m_FirmwareVersion        .GetHashCode();
			// XOR makes this part independent of order, and a code listed twice cancels itself:
			// options "A", "A" add the same as no options at all. Equal instances still hash
			// alike, because equality needs the same codes in the same order.
			for(int ii=0; ii<this.m_Options.Count; ii++) {
				result = result ^ this.m_Options[ii].GetHashCode();
			}
			return result;
		}
		#endregion
	}
}
