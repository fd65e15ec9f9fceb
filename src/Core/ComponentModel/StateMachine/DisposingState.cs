namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Disposing state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Disposing state:
	/// <list type="">
	/// <item><term> Disposing</term></item>
	/// </list>
	/// </remarks>
	public class DisposingState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Disposing";

		/// <summary>
		/// The state value - ITmComponentState.Disposing
		/// </summary>
		public const int Value = 50;
		/// <summary>
		/// The disposing state's constructor
		/// </summary>
		public DisposingState()
		{
			// Disposing (50) lists only itself. A repeated Disposing request is accepted and does
			// nothing, and any other target throws.
			m_value = DisposingState.Value;
			m_name = DisposingState.Name;

			// Default transitions
			AddDirectTransition(DisposingState.Value);
			// Set after the add, because AddDirectTransition clears InDefault.
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Disposing State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Disposing State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Disposing State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Disposing settles to UnAssembled, so 50 maps to 100.
			get { return UnAssembledState.Value; }
		}
		
		/// <summary>
		/// Overridden to transition from the Disposing State.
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
						// This is a default transition, do nothing.
						case DisposingState.Value:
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
					// Any target other than Disposing makes the base method throw
					// InvalidStateTransitionException.
					return;
				}
			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}
	}
}
