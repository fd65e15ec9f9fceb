/*
 * Serializable TmException subclass with no fields of its own, whose public constructors pass
 * message and inner exception unchanged. It is separate from IOInitializationException, which sits
 * under InstrumentDriverException.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class TmComponentInitializationException : Agilent.TMFramework.ComponentModel.TmException
    {
        protected TmComponentInitializationException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public TmComponentInitializationException()
        {
        }


        public TmComponentInitializationException(string message)
            : base(message)
        {
        }


        public TmComponentInitializationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
