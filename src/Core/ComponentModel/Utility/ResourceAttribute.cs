/*
 * Declares the resource kind, acquisition name, optional flag and enabled expression of a class,
 * property or field, with the shorter constructors chaining to the full one.
 */
using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates that property for the test submodule is a resource with the specified kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class ResourceAttribute : Attribute
    {
        /// <summary>
        /// Defaults to a required resource, with optional false.
        /// </summary>
        public ResourceAttribute(ResourceKind resourceKind, string acquisitionName)
            : this(resourceKind, acquisitionName, false) { }

        /// <summary>
        /// Defaults the enabled expression to bool.TrueString, the "True" text that
        /// ResourceDescriptor.IsEnabled accepts as enabled without evaluating anything.
        /// </summary>
        public ResourceAttribute(ResourceKind resourceKind, string acquisitionName, bool optional)
            : this(resourceKind, acquisitionName, optional, bool.TrueString) { }
        
        public ResourceAttribute(ResourceKind resourceKind, string acquisitionName, bool optional, string enabledExpression)
        {
            ResourceKind = resourceKind;
            AcquisitionName = acquisitionName;
            EnabledExpression = enabledExpression;
            Optional = optional;
        }

  
        public ResourceKind ResourceKind { get; private set; }

        public string AcquisitionName { get; private set; }

        public bool Optional { get; private set; }

        public string EnabledExpression { get; private set; }
    }
}
