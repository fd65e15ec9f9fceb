namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Assembled state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Assembled state:
	/// <list type="">
	/// <item><term> Settingup</term></item>
	/// <item><term> Clearing</term></item>
	/// <item><term> Disposing</term></item>
	/// <item><term> Running (via Setup)</term></item>
	/// </list>
	/// </remarks>
	public class AssembledState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Assembled";

		/// <summary>
		/// The state value - ITmComponentState.Assembled
		/// </summary>
		public const int Value = 400;
		/// <summary>
		/// The Assembled state's constructor
		/// </summary>
		public AssembledState()
		{
			// Value must be unique among states because it is the key of every transition table
			// and a switch case label.
			m_value = AssembledState.Value;
			m_name = AssembledState.Name;

			AddDirectTransition(SettingupState.Value);
			AddDirectTransition(ClearingState.Value);
			AddDirectTransition(DisposingState.Value);
			// Running is reached through Setup, looked up on ITmComponent. The base method uses
			// this path only when InDefault is false.
			TransitionPath path = new TransitionPath(RunningState.Value,new string[] {"Setup"}, typeof(ITmComponent));
			// AddTransitionState clears InDefault through OnTransitionAdd, so the constructor sets
			// it back to true after the last default transition.
			AddTransitionState(path);

			// Default is true
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Assembled State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Assembled State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Assembled State properties.
		/// </summary>
		public override int TransitionedState
		{
			get { return AssembledState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the Assembled State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// A context that is not an ITmComponent, or a state whose transitions were changed
			// after construction, goes to the base method. The base method runs the stored path or
			// throws.
			if ((context is ITmComponent) && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case SettingupState.Value:		// This is a default transition, do nothing.
						case DisposingState.Value:		// This is a default transition, do nothing.
						case ClearingState.Value:		// This is a default transition, do nothing.
							return;

						// While InDefault, Setup is called directly rather than through
						// reflection. AutoTransitionAbortCheck runs only for a TmExecutable and
						// only after Setup returns.
						case RunningState.Value:		// Call when context is TmComponent or TmExecutable.
							(context as ITmComponent).Setup();
							if (context is TmExecutable)
								(context as TmExecutable).AutoTransitionAbortCheck();
							return;

						default:
							base.TransitionTo(toState, context);
							return;
					}
				}

				// Handle the default transition fail cases - calls base.TransitionTo, which will throw
				// an exception.
				base.TransitionTo(toState, context);
				// A target that is not in the table reaches this call, and the base method throws
				// InvalidStateTransitionException.
				return;
			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}

	}
}
