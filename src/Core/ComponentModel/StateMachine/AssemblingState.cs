namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Assembling state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Assembling state:
	/// <list type="">
	/// <item><term> Assembled</term></item>
	/// <item><term> Clearing</term></item>
	/// <item><term> Error</term></item>
	/// </list>
	/// </remarks>
	public class AssemblingState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Assembling";

		/// <summary>
		/// The state value - ITmComponentState.Assembling
		/// </summary>
		public const int Value = 200;
		/// <summary>
		/// The Assembling state's constructor
		/// </summary>
		public AssemblingState()
		{
			// Assembling (200) is transitional; it has no methods to run and only accepts the
			// three targets below.
			m_value = AssemblingState.Value;
			m_name = AssemblingState.Name;

			// Default
			AddDirectTransition(AssembledState.Value);
			AddDirectTransition(ClearingState.Value);
			AddDirectTransition(ErrorState.Value);
			// Set after the adds because every AddDirectTransition call clears InDefault through
			// OnTransitionAdd.
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Assembling State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Assembling State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Assembling State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Assembling settles to Assembled, so 200 maps to 400.
			get { return AssembledState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the Assembling State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// A context that is not an ITmComponent, or a customised transition table, is handled
			// by the base method instead of the switch.
			if ((context is ITmComponent) && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case AssembledState.Value:		// This is a default transition, do nothing.
						case ClearingState.Value:		// This is a default transition, do nothing.
						case ErrorState.Value:			// This is a default transition, do nothing.
							// These are plain transitions, so nothing is called on the component.
							return;

						default:
							base.TransitionTo(toState, context);
							return;
					}
				}

				// Handle the default transition fail cases - calls base.TransitionTo, which will throw
				// an exception.
				base.TransitionTo(toState, context);
				// Any target outside the table makes the base method throw
				// InvalidStateTransitionException.
				return;
			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}
	}
}
