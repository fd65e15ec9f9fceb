namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Clearing state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Clearing state:
	/// <list type="">
	/// <item><term> Assembled</term></item>
	/// <item><term> UnAssembled</term></item>
	/// <item><term> Error</term></item>
	/// </list>
	/// </remarks>
	public class ClearingState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Clearing";

		/// <summary>
		/// The state value - ITmComponentState.Clearing
		/// </summary>
		public const int Value = 300;
		/// <summary>
		/// The Clearing state's constructor
		/// </summary>
		public ClearingState()
		{
			m_value = ClearingState.Value;
			m_name = ClearingState.Name;

			// Clearing (300) may end at Assembled or UnAssembled, or fail to Error.
			AddDirectTransition(AssembledState.Value);
			AddDirectTransition(UnAssembledState.Value);
			AddDirectTransition(ErrorState.Value);

			// This must follow the adds above, because each add clears InDefault.
			InDefault = true;
		}

		/// <summary>
		/// Overridden to return Clearing State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Clearing State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Clearing State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Reports Assembled as its steady state even though UnAssembled is also a listed
			// target.
			get { return AssembledState.Value; }
		}

		/// <summary>
		/// Overridden to transition from the Clearing State.
		/// </summary>
		/// <param name="toState">The State to transition to</param>
		/// <param name="context">The context (test module component object)</param>
		public override void TransitionTo(State toState, object context)
		{
			// The switch is used only for an ITmComponent while InDefault; otherwise the base
			// method decides.
			if ((context is ITmComponent)  && (this.InDefault))
			{
				if (m_transitionToStates.ContainsKey(toState.Value))
				{
					switch (toState.Value)
					{
						case AssembledState.Value:			// This is a default transition, do nothing.
						case UnAssembledState.Value:		// This is a default transition, do nothing.
						case ErrorState.Value:				// This is a default transition, do nothing.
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
				// A target outside the table makes the base method throw
				// InvalidStateTransitionException.
				return;
			}

			// Default if TransitionTo not handled above.
			base.TransitionTo(toState, context);
		}
	}
}
