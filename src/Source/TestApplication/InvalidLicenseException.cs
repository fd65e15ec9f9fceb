/*
 * Defines the exception for a failed license check, a TmException subtype with the standard
 * constructor set.
 */
namespace Agilent.TMDeveloper.ComponentModel
{
    using System;
    using System.Runtime.Serialization;
    using Agilent.TMFramework.ComponentModel;

    [Serializable]
    public class InvalidLicenseException : TmException
    {
        public InvalidLicenseException()
            : base()
        {
        }

        public InvalidLicenseException(string message) : base(message)
        {
        }

        public InvalidLicenseException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that lets the exception be rebuilt from SerializationInfo, as
        /// the Serializable attribute expects.
        /// </summary>
        protected InvalidLicenseException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
