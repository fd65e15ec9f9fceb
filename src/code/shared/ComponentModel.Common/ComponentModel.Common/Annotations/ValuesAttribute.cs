using System;

namespace Agilent.TMDeveloper.ComponentModel
{

    /// <summary>
    /// Configuration property attribute used for specifying a list of possible setting values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class ValuesAttribute : Attribute
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ValuesAttribute"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public ValuesAttribute(object[] values)
        {

            // The array is kept by reference, so later edits to the caller's array show through
            // Values. IsExclusive stays false unless it is set as a named argument.
            Values = values;

        }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public object[] Values { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is exclusive.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is exclusive; otherwise, <c>false</c>.
        /// </value>
        public bool IsExclusive { get; set; }

    }

}
