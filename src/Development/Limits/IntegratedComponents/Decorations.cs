using System;
using System.Collections.Generic;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// The units, format and label that decorate the values a limit publishes.
    /// </summary>
    [TypeConverter(typeof(DecorationsTypeConverter))]
    [Serializable]
    public class Decorations
    {
        /// <summary>
        /// Creates empty decorations.
        /// </summary>
        public Decorations()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Creates the decorations.
        /// </summary>
        /// <param name="units">The units of the values.</param>
        /// <param name="format">The format of the values.</param>
        /// <param name="label">The label of the values.</param>
        public Decorations(string units, string format, string label)
        {
            Units = units;
            Format = format;
            Label = label;
        }

        /// <summary>Gets or sets the units of the values.</summary>
        [DefaultValue("")]
        public string Units { get; set; }

        /// <summary>Gets or sets the format of the values.</summary>
        [DefaultValue("")]
        public string Format { get; set; }

        /// <summary>Gets or sets the label of the values.</summary>
        [DefaultValue("")]
        public string Label { get; set; }

        /// <summary>
        /// Gets the decorations that are set, as the Units, Format and Label attributes.
        /// </summary>
        [Browsable(false)]
        public Attribute[] AllDecorations
        {
            get
            {
                List<Attribute> attributes = new List<Attribute>();
                if (!string.IsNullOrEmpty(Units)) attributes.Add(new UnitsAttribute(Units));
                if (!string.IsNullOrEmpty(Format)) attributes.Add(new FormatAttribute(Format));
                if (!string.IsNullOrEmpty(Label)) attributes.Add(new LabelAttribute(Label));
                return attributes.ToArray();
            }
        }
    }
}
