/*
 * Serializable TmException subclass that adds no state; its constructors forward message and inner
 * exception to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class TestException : Agilent.TMFramework.ComponentModel.TmException
    {
        /// <summary>
        /// Kept for deserialization by a formatter.
        /// </summary>
        protected TestException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public TestException()
        {
        }


        public TestException(string message)
            : base(message)
        {
        }


        public TestException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
