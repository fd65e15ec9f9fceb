using System;

namespace Agilent.TMDeveloper.ComponentModel
{

    /// <summary>
    /// Configuration property attribute used for specifying a user defined option property and  
    /// associating the specified string for display in the Test Executive.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class UserDefinedOptionAttribute : Attribute
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDefinedOptionAttribute"/> class.
        /// </summary>
        /// <param name="optionDisplayString">The string that is displayed in the Test Executive for the option.</param>
        public UserDefinedOptionAttribute(string optionDisplayString)
        {

            // The display string is stored without a null or empty check. The setter is private,
            // so a named argument cannot change it afterwards.
            OptionDisplayString = optionDisplayString;

        }

        /// <summary>
        /// Gets the option display string.
        /// </summary>
        public string OptionDisplayString
        {
            get;
            private set;
        }

    }

}
