/*
 * Serializable exception deriving directly from TmException, not from TestException, so a handler
 * for one does not catch the other. It adds no state, and its constructors forward message and
 * inner exception unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class TestPlanException : Agilent.TMFramework.ComponentModel.TmException
    {
        protected TestPlanException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public TestPlanException()
        {
        }


        public TestPlanException(string message)
            : base(message)
        {
        }


        public TestPlanException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
