using System;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
    /// <summary>
    /// Exception thrown when an error occurs in a serialization operation
    /// </summary>
    public class ContextException : ApplicationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public ContextException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="innerException"></param>
        public ContextException(ITypeDescriptorContext context, Exception innerException)
            : base(context == null || context.PropertyDescriptor == null || !(context.Instance is IComponent) ||
                ((IComponent)context.Instance).Site == null ?
                "" : "Error occurred on property '" + context.PropertyDescriptor.Name + 
                "' on component '" + ((IComponent)context.Instance).Site.Name + "'.", innerException)
        {
        }
    }
}
