using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel.Exceptions
{

    /// <summary>
    /// Thrown when ITmServiceContainer.GetRequiredService() is called for a service 
    /// that is not available.
    /// </summary>
    [Serializable]
    public class ServiceNotAvailableException : ServiceException
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class.
        /// </summary>
        public ServiceNotAvailableException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ServiceNotAvailableException(string message) : base(message)
        {

        }

        /// <summary>
        /// Serialization constructor needed for cross app domain communication.
        /// </summary>
        protected ServiceNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ServiceNotAvailableException(string message, Exception inner)
            : base(message, inner)
        {

        }

    }

}
