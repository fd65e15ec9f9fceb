/*
 * Declares the two exceptions that PauseProvider.Check throws, with the messages "Stopped" and
 * "Aborted", when it finds a stop or abort request and throwException is true; both derive from
 * StateMachineException.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel.Exceptions
{
	#region StoppedException

	[Serializable]
	public class StoppedException : StateMachineException
	{
		/// <summary>
		/// Deserialization chains to TmException, which restores the message and the added
		/// stack-trace context.
		/// </summary>
		protected StoppedException(
		  SerializationInfo info,
		  StreamingContext context)
		  : base(info, context)
		{
		}

		public StoppedException()
		{
		}

		public StoppedException(string message)
			: base(message)
		{
		}

		public StoppedException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	#endregion

	#region AbortedException


	[Serializable]
	public class AbortedException : StateMachineException
	{
		protected AbortedException(
		  SerializationInfo info,
		  StreamingContext context)
		  : base(info, context)
		{
		}

		public AbortedException()
		{
		}

		public AbortedException(string message)
			: base(message)
		{
		}

		public AbortedException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	#endregion
}
