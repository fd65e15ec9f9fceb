/*
 * Serializable MeasurementException subclass adding no data; every public constructor forwards its
 * arguments to the base unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class MeasurementDataException : MeasurementException
    {
        /// <summary>
        /// Required so the formatter can rebuild the exception from SerializationInfo.
        /// </summary>
        protected MeasurementDataException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public MeasurementDataException()
        {
        }


        public MeasurementDataException(string message)
            : base(message)
        {
        }


        public MeasurementDataException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
