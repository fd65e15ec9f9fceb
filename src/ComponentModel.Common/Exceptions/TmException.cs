using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// The base class for exceptions within the TmFramework.
    /// </summary>
    [Serializable]
    public class TmException : ApplicationException
    {
        /// <summary>
        /// Context inserts recorded by AddContext; StackTrace replays them in order over
        /// base.StackTrace on every read, and the base trace itself is never changed.
        /// </summary>
        private readonly ArrayList m_stackTrace = new ArrayList();
        private string m_message = string.Empty;

        #region Constructors
        /// <summary>
        /// Constuctor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected TmException(
          SerializationInfo info,
          StreamingContext context)
          : base(info, context)
        {
            // These keys must match the names written in GetObjectData; renaming one side makes
            // deserialization throw.
            m_message = info.GetString("m_message");
            m_stackTrace = (ArrayList)info.GetValue("m_stackTrace", typeof(ArrayList));
        }

        /// <summary>
        /// Constructor for the class, needed for serialization
        /// </summary>
        public TmException()
        {
        }

        /// <summary>
        /// Constructore for this class
        /// </summary>
        /// <param name="message">THe message to build this exception with</param>
        public TmException(string message)
        {
            // The base message stays at its default; Message returns m_message instead.
            m_message = message;
        }

        /// <summary>
        /// Constuctor for this class
        /// </summary>
        /// <param name="message">The messsage to use</param>
        /// <param name="inner">The inner exception</param>
        public TmException(string message, Exception inner)
            : base(string.Empty, inner)
        {
           // The base gets an empty message because Message is overridden to read m_message.
           m_message = message;
        }
        #endregion

        #region Overidden member variables
        /// <summary>
        /// Gets the message describing the error in more details.
        /// </summary>
        public override string Message
        {
            get
            {
                return m_message;
            }
        }

        /// <summary>
        /// Gets a string representation of the immediate frames on the call stack.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                // base.StackTrace is null until the exception is thrown; an empty string lets the
                // inserts below still apply.
                string st = base.StackTrace ?? string.Empty;
                foreach (intString iNum in m_stackTrace)
                {
                    st = st.Insert(iNum.Position < 0 ? st.Length : iNum.Position, iNum.Value);
                }
                return st;
            }
        }

        /// <summary>
        /// Serialization method.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Names must match the ones read by the serialization constructor. The base data is
            // added after the local values.
            info.AddValue("m_message", m_message, typeof(string));
            info.AddValue("m_stackTrace", m_stackTrace, typeof(ArrayList));
            //need to call the base thing here
            base.GetObjectData(info, context);
        }
        #endregion

        #region Custom Context Methods
        /// <summary>
        /// This method is a helper method for exceptions to include additional context for where the exception actually occured.  It can be used
        /// to add context to both the exception's message, and the stack trace, based on the prefix and suffix strings passed in.
        /// </summary>
        /// <param name="prefix">A string to be added before the message for the exception is displayed.</param>
        /// <param name="suffix">A string to be added after the message for the exception is displayed.</param>
        /// <param name="additionalStackInfo">A string containing the method and line number in the evaluated code that this exception occured in.  This data,
        /// because it is assumed to be a blob of code as opposed to a single property/method/class is not necessarily sanitized to match up with what a user would be familiar with.</param>
        public void AddContext(
          string prefix,
          string suffix,
          string additionalStackInfo)
        {
            // Reads the current Message, so calls nest: "x" with "A:" and "!" becomes "A:x!", and
            // a second call with "B:" and "" gives "B:A:x!".
            m_message = prefix + this.Message + suffix;
            // Searches the whole trace backward for the last ":line"; with no match, including an
            // empty trace, the result is -1 and the text goes at the end.
            int line = this.StackTrace.LastIndexOf(":line", this.StackTrace.Length - 1, this.StackTrace.Length, System.StringComparison.InvariantCulture);
            // The position is taken from the trace with earlier inserts already applied, which
            // matches the order the getter replays them.
            m_stackTrace.Add(new intString(line, " " + additionalStackInfo + " "));
        }

        /// <summary>
        /// This overload adds context to the message string only.
        /// </summary>
        public void AddContext(
          string prefix,
          string suffix)
        {
            m_message = prefix + this.Message + suffix;
        }

        /// <summary>
        /// This method allows you to add context only to the stack trace.  The caller is responsible for prepending "at" to the string, if required.
        /// </summary>
        public void AddContext(string additionalStackInfo)
        {
            int line = this.StackTrace.LastIndexOf(":line", this.StackTrace.Length - 1, this.StackTrace.Length, System.StringComparison.InvariantCulture);
            m_stackTrace.Add(new intString(line," " + additionalStackInfo + " "));
        }

        /// <summary>
        /// Overload to allow string.Format to be used for stack context.
        /// </summary>
        public void AddContext(
          string prefix,
          string suffix,
          string format,
          params object[] parameters)
        {
            // Only the stack context is formatted; prefix and suffix go to the message unchanged.
            // A malformed format string throws FormatException.
            this.AddContext(prefix, suffix, string.Format(format, parameters));
        }
        #endregion

        #region helper class
        /// <summary>
        /// Internal utility class that stores where to insert additional context into the stack trace
        /// </summary>
        [Serializable]
        private class intString
        {
            /// <summary>
            /// The record is serialized together with m_stackTrace, so it carries [Serializable].
            /// </summary>
            public readonly int Position;
            public readonly string Value;
            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="position">the position to insert the value at</param>
            /// <param name="value">the value to insert</param>
            public intString(int position, string value)
            {
                Position = position;
                Value = value;
            }
        }
        #endregion
    }
}
