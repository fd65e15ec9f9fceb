namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Unassembled state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the unassembled state:
	/// <list type="">
	/// <item><term> Assembling</term></item>
	/// <item><term> Disposing</term></item>
	/// <item><term> Settingup (via Assemble)</term></item>
	/// <item><term> Running (via Assemble then Setup)</term></item>
	/// </list>
	/// </remarks>
	public class UnAssembledState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "UnAssembled";

		/// <summary>
		/// The state value - ITmComponentState.UnAssembled
		/// </summary>
		public const int Value = 100;
		/// <summary>
		/// The Unassembled state's constructor
		/// </summary>
		public UnAssembledState()
		{
			// UnAssembled (100) is the lowest steady state after Disposing (50). It can skip ahead
			// to Settingup or Running through method paths.
			m_value = UnAssembledState.Value;
			m_name = UnAssembledState.Name;

			AddDirectTransition(AssemblingState.Value);
			AddDirectTransition(DisposingState.Value);
			// Settingup is reached through Assemble, looked up on ITmComponent.
			TransitionPath path = new TransitionPath(SettingupState.Value, new string[] { "Assemble" }, typeof(ITmComponent));
			AddTransitionState(path);

			// Running's path lists Assemble then Setup. The base method runs both in that order
			// when InDefault is false.
			TransitionPath clpath = new TransitionPath(RunningState.Value, new string[] { "Assemble", "Setup" }, typeof(ITmComponent));
			AddTransitionState(clpath);

			// Default is true
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return UnAssembled State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return UnAssembled State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return UnAssembled State properties.
		/// </summary>
		public override int TransitionedState
		{
			get { return UnAssembledState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the UnAssembled State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// Only an ITmComponent with an unchanged table uses the switch; everything else goes
			// to the base method, which runs the stored paths.
			if ((context is ITmComponent) && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case DisposingState.Value:	// This is a default transition, do nothing.
						case AssemblingState.Value:	// This is a default transition, do nothing.
							// These are plain transitions, so nothing is called on the component.
							return;

						// Assemble is called directly. The abort check runs only for a
						// TmExecutable and only after Assemble returns.
						case SettingupState.Value:
							// Call when context is TmComponent or TmExecutable.
							(context as ITmComponent).Assemble();
							if (context is TmExecutable)
								(context as TmExecutable).AutoTransitionAbortCheck();
							return;

						// This branch calls Setup. The Assemble-then-Setup path above is run only
						// by the base method.
						case RunningState.Value:
							// Call when context is TmComponent or TmExecutable.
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
				// A target outside the table makes the base method throw
				// InvalidStateTransitionException.
				return;
			}
			
			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);

		}
	}
}
