using System;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Defines event data for the executables' state change event.
    /// </summary>
    [Serializable]
    public class TmExecutableStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Create an instance using the previous and the new execution state.
        /// </summary>
        /// <param name="previousState">The current state of the executable before transaction</param>
        /// <param name="toState">The resultant state of the executable after transaction</param>
        public TmExecutableStateChangeEventArgs(TmExecutableState previousState, TmExecutableState toState)
        {
            PreviousState = previousState;
            State = toState;
        }

        /// <summary>
        /// The casts are unchecked, so an int outside the defined TmExecutableState members is
        /// stored as-is rather than rejected.
        /// </summary>
        public TmExecutableStateChangeEventArgs(int previousStateValue, int toStateValue)
        {
            PreviousState = (TmExecutableState) previousStateValue;
            State = (TmExecutableState) toStateValue;
        }

        /// <summary>
        /// Gets the value of the task's previous state.
        /// </summary>
        /// <value>The value of the task's previous state.</value>
        public TmExecutableState PreviousState { get; private set; }

        /// <summary>
        /// Gets the state that the task is transitioning to.
        /// </summary>
        /// <value>The state that the task is transitioning to.</value>
        public TmExecutableState State { get; private set; }
    }
}
