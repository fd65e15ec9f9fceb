namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Paused state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Paused state:
	/// <list type="">
	/// <item><term> Assembling</term></item>
	/// <item><term> Clearing</term></item>
	/// <item><term> Cleaningup</term></item>
	/// <item><term> Running</term></item>
	/// <item><term> Settingup</term></item>
	/// <item><term> Stopping</term></item>
	/// <item><term> Disposing (via Cleanup)</term></item>
	/// </list>
	/// </remarks>
	public class PausedState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Paused";

		/// <summary>
		/// The state value - ITmExecutable.Paused
		/// </summary>
		public const int Value = 920;

		/// <summary>
		/// The Paused state's constructor
		/// </summary>
		public PausedState()
		{
			// Paused (920) is a steady state of an executable and accepts more targets than any
			// component state.
			m_value = PausedState.Value;
			m_name = PausedState.Name;

			AddDirectTransition(AssemblingState.Value);
			AddDirectTransition(ClearingState.Value);
			AddDirectTransition(CleaningupState.Value);
			AddDirectTransition(RunningState.Value);
			AddDirectTransition(SettingupState.Value);
			// AddCleanupToDisposeTransition below also adds Cleaningup, and it adds Disposing with
			// a Cleanup path.
			AddDirectTransition(StoppingState.Value);
			// Cleanup followed by a Dispose transition
			AddCleanupToDisposeTransition();

			// Set after all adds, because each add clears InDefault through OnTransitionAdd.
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Paused State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Paused State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Paused State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Paused is its own steady state (920).
			get { return PausedState.Value; }
		}
		
		/// <summary>
		/// Overridden to transition from the Paused State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// Requires an ITmExecutable rather than just an ITmComponent. Any other context, or a
			// customised table, goes to the base method.
			if ((context is ITmExecutable)  && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case AssemblingState.Value:			// This is a default transition, do nothing.
						case ClearingState.Value:			// This is a default transition, do nothing.
						case SettingupState.Value:			// This is a default transition, do nothing.
						case CleaningupState.Value:			// This is a default transition, do nothing.
						case RunningState.Value:			// This is a default transition, do nothing.
						case StoppingState.Value:			// This is a default transition, do nothing.
							// These are plain transitions, so nothing is called on the executable.
							return;

						// Cleanup is called directly, matching the Cleanup path registered for
						// Disposing.
						case DisposingState.Value:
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
