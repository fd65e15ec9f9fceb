/*
 * Serializable exception one level below InstrumentDriverException, which in turn derives from
 * TmException. No state is added, and each constructor only forwards to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class IOInitializationException : InstrumentDriverException
    {
        protected IOInitializationException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }

        public IOInitializationException()
        {
        }


        public IOInitializationException(string message)
            : base(message)
        {
        }


        public IOInitializationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
