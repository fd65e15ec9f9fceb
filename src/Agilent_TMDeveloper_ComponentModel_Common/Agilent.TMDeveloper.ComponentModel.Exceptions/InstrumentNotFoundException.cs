/*
 * Serializable exception deriving from MeasurementException with no added fields. Its three public
 * constructors pass message and inner exception straight through.
 */
using System;
using System.Runtime.Serialization;


namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class InstrumentNotFoundException : MeasurementException
    {
        /// <summary>
        /// Lets the formatter reconstruct a serialized instance.
        /// </summary>
        protected InstrumentNotFoundException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public InstrumentNotFoundException()
        {
        }


        public InstrumentNotFoundException(string message)
            : base(message)
        {
        }


        public InstrumentNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
