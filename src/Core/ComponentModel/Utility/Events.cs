namespace Agilent.TMFramework.ComponentModel.Utility
{
	using System;

	#region Events
	/// <summary>
	/// Provides data for events that are fired when a child test module component's state changes.
	/// </summary>
	[Serializable()]
	public class TmChildStateChangeEventArgs : EventArgs
	{ /// <summary>
	  /// Constructor accepting the child test module component, its current state, and its prior state
	  /// </summary>
	  /// <param name="childObject">The child test module component</param>
	  /// <param name="previousState">Previous component state</param>
	  /// <param name="toState">Current component state</param>
	  public TmChildStateChangeEventArgs(object childObject, int previousState, int toState)
		{
			// Values are stored as given. A null child object and state ints with no enum member
			// are both accepted.
			this.ChildObject = childObject;
			this.PreviousState = previousState;
			this.State = toState;
		}

		/// <summary>
		/// The child test module component.
		/// </summary>
		public object ChildObject { get; private set; }

		/// <summary>
		/// The previous state of the child test module component.
		/// </summary>
		public Int32 PreviousState { get; private set; }

		/// <summary>
		/// The current state of the child test module component.
		/// </summary>
		public Int32 State { get; private set; }
	}

	/// <summary>
	/// Provides data for events that are fired when a child test module component's state changes.
	/// </summary>
	[Serializable()]
	public class TmComponentChildStateChangeEventArgs : TmChildStateChangeEventArgs
	{
		/// <summary>
		/// A constructor accepting the child test module component, its prior state, and its current state
		/// </summary>
		/// <param name="childObject">The child test module component</param>
		/// <param name="previousState">Previous component state</param>
		/// <param name="toState">Current component state</param>
		public TmComponentChildStateChangeEventArgs(ITmComponent childObject,
			TmComponentState previousState, TmComponentState toState)
			: base(childObject, (Int32)previousState, (Int32)toState)
		{
		}

		/// <summary>
		/// Provides access to the TM child component that has fired its state change event
		/// </summary>
		public new ITmComponent ChildObject
		{
			get
			{
				// Returns null if the stored object is not an ITmComponent. Through this class's
				// constructor it always is, unless null was passed.
				return base.ChildObject as ITmComponent;
			}
		}

		/// <summary>
		/// Provides access to the TM child component's previous state as a 
		/// <see cref="TmComponentState"/>.
		/// </summary>
		public new TmComponentState PreviousState
		{
			get
			{
				// These members hide the base ones with new, so the value seen depends on the
				// reference's static type. Read through a TmChildStateChangeEventArgs reference,
				// the same data comes back as ints.
				return (TmComponentState)base.PreviousState;
			}
		}

		/// <summary>
		/// Provides access to the TM child component's state change as a <see cref="TmComponentState"/>.
		/// </summary>
		public new TmComponentState State
		{
			get
			{
				// The cast is not validated. It round-trips because the constructor stored the
				// value from a TmComponentState.
				return (TmComponentState)base.State;
			}
		}
	}
	#endregion
}
