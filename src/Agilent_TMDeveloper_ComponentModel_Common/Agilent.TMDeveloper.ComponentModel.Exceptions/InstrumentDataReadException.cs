/*
 * Serializable MeasurementException subclass whose public constructors forward message and inner
 * exception unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class InstrumentDataReadException : MeasurementException
    {
        /// <summary>
        /// Deserialization constructor, required for the Serializable attribute to round-trip the
        /// exception through a formatter.
        /// </summary>
        protected InstrumentDataReadException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public InstrumentDataReadException()
        {
        }


        public InstrumentDataReadException(string message)
            : base(message)
        {
        }


        public InstrumentDataReadException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
