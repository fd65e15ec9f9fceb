/*
 * Serializable MeasurementException subclass with no state of its own. Each public constructor
 * hands its message and inner exception to the base unchanged, so a handler for
 * MeasurementException also catches it.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class EnvironmentConditionOutOfRangeException : MeasurementException
    {
        protected EnvironmentConditionOutOfRangeException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public EnvironmentConditionOutOfRangeException()
        {
        }


        public EnvironmentConditionOutOfRangeException(string message)
            : base(message)
        {
        }


        public EnvironmentConditionOutOfRangeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
