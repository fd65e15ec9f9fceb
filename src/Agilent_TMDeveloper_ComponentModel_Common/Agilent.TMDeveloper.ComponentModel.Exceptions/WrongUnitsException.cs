/*
 * Serializable MeasurementException subclass, distinct from UnitConversionException, which derives
 * from TmException instead. Its constructors forward message and inner exception unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class WrongUnitsException : MeasurementException
    {
        /// <summary>
        /// The formatter calls this to rebuild the exception.
        /// </summary>
        protected WrongUnitsException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public WrongUnitsException()
        {
        }


        public WrongUnitsException(string message)
            : base(message)
        {
        }


        public WrongUnitsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
