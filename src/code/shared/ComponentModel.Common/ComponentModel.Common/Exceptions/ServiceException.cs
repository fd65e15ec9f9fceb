using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel.Exceptions
{

    /// <summary>
    /// Represents an exception that can be raised by service classes.
    /// </summary>
    [Serializable]
    public class ServiceException : TmException
    {

        /// <summary>
        /// Serialization constructor needed for cross app domain communication.
        /// </summary>
        protected ServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceException"/> class.
        /// </summary>
        public ServiceException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ServiceException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }

    }

}
