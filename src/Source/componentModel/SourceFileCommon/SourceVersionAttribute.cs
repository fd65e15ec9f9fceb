using System;

// ReSharper disable once CheckNamespace
namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates the current source version in the code
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class SourceVersionAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the SourceVersionAttribute class, 
        /// specify the source version name as parameter
        /// </summary>
        /// <param name="sourceVersion">the source version name</param>
        public SourceVersionAttribute(string sourceVersion)
        {
            // Stored as passed, so null or empty values are accepted.
            SourceVersion = sourceVersion;
        }

        /// <summary>
        /// Gets the source version name
        /// </summary>
        public string SourceVersion { get; private set; }

        /// <summary>
        /// Indicates whether the value of this instance is the attribute's default value.
        /// </summary>
        /// <returns>true if current source version name is not specified, otherwise false</returns>
        public override bool IsDefaultAttribute()
        {
            // A null or empty source version counts as the default.
            return string.IsNullOrEmpty(SourceVersion);
        }
    }
}
