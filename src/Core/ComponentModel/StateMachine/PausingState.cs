namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Pausing state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Pausing state:
	/// <list type="">
	/// <item><term> Assembling</term></item>
	/// <item><term> Clearing</term></item>
	/// <item><term> Assembled</term></item>
	/// <item><term> Cleanedup</term></item>
	/// <item><term> Setup</term></item>
	/// <item><term> Paused</term></item>
	/// <item><term> Cleaningup</term></item>
	/// <item><term> Error (via Cleanup)</term></item>
	/// <item><term> Running</term></item>
	/// <item><term> Settingup</term></item>
	/// <item><term> Stopping</term></item>
	/// <item><term> Stopped</term></item>
	/// </list>
	/// </remarks>
	public class PausingState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Pausing";

		/// <summary>
		/// The state value - ITmExecutableState.Pausing
		/// </summary>
		public const int Value = 910;
		/// <summary>
		/// The Pausing state's constructor
		/// </summary>
		public PausingState()
		{
			// Pausing (910) is transitional and can settle into almost any steady or transitional
			// state of the component.
			m_value = PausingState.Value;
			m_name = PausingState.Name;

			AddDirectTransition(AssemblingState.Value);
			AddDirectTransition(ClearingState.Value);
			AddDirectTransition(AssembledState.Value);
			AddDirectTransition(CleanedupState.Value);
			AddDirectTransition(SetupState.Value);
			AddDirectTransition(PausedState.Value);
			// Cleanup followed by an Error transition
			AddCleanupToErrorTransition();
			// AddCleanupToErrorTransition above already added Cleaningup, and it added Error with
			// a Cleanup path.
			AddDirectTransition(RunningState.Value);
			AddDirectTransition(SettingupState.Value);
			AddDirectTransition(StoppingState.Value);
			AddDirectTransition(StoppedState.Value);

			// Set after all adds, because each add clears InDefault.
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Pausing State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Pausing State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Pausing State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Pausing settles to Paused, so 910 maps to 920.
			get { return PausedState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the Pausing State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// Requires an ITmExecutable. Any other context, or a customised table, is handled by
			// the base method.
			if ((context is ITmExecutable)  && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case AssemblingState.Value:
						case ClearingState.Value:
						case AssembledState.Value:
						case CleaningupState.Value:
						case CleanedupState.Value:
						case SetupState.Value:
						case PausedState.Value:
						case RunningState.Value:
						case SettingupState.Value:
						case StoppingState.Value:
						case StoppedState.Value:
							// All eleven targets are plain transitions, so nothing is called on
							// the executable.
							return;

						// Error is the only target that does work: Cleanup runs first, matching
						// the stored Cleanup path.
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
