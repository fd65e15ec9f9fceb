using System;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// An exception that is thrown to indicate the property of the component is invalid
    /// </summary>
    [Serializable]
    public class ComponentPropertyInvalidException : TmException
    {
        /// <summary>
        /// Base of the exception family below, so one catch of this type also catches
        /// calibration-expired and uncertainty-invalid failures.
        /// </summary>
        public ComponentPropertyInvalidException()
        {
        }

        public ComponentPropertyInvalidException(string message) : base(message)
        {
        }

        public ComponentPropertyInvalidException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor, needed so the exception can cross a serialization boundary
        /// with its message and inner exception intact.
        /// </summary>
        protected ComponentPropertyInvalidException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
    
    /// <summary>
    /// An exception that is thrown to indicate the property of the calibration is expired
    /// </summary>
    [Serializable]
    public class CalibrationExpiredException : ComponentPropertyInvalidException
    {
        /// <summary>
        /// Derives from ComponentPropertyInvalidException, so handlers written for invalid
        /// properties also receive expired calibrations.
        /// </summary>
        public CalibrationExpiredException()
        {
        }

        public CalibrationExpiredException(string message) : base(message)
        {
        }

        public CalibrationExpiredException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected CalibrationExpiredException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// An exception that is thrown to indicate the uncertianty of the component property is invalid
    /// </summary>
    [Serializable]
    public class ComponentPropertyUncertaintyInvalidException : ComponentPropertyInvalidException
    {
        /// <summary>
        /// Also a ComponentPropertyInvalidException, so only catches placed earlier in the chain
        /// can tell it apart.
        /// </summary>
        public ComponentPropertyUncertaintyInvalidException()
        {
        }

        public ComponentPropertyUncertaintyInvalidException(string message)
            : base(message)
        {
        }

        public ComponentPropertyUncertaintyInvalidException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ComponentPropertyUncertaintyInvalidException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
