namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Stopped state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Stopped state:
	/// <list type="">
	/// <item><term> Running (via ClearOutcome)</term></item>
	/// <item><term> Cleaningup</term></item>
	/// <item><term> Disposing (via Cleanup)</term></item>
	/// <item><term> Clearing (via Cleanup)</term></item>
	/// <item><term> Settingup (via Cleanup then ClearOutcome)</term></item>
	/// <item><term> Error (via Cleanup)</term></item>
	/// </list>
	/// </remarks>
	public class StoppedState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Stopped";

		/// <summary>
		/// The state value - ITmExecutableState.Stopped
		/// </summary>
		public const int Value = 960;
		/// <summary>
		/// The Stopped state
		/// </summary>
		/// <remarks>
		/// Clear to initiate is supported by TransitionPaths.  Only these methods can be called in the
		/// appropriate order from Stopped, as defined by the TransitionPaths to terminate the sequence.
		/// </remarks>
		public StoppedState()
		{
			// Stopped (960) is a steady state whose exits need method calls. The calls are made in
			// the order each path lists them.
			m_value = StoppedState.Value;
			m_name = StoppedState.Name;

			// Default Transitions
			AddTransitionState(new TransitionPath(RunningState.Value, new string[]{"ClearOutcome"}, typeof(TmExecutable)));
			// This also adds Cleaningup. Its Disposing path looks up Cleanup on ITmComponent,
			// while the other paths here look up methods on TmExecutable.
			AddCleanupToDisposeTransition();
			AddTransitionState(new TransitionPath(ClearingState.Value, new string[]{"Cleanup"}, typeof(TmExecutable)));
			// Settingup needs two calls in a fixed order: Cleanup, then ClearOutcome.
			AddTransitionState(new TransitionPath(SettingupState.Value, new string[]{"Cleanup","ClearOutcome"}, typeof(TmExecutable)));
			AddTransitionState(new TransitionPath(ErrorState.Value, new string[]{"Cleanup"}, typeof(TmExecutable)));
			
			// Set after all adds, because each AddTransitionState call clears InDefault.
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Stopped State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Stopped State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Stopped State properties.
		/// </summary>
		public override int TransitionedState
		{
			get { return StoppedState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the Stopped State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// Requires an ITmExecutable. While InDefault, the calls below stand in for the stored
			// paths and must keep their order.
			if ((context is ITmExecutable)  && (this.InDefault))
			{
				ITmExecutable executable = context as ITmExecutable;

				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						// These are handled automatically, do nothing.
						case CleaningupState.Value:
							// Cleaningup is a plain transition, so nothing is called on the
							// executable.
							return;

						// These are handled as transition paths, call appropriate method.
						case RunningState.Value:
							// Running from Stopped only clears the outcome; no Setup is repeated.
							executable.ClearOutcome();
							return;
						case DisposingState.Value:
						case ClearingState.Value:
						case ErrorState.Value:
							// These three targets share the single Cleanup call from their paths.
							executable.Cleanup();
							return;

						// Call two functions
						case SettingupState.Value:
							// This mirrors the path order, so Cleanup runs before ClearOutcome.
							executable.Cleanup();
							executable.ClearOutcome();
							return;

						default:
							base.TransitionTo(toState, context);
							return;
					}
				}
				else
				{
					// Handle the default transition fail cases - calls base.TransitionTo, which will throw
					// an exception.
					base.TransitionTo(toState, context);
					// A target outside the table makes the base method throw
					// InvalidStateTransitionException.
					return;
				}

			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}
	}
}
