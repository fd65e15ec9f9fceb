namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the CleanedUp state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the CleanedUp state:
	/// <list type="">
	/// <item><term> Error</term></item>
	/// <item><term> Clearing</term></item>
	/// <item><term> Disposing</term></item>
	/// <item><term> Settingup</term></item>
	/// <item><term> Running (via Setup)</term></item>
	/// </list>
	/// </remarks>
	public class CleanedupState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Cleanedup";

		/// <summary>
		/// The state value - ITmComponentState.CleanedUp
		/// </summary>
		public const int Value = 500;
		/// <summary>
		/// The CleanedUp state's constructor
		/// </summary>
		public CleanedupState()
		{
			m_value = CleanedupState.Value;
			m_name = CleanedupState.Name;

			// Cleanedup (500) is a steady state. Error and Clearing are plain transitions from it,
			// and Running needs Setup first.
			AddDirectTransition(ErrorState.Value);
			AddDirectTransition(ClearingState.Value);
			AddDirectTransition(DisposingState.Value);
			AddDirectTransition(SettingupState.Value);
			
			// Running is reached through Setup, looked up on ITmComponent. The base method runs
			// this path only when InDefault is false.
			TransitionPath path = new TransitionPath(RunningState.Value, new string[] { "Setup" }, typeof(ITmComponent));
			AddTransitionState(path);

			// Default
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return CleanedUp State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return CleanedUp State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return CleanedUp State properties.
		/// </summary>
		public override int TransitionedState
		{
			get { return CleanedupState.Value; }
		}
		
		/// <summary>
		/// Overridden to transition from the CleanedUp State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// The switch is used only for an ITmComponent while the table still matches the
			// constructor's defaults; otherwise the base method decides.
			if ((context is ITmComponent)  && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						// These are default transitions, do nothing.
						case DisposingState.Value:
						case ErrorState.Value:
						case ClearingState.Value:
						case SettingupState.Value:
							// These are plain transitions, so nothing is called on the component.
							return;

						// Setup is called directly. The abort check runs only for a TmExecutable
						// and only after Setup has returned.
						case RunningState.Value:
							(context as ITmComponent).Setup();
							if (context is TmExecutable)
								(context as TmExecutable).AutoTransitionAbortCheck();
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
					// A target missing from the table makes the base method throw
					// InvalidStateTransitionException.
					return;
				}
			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}

	}
}
