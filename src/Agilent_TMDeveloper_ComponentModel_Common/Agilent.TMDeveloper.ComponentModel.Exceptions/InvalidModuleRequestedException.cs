/*
 * Serializable CompositeMeasurementException subclass. Unlike the selector exception, it accepts a
 * caller-supplied message and inner exception, forwards both unchanged and adds no state.
 */
using System;
using System.Runtime.Serialization;


namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class InvalidModuleRequestedException : CompositeMeasurementException
    {
        /// <summary>
        /// Invoked by the formatter when deserializing.
        /// </summary>
        protected InvalidModuleRequestedException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }

        public InvalidModuleRequestedException()
        {
        }


        public InvalidModuleRequestedException(string message)
            : base(message)
        {
        }


        public InvalidModuleRequestedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
