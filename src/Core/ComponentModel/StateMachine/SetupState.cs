namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Setup state.
	/// </summary>
	/// <remarks>
	///  The following state transitions are allowed from the Setup state:
	/// <list type="">
	/// <item><term> Running</term></item>
	/// <item><term> Clearing (via Cleanup)</term></item>
	/// <item><term> Cleaningup</term></item>
	/// <item><term> Disposing (via Cleanup)</term></item>
	/// </list>
	/// </remarks>
	public class SetupState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Setup";

		/// <summary>
		/// The state value - ITmComponentState.Setup
		/// </summary>
		public const int Value = 700;

		/// <summary>
		/// The Setup sate's constructor
		/// </summary>
		public SetupState()
		{
			// Setup (700) is the steady state between Settingup and Running.
			m_value = SetupState.Value;
			m_name = SetupState.Name;

			AddDirectTransition(RunningState.Value);
			// Clearing from Setup runs Cleanup, looked up on ITmComponent.
			TransitionPath cleanuppath = new TransitionPath(ClearingState.Value, new string[] { "Cleanup" }, typeof(ITmComponent));
			// AddCleanupToDisposeTransition next also adds Cleaningup, and it adds Disposing with
			// a Cleanup path.
			AddTransitionState(cleanuppath);
			// Cleanup followed by a Dispose transition
			AddCleanupToDisposeTransition();

			// Default
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Setup State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Setup State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Setup State properties.
		/// </summary>
		public override int TransitionedState
		{
			get { return SetupState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the Setup State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// Only an ITmComponent with an unchanged table uses the switch; everything else goes
			// to the base method.
			if ((context is ITmComponent)  && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case RunningState.Value:			// This is a default transition, do nothing.
						case CleaningupState.Value:			// This is a default transition, do nothing.
							// These are plain transitions, so nothing is called on the component.
							return;

						// Both targets call Cleanup directly, matching the Cleanup paths stored
						// for them.
						case ClearingState.Value:
						case DisposingState.Value:
							(context as ITmComponent).Cleanup();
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
