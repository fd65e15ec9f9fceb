using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Specifies the origanization of the author of the code
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class OrganizationAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the OrganizationAttribute class
        /// </summary>
        public OrganizationAttribute()
        { 
        }

        /// <summary>
        /// Initializes a new instance of the OrganizationAttribute class with specified organization
        /// </summary>
        /// <param name="organization">the organization name</param>
        public OrganizationAttribute(string organization)
        {
            // Stored as passed. The parameterless constructor leaves this null.
            Organization = organization;
        }

        /// <summary>
        /// Gets the organization name
        /// </summary>
        public string Organization { get; private set; }
 
        /// <summary>
        /// Indicates whether the value of this instance is the attribute's default value.
        /// </summary>
        /// <returns>Returns true if the organization name is not specified, otherwise false</returns>
        public override bool IsDefaultAttribute()
        {
            // A null organization, as left by the parameterless constructor, and an empty one both
            // count as the default.
            return string.IsNullOrEmpty(Organization);
        }
    }
}
