/*
 * Serializable exception under ServiceException rather than TmException. It adds no state, and its
 * public constructors pass message and inner exception straight to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class DataWriteException : Agilent.TMFramework.ComponentModel.Exceptions.ServiceException
    {
        /// <summary>
        /// Needed by the formatter to rebuild a serialized instance.
        /// </summary>
        protected DataWriteException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public DataWriteException()
        {
        }


        public DataWriteException(string message)
            : base(message)
        {
        }


        public DataWriteException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
