/*
 * Serializable TmException subclass that adds no state. Its public constructors forward message
 * and inner exception unchanged, and it is the base for the selector and invalid-module exceptions
 * in this namespace.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class CompositeMeasurementException : Agilent.TMFramework.ComponentModel.TmException
    {
        protected CompositeMeasurementException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public CompositeMeasurementException()
        {
        }


        public CompositeMeasurementException(string message)
            : base(message)
        {
        }


        public CompositeMeasurementException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
