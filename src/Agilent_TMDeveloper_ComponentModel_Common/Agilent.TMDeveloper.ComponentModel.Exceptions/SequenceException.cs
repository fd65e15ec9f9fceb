/*
 * Serializable TmException subclass carrying only the base's message and inner exception, which
 * its public constructors pass through unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class SequenceException : Agilent.TMFramework.ComponentModel.TmException
    {
        /// <summary>
        /// The formatter calls this to restore a serialized instance.
        /// </summary>
        protected SequenceException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public SequenceException()
        {
        }


        public SequenceException(string message)
            : base(message)
        {
        }


        public SequenceException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
