using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Denotes the type of the resource being used for a connection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    [Obsolete("This attribute is obsolete. The designer will upgrade to the Resource attribute")]
    public class ResourceTypeAttribute : Attribute
    {
        /// <summary>
        /// The type is settable after construction, unlike ResourceDescriptor.Type, which is fixed
        /// once built.
        /// </summary>
        public ResourceTypeAttribute(Type resourceType)
        {
            ResourceType = resourceType;
        }

        public Type ResourceType { get; set; }
    }
}
