/*
 * Serializable TmException subclass with no state of its own. It is unrelated by inheritance to
 * System.Runtime.Serialization.SerializationException, so handlers for that type do not catch it.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class RuntimeSerializationException : Agilent.TMFramework.ComponentModel.TmException
    {
        /// <summary>
        /// Deserialization constructor used by the formatter.
        /// </summary>
        protected RuntimeSerializationException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public RuntimeSerializationException()
        {
        }


        public RuntimeSerializationException(string message)
            : base(message)
        {
        }


        public RuntimeSerializationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
