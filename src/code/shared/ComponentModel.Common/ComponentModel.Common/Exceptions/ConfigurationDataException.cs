using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel.Exceptions
{

    /// <summary>
    /// Represents an exception that occurs in a configuration data service. Other 
    /// service exceptions inherit from this exception for more specific problems.
    /// </summary>
    [Serializable]
    public class ConfigurationDataException : ServiceException
    {

        /// <summary>
        /// Serialization constructor needed for cross app domain communication.
        /// </summary>
        protected ConfigurationDataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataException"/> class.
        /// </summary>
        public ConfigurationDataException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ConfigurationDataException(string message) : base(message)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ConfigurationDataException(string message, Exception inner)
            : base(message, inner)
        {

        }

    }

}
