/*
 * Defines the exception for a test plan whose state does not allow it to be loaded, a TmException
 * subtype with the usual four constructors.
 */
namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    using System;
    using System.Runtime.Serialization;
    using Agilent.TMFramework.ComponentModel;

    [Serializable]
    public class TestPlanStateInconsistentForLoadException : TmException
    {
        public TestPlanStateInconsistentForLoadException()
            : base()
        {
        }

        public TestPlanStateInconsistentForLoadException(string message) : base(message)
        {
        }

        public TestPlanStateInconsistentForLoadException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, letting it cross serialization boundaries
        /// as the Serializable attribute requires.
        /// </summary>
        protected TestPlanStateInconsistentForLoadException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
