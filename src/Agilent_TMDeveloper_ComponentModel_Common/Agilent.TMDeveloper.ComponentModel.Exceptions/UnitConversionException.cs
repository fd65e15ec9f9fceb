/*
 * Serializable TmException subclass adding no state. UnitsConverter.ParseUnits throws it, with a
 * message from the UnitConversionException resource, when a unit string cannot be resolved and
 * throwing is requested.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class UnitConversionException : Agilent.TMFramework.ComponentModel.TmException
    {
        protected UnitConversionException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public UnitConversionException()
        {
        }


        public UnitConversionException(string message)
            : base(message)
        {
        }


        public UnitConversionException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
