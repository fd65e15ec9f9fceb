using System;

using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Services.Runtime
{
	/// <summary>
	/// Defines the TestStatusChangedEventArgs class.
	/// </summary>
	public class TestStatusChangedEventArgs : EventArgs
	{
		private readonly Outcome m_PreviousStatus;
		private readonly Guid m_resultId;
		private readonly Outcome m_Status;
		private readonly String m_TestStatusKey;

		/// <summary>
		/// Initializes a new instance of the TestStatusChangedEventArgs class.
		/// </summary>
		public TestStatusChangedEventArgs(string testStatusKey, Outcome status, Outcome previousStatus, Guid resultId)
		{
			// All values are fixed at construction. When ClearStatus raises the event, Status is
			// NotRun and resultId is Guid.Empty.
			m_TestStatusKey = testStatusKey;
			m_Status = status;
			m_PreviousStatus = previousStatus;
			m_resultId = resultId;
		}

		/// <summary>
		/// Gets the status key.
		/// </summary>
		/// <value>The status key.</value>
		public String TestStatusKey
		{
			get { return m_TestStatusKey;}
		}

		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <value>The status.</value>
		public Outcome Status
		{
			get { return m_Status;}
		}

		/// <summary>
		/// Gets the previous status. 
		/// </summary>
		/// <value>The prior status.</value>
		public Outcome PreviousStatus
		{
			get { return m_PreviousStatus;}
		}

		/// <summary>
		/// Gets the result id.
		/// </summary>
		/// <value>The result id.</value>
		public Guid ResultId
		{
			get { return m_resultId; }
		}
	}
}
