namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Stopping state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Stopping state:
	/// <list type="">
	/// <item><term> Stopping</term></item>
	/// <item><term> Stopped</term></item>
	/// <item><term> Clearing</term></item>
	/// <item><term> Setup</term></item>
	/// <item><term> Cleaningup</term></item>
	/// <item><term> Error (via Cleanup)</term></item>
	/// </list>
	/// </remarks>
	public class StoppingState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Stopping";

		/// <summary>
		/// The state value - ITmExecutableState.Stopping
		/// </summary>
		public const int Value = 930;
		/// <summary>
		/// The Stopping state's constructor
		/// </summary>
		public StoppingState()
		{
			// Stopping (930) lists itself, so a repeated Stopping request is accepted.
			m_value = StoppingState.Value;
			m_name = StoppingState.Name;

			// Transitions
			AddDirectTransition(StoppingState.Value);
			AddDirectTransition(StoppedState.Value);
			AddDirectTransition(ClearingState.Value);
			// Setup is in the table but has no case in the switch below, so it is handed to the
			// base method.
			AddDirectTransition(SetupState.Value);
			// Cleanup followed by an Error transition
			AddCleanupToErrorTransition();

			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Stopping State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Stopping State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Stopping State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Stopping settles to Stopped, so 930 maps to 960.
			get { return StoppedState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the Stopping State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// Requires an ITmExecutable. Any other context, or a customised table, goes to the
			// base method.
			if ((context is ITmExecutable)  && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						// This is a default transition, do nothing.
						case ClearingState.Value:
						case CleaningupState.Value:
						case StoppingState.Value:
						case StoppedState.Value:
							// These are plain transitions, so nothing is called on the executable.
							return;

						// Cleanup is called directly, matching the Cleanup path stored for Error.
						case ErrorState.Value:
							(context as ITmExecutable).Cleanup();
							return;

						default:
							base.TransitionTo(toState, context);
							return;
					}
				}

				// Handle the default transition fail cases - calls base.TransitionTo, which will throw
				// an exception.
				base.TransitionTo(toState, context);
				// A target outside the table makes the base method throw
				// InvalidStateTransitionException.
				return;
			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}
	}
}
