/*
 * Attributes that annotate data-component members with progress weighting, units, display format,
 * label and validation rules. Each one overrides IsDefaultAttribute so that its neutral setting
 * reads as default. ProgressBarAttribute and UnitsAttribute hide TypeId from property browsing.
 * ValidationAttribute defines value equality over its four settings, and its default check and
 * hash code both rely on that equality.
 */
using System;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ProgressBarAttribute : Attribute
    {
        public ProgressBarAttribute(int relativeValue)
        {
            m_relativeValue = relativeValue;
            m_useAutoTimer = false;
        }

        /// <summary>
        /// Only this overload can enable the auto timer; the single-argument constructor always
        /// leaves it off.
        /// </summary>
        public ProgressBarAttribute(int relativeValue, bool useAutoTimer)
        {
            m_relativeValue = relativeValue;
            m_useAutoTimer = useAutoTimer;
        }

	    private readonly int m_relativeValue;
	    private readonly bool m_useAutoTimer;

        /// <summary>
        /// This passes through to the base TypeId; the override exists only so that
        /// Browsable(false) keeps it out of property grids.
        /// </summary>
        [Browsable(false)]
        public override object TypeId
        {
            get
            {
                return base.TypeId;
            }
        }


        public int RelativeValue
        {
            get
            {
                return m_relativeValue;
            }
        }

        public bool UseAutoTimer
        {
            get
            {
                return m_useAutoTimer;
            }
        }

        /// <summary>
        /// The attribute is default if either setting is neutral. For example, (5, false) and (0,
        /// true) are both default, and only a non-zero value with the timer on, such as (5, true),
        /// is not.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            return (m_relativeValue == 0) || (m_useAutoTimer == false);
        }
    }


    [AttributeUsage(AttributeTargets.Property |
        AttributeTargets.Field
        )]
    public class UnitsAttribute : Attribute
    {
        private string m_units = String.Empty;

        public UnitsAttribute(string units)
        {
            m_units = units;
        }

        [Browsable(false)]
        public override object TypeId
        {
            get
            {
                return base.TypeId;
            }
        }


        public string Units
        {
            get
            {
                return m_units;
            }
            set
            {
                m_units = value;
            }
        }

        /// <summary>
        /// Both an empty string and the literal "None" count as default. A null passed to the
        /// constructor counts as neither.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            return (m_units == String.Empty) || (m_units == "None");
        }
    }

    /// <summary>
    /// The type converter is named by string, so it is resolved when it is needed rather than at
    /// compile time.
    /// </summary>
    [TypeConverter( "Agilent.TMDeveloper.ComponentModel.FormatConverter" )]
    [AttributeUsage(AttributeTargets.Property |
        AttributeTargets.Field
        )]
    public class FormatAttribute : Attribute
    {
        private string m_format = String.Empty;

        public FormatAttribute(string format)
        {
            m_format = format;
        }

        public FormatAttribute()
        {
        }

        public string Format
        {
            get
            {
                return m_format;
            }
            set
            {
                m_format = value;
            }
        }

        public override bool IsDefaultAttribute()
        {
            return (m_format == String.Empty);
        }
    }

    [AttributeUsage(AttributeTargets.Property |
        AttributeTargets.Field
        )]
    public class LabelAttribute : Attribute
    {
        private string m_label = String.Empty;

        public LabelAttribute(string label)
        {
            m_label = label;
        }

        public string Label
        {
            get
            {
                return m_label;
            }
            set
            {
                m_label = value;
            }
        }

        public override bool IsDefaultAttribute()
        {
            return (m_label == String.Empty);
        }
    }

    [TypeConverter( typeof( ValidationAttributeConverter ) )]
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
    public class ValidationAttribute : Attribute
    {
        /// <summary>
        /// Setters are private, so only the constructors set these values.
        /// </summary>
        public ValidationMode Mode { get; private set; }
        public Interval Range { get; private set; }
        public string RegularExpression { get; private set; }
        public string ErrorMessage { get; private set; }

        public ValidationAttribute()
        {
            Mode = ValidationMode.None;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// The validation string is read according to the mode: it is parsed as an Interval, kept
        /// as a regular expression, or ignored for None. Any other mode throws
        /// NotSupportedException.
        /// </summary>
        public ValidationAttribute( ValidationMode mode, string validation, string errorMessage )
        {
            Mode = mode;
            switch ( mode )
            {
                case ValidationMode.Interval:
                    Range = Interval.Parse( validation );
                    break;
                case ValidationMode.RegularExpression:
                    RegularExpression = validation;
                    break;
                case ValidationMode.None:
                    break;
                default:
                    throw new NotSupportedException();
            }
            // A null message is normalised to empty. This keeps default comparisons consistent and
            // lets GetHashCode call ErrorMessage.GetHashCode directly.
            ErrorMessage = errorMessage ?? string.Empty;
        }

        /// <summary>
        /// Compares against a fresh instance with mode None, an empty message, and null range and
        /// pattern. For example, (None, "x", null) counts as default because "x" is ignored for
        /// None.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            return Equals( new ValidationAttribute() );
        }

        public override bool Equals( object obj )
        {
            if ( ( obj == null ) || GetType() != obj.GetType() )
                return false;

            ValidationAttribute other = ( ValidationAttribute ) obj;
            return Mode == other.Mode &&
                Range == other.Range &&
                RegularExpression == other.RegularExpression &&
                ErrorMessage == other.ErrorMessage;
        }

        /// <summary>
        /// The null range and pattern are swapped for Interval.Empty and an empty string before
        /// hashing, so a default instance hashes without dereferencing null.
        /// </summary>
        public override int GetHashCode()
        {
            return Mode.GetHashCode() ^
                ( Range ?? Interval.Empty ).GetHashCode() ^
                ( RegularExpression ?? string.Empty ).GetHashCode() ^
                ErrorMessage.GetHashCode();
        }
    }

}
