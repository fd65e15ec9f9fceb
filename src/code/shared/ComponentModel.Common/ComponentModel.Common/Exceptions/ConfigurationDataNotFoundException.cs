using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel.Exceptions
{

    /// <summary>
    /// Represents an exception that is raised in response to a request for data
    /// that does not exist.
    /// </summary>
    [Serializable]
    public class ConfigurationDataNotFoundException : ConfigurationDataException
    {

        /// <summary>
        /// Serialization constructor needed for cross app domain communication.
        /// </summary>
        protected ConfigurationDataNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataNotFoundException"/> class.
        /// </summary>
        public ConfigurationDataNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ConfigurationDataNotFoundException(string message) : base(message)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ConfigurationDataNotFoundException(string message, Exception inner)
            : base(message, inner)
        {

        }

    }

}
