using System;

namespace Agilent.TMDeveloper.ComponentModel
{

    /// <summary>
    /// Configuration property attribute used for designating a relationship between the setting on the
    /// current property instance and a property declared on another object.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public sealed class RequirementPropertyLinkingAttribute : Attribute
    {

        /// <summary>
        /// Initializes a new instance of the RequirementPropertyLinkingAttribute class.
        /// </summary>
        /// <param name="ownerType">The type that has the named property.</param>
        /// <param name="name">The name of the property on the owner type whose value must match or be linked to the current property instance.</param>
        public RequirementPropertyLinkingAttribute(Type ownerType, string name)
        {

            // Neither argument is checked, so a null owner type or name is stored as given.
            // AllowMultiple lets one member carry several links, one attribute per linked
            // property.
            OwnerType = ownerType;
            Name = name;

        }

        /// <summary>
        /// Gets the name of the property declared on the type specified in the OwnerType property.
        /// </summary>
        public string Name
        {
            // Both setters are public, so named arguments in an attribute usage can override the
            // constructor values.
            get;
            set;
        }

        /// <summary>
        /// Gets the Type declaring the property that this instance is designicated to interact with.
        /// </summary>
        public Type OwnerType
        {
            get;
            set;
        }

    }

}
