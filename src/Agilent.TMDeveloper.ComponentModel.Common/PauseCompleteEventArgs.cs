using System;

namespace Agilent.TMFramework.ComponentModel.Utility
{
    /// <summary>
    /// Provides information about the pause event. Passed in calls to 
    ///  the event handler for a <see cref="TmExecutable.PauseComplete"/> event.
    /// </summary>
    public class PauseCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly and set only in the constructor, so every handler of the event sees the same
        /// completed request kind.
        /// </summary>
        private readonly PausePointKind m_completedRequest;

        /// <summary>
        /// Initializes a new instance of <see cref="PauseCompleteEventArgs"/> class.
        /// </summary>
        /// <param name="reqType">The requested pause type that has just completed.</param>
        public PauseCompleteEventArgs(PausePointKind reqType)
        {
            m_completedRequest = reqType;
        }

        /// <summary>
        /// The completed pause request type.
        /// </summary>
        public PausePointKind CompletedRequest
        {
            get { return m_completedRequest; }
        }
    }
}
