/*
 * Serializable TmException subclass that adds no state. IOInitializationException derives from it,
 * so handlers for this type also receive I/O initialization failures.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class InstrumentDriverException : Agilent.TMFramework.ComponentModel.TmException
    {
        /// <summary>
        /// The formatter calls this when deserializing.
        /// </summary>
        protected InstrumentDriverException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public InstrumentDriverException()
        {
        }


        public InstrumentDriverException(string message)
            : base(message)
        {
        }


        public InstrumentDriverException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
