using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel.Exceptions
{

    /// <summary>
    /// Represents an exception that is raised in response to a request for data when no 
    /// adapter has been set for the service. Either add an adapter to the service or
    /// make the adapter available via IConfigurationDataService.GetRequiredService()
    /// when the service is initialized.
    /// </summary>
    [Serializable]
    public class ConfigurationDataAdapterNotSetException : ConfigurationDataException
    {

        /// <summary>
        /// Serialization constructor needed for cross app domain communication.
        /// </summary>
        protected ConfigurationDataAdapterNotSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataAdapterNotSetException"/> class.
        /// </summary>
        public ConfigurationDataAdapterNotSetException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataAdapterNotSetException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ConfigurationDataAdapterNotSetException(string message) : base(message)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataAdapterNotSetException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ConfigurationDataAdapterNotSetException(string message, Exception inner)
            : base(message, inner)
        {

        }

    }

}
