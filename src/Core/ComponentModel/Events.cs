namespace Agilent.TMFramework.ComponentModel
{
	using System;

	#region Events
	/// <summary>
	/// Event arguments for events that are fired when the test module component's state changes.
	/// </summary>
	[Serializable()]
	public class TmComponentStateChangeEventArgs : EventArgs
	{ /// <summary>
	  /// Constructor accepting test module component Enum
	  /// </summary>
	  /// <param name="previousState">Previous component state</param>
	  /// <param name="toState">Current component state</param>
	  public TmComponentStateChangeEventArgs(TmComponentState previousState, TmComponentState toState)
		{
			// Stores the pair as given; no check is made that toState is a valid next state for
			// previousState.
			this.PreviousState = previousState;
			this.State = toState;
		}

		/// <summary>
		/// Constructor accepting test module component Enum values
		/// </summary>
		/// <param name="previousStateValue">Previous test module component value</param>
		/// <param name="toStateValue">Current test module component value</param>
		public TmComponentStateChangeEventArgs(int previousStateValue, int toStateValue)
		{
			// The casts do not validate: an int with no matching TmComponentState member is stored
			// as is, so either property can hold an undefined value.
			this.PreviousState = (TmComponentState)previousStateValue;
			this.State = (TmComponentState)toStateValue;
		}

		/// <summary>
		/// The previous state of the component.
		/// </summary>
		public TmComponentState PreviousState { get; private set; }
		
		/// <summary>
		/// The current state of the component.
		/// </summary>
		public TmComponentState State { get; private set; }
	}
	#endregion
}
