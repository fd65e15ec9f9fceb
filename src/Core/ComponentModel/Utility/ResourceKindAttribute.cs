using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates that property for the test submodule is a resource with the specified kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    [Obsolete("This attribute is obsolete. The designer will upgrade to the Resource attribute")]
    public class ResourceKindAttribute : Attribute
    {
        /// <summary>
        /// Carries only the kind. Acquisition name, optionality and enabled expression come from
        /// the Resource attribute.
        /// </summary>
        public ResourceKindAttribute(ResourceKind resourceKind)
        {
            ResourceKind = resourceKind;
        }

        public ResourceKind ResourceKind { get; set; }
    }
}
