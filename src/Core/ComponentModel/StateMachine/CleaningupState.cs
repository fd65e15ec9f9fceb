namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Cleaningup state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Cleaningup state:
	/// <list type="">
	/// <item><term> Cleanedup</term></item>
	/// <item><term> Error</term></item>
	/// </list>
	/// </remarks>
	public class CleaningupState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Cleaningup";

		/// <summary>
		/// The state value - ITmComponentState.Cleaningup
		/// </summary>
		public const int Value = 800;
		/// <summary>
		/// The Cleaningup state's constructor
		/// </summary>
		public CleaningupState()
		{
			// Cleaningup (800) is transitional and can only finish normally (Cleanedup) or fail
			// (Error).
			m_value = CleaningupState.Value;
			m_name = CleaningupState.Name;

			// These adds clear InDefault, and the constructor sets it back to true below.
			AddDirectTransition(CleanedupState.Value);
			AddDirectTransition(ErrorState.Value);

			// Default
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Cleaningup State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Cleaningup State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Cleaningup State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Cleaningup settles to Cleanedup, so 800 maps to 500.
			get { return CleanedupState.Value; }
		}
		
		/// <summary>
		/// Overridden to transition from the Cleaningup State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// A non-ITmComponent context or a customised table goes to the base method.
			if ((context is ITmComponent)  && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						// These are default transitions, do nothing.
						case CleanedupState.Value:
						case ErrorState.Value:
							// Both are plain transitions, so nothing is called on the component.
							return;

						default:
							base.TransitionTo(toState, context);
							return;
					}
				}

				// Handle the default transition fail cases - calls base.TransitionTo, which will throw
				// an exception.
				base.TransitionTo(toState, context);
				// Any other target makes the base method throw InvalidStateTransitionException.
				return;
			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}
	}
}
