/*
 * Serializable TmException subclass with no extra state. The public constructors hand the message
 * and the wrapped exception to the base as they are.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class PropertyAccessException : Agilent.TMFramework.ComponentModel.TmException
    {
        /// <summary>
        /// Formatter entry point for deserialization.
        /// </summary>
        protected PropertyAccessException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }

        public PropertyAccessException()
        {
        }

        public PropertyAccessException(string message)
            : base(message)
        {
        }

        public PropertyAccessException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
