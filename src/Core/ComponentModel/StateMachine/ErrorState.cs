namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Error state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Error state:
	/// <list type="">
	/// <item><term> Disposing</term></item>
	/// <item><term> Clearing</term></item>
	/// </list>
	/// </remarks>
	public class ErrorState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Error";

		/// <summary>
		/// The state value - ITmComponentState.Error
		/// </summary>
		public const int Value = 1000;
		/// <summary>
		/// The Error state's constructor
		/// </summary>
		public ErrorState()
		{
			m_value = ErrorState.Value;
			m_name = ErrorState.Name;

			// Both are plain transitions. Error does not override TransitionTo, so the base method
			// handles every request from this state.
			AddDirectTransition(DisposingState.Value);
			AddDirectTransition(ClearingState.Value);
		}

		/// <summary>
		/// Overridden to return Error State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Error State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Error State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Error is its own steady state (1000).
			get { return ErrorState.Value; }
		}
	}
}
