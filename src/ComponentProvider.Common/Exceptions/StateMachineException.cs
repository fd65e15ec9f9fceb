/*
 * Declares the state-machine exceptions: StateMachineException extends TmException, so each type
 * here inherits its settable Message and AddContext stack additions, and the other three derive
 * from it, passing their constructor arguments straight to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel.Exceptions
{
	#region StateMachineException
	/// <summary>
	/// TransitionPath throws this when reflection finds no method with a given transition name, or
	/// when a supplied MethodInfo is null.
	/// </summary>
	[Serializable]
	public class StateMachineException : TmException
	{
		/// <summary>
		/// Deserialization chains to TmException, which reads back the message and the stack-trace
		/// additions.
		/// </summary>
		protected StateMachineException(
		  SerializationInfo info,
		  StreamingContext context)
		  : base(info, context)
		{
		}

		public StateMachineException()
		{
		}

		public StateMachineException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// TmException keeps the message itself and hands Exception an empty string, so Message
		/// still returns this argument.
		/// </summary>
		public StateMachineException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	#endregion

	#region InvalidStateTransitionException
	/// <summary>
	/// PauseProvider.Resume throws this when IsPaused is false.
	/// </summary>
	[Serializable]
	public class InvalidStateTransitionException : StateMachineException
	{
		protected InvalidStateTransitionException(
		  SerializationInfo info,
		  StreamingContext context)
		  : base(info, context)
		{
		}

		public InvalidStateTransitionException()
		{
		}

		public InvalidStateTransitionException(string message)
			: base(message)
		{
		}

		public InvalidStateTransitionException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
	#endregion

	#region StateTransitionException
	[Serializable]
	public class StateTransitionException : StateMachineException
	{
		protected StateTransitionException(
		  SerializationInfo info,
		  StreamingContext context)
		  : base(info, context)
		{
		}

		public StateTransitionException()
		{
		}

		public StateTransitionException(string message)
			: base(message)
		{
		}

		public StateTransitionException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	#endregion

	#region ObjectExposeException
	[Serializable]
	public class ObjectExposeException : StateMachineException
	{
		protected ObjectExposeException(
		  SerializationInfo info,
		  StreamingContext context)
		  : base(info, context)
		{
		}

		public ObjectExposeException()
		{
		}

		public ObjectExposeException(string message)
			: base(message)
		{
		}

		public ObjectExposeException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
	#endregion
}
