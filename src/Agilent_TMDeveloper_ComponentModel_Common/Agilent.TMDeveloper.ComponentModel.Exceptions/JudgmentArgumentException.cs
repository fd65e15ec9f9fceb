/*
 * Serializable TmException subclass without state of its own. Its constructors forward message and
 * inner exception, and it does not derive from ArgumentException, so a handler for
 * ArgumentException does not receive it.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class JudgmentArgumentException : Agilent.TMFramework.ComponentModel.TmException
    {
        protected JudgmentArgumentException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }

        public JudgmentArgumentException()
        {
        }


        public JudgmentArgumentException(string message)
            : base(message)
        {
        }


        public JudgmentArgumentException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
