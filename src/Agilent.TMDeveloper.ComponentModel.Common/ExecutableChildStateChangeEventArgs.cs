using System;

namespace Agilent.TMFramework.ComponentModel.Utility
{
    /// <summary>
    ///  This class defines the event args for the <see cref="TmSequence.ChildStateChange"/> event,
    /// which is generated when a child object's current state changes.
    /// </summary>
    [Serializable]
    public class TmExecutableChildStateChangeEventArgs : TmChildStateChangeEventArgs
    {
        /// <summary>
        /// Create an instance.
        /// </summary>
        /// <param name="childObject">The child object whose current state has changed.</param>
        /// <param name="previousState">The previous current state of the tempate object.</param>
        /// <param name="toState">The object's current state after the transaction</param>
        public TmExecutableChildStateChangeEventArgs(ITmExecutable childObject, TmExecutableState previousState, TmExecutableState toState)
            : base(childObject, (int) previousState, (int) toState)
        {
        }

        /// <summary>
        /// Gets the <see cref="TmExecutable"/> object associated with the event.
        /// </summary>
        /// <value>The the <see cref="TmExecutable"/> object associated with the event.</value>
        public new ITmExecutable ChildObject
        {
            // Uses 'as', so a stored child object that is not an ITmExecutable yields null instead
            // of throwing.
            get { return base.ChildObject as ITmExecutable; }
        }

        /// <summary>
        /// Gets the child object's previous current state value.
        /// </summary>
        /// <value>The child object's previous current state value.</value>
        public new TmExecutableState PreviousState
        {
            // The constructor stored the enum as an int in the base class; this cast restores it
            // without checking that the value is a defined member.
            get { return (TmExecutableState) base.PreviousState; }
        }

        /// <summary>
        /// Gets the child object's current state value after transaction.
        /// </summary>
        /// <value>The child object's current state value.</value>
        public new TmExecutableState State
        {
            // Same unchecked cast back from the int the base class holds.
            get { return (TmExecutableState) base.State; }
        }
    }
}
