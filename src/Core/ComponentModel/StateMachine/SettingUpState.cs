namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the SettingUp state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the SettingUp state:
	/// <list type="">
	/// <item><term> Setup</term></item>
	/// <item><term> Cleaningup</term></item>
	/// <item><term> Error (via Cleanup)</term></item>
	/// </list>
	/// </remarks>
	public class SettingupState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Settingup";

		/// <summary>
		/// The state value - ITmComponentState.SettingUp
		/// </summary>
		public const int Value = 600;
		/// <summary>
		/// The SettingUp state's constructor
		/// </summary>
		public SettingupState()
		{
			// Settingup (600) can finish at Setup, or go to Cleaningup or Error.
			m_value = SettingupState.Value;
			m_name = SettingupState.Name;

			// AddCleanupToErrorTransition below also adds Cleaningup, and it adds Error with a
			// Cleanup path.
			AddDirectTransition(SetupState.Value);
			// Cleanup followed by Error transition
			AddCleanupToErrorTransition();

			// Default
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return SettingUp State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return SettingUp State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return SettingUp State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Settingup settles to Setup, so 600 maps to 700.
			get { return SetupState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the SettingUp State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// Only an ITmComponent with an unchanged table uses the switch; everything else goes
			// to the base method.
			if ((context is ITmComponent) && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case SetupState.Value:		// This is a default transition, do nothing.
						case CleaningupState.Value:	// This is a default transition, do nothing.
							// These are plain transitions, so nothing is called on the component.
							return;

						// Cleanup is called directly, matching the Cleanup path stored for Error.
						case ErrorState.Value:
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
