namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	/// <summary>
	/// Provides the transitions from the Running state.
	/// </summary>
	/// <remarks>
	/// The following state transitions are allowed from the Running state:
	/// <list type="">
	/// <item><term> Cleaningup</term></item>
	/// <item><term> Error (via Cleanup)</term></item>
	/// </list>
	/// </remarks>
	public class RunningState : State
	{
		/// <summary>
		/// The state name
		/// </summary>
		public const string Name = "Running";

		/// <summary>
		/// The state value - ITmComponentState.Running
		/// </summary>
		public const int Value = 900;
		/// <summary>
		/// The Running state's constructor
		/// </summary>
		public RunningState()
		{
			// InDefault is never reset after AddCleanupToErrorTransition. There is no TransitionTo
			// override, so the base method runs the Cleanup path by reflection for Error.
			m_value = RunningState.Value;
			m_name = RunningState.Name;

			// Cleanup followed by  an Error transition
			AddCleanupToErrorTransition();
		}

		/// <summary>
		/// Overridden to return Running State properties.
		/// </summary>
		public override bool IsTransitionedState
		{
			get { return false; }
		}

		/// <summary>
		/// Overridden to return Running State properties.
		/// </summary>
		public override bool IsTransitioningState
		{
			get { return true; }
		}

		/// <summary>
		/// Overridden to return Running State properties.
		/// </summary>
		public override int TransitionedState
		{
			// Running settles to Stopped, so 900 maps to 960.
			get { return StoppedState.Value; }
		}
	}
}
