using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Provides basic functionality for a test plan's test status provider.
	/// </summary>
	/// <threadsafety static="true" instance="true" />
	public class TestPlanStatusProvider : TestStatusProvider
	{
		private readonly TestPlan m_host;
		private readonly ITestStatusService m_parent;
		/// <summary>
		/// Initializes a new instance of the <see cref="TestPlanStatusProvider"></see> class.
		/// </summary>
		/// <param name="owner">
		/// The owner; may not be null.
		/// </param>
		public TestPlanStatusProvider(TestPlan owner) : base(owner)
		{
			// This constructor and the two-argument one set m_host, which lets SetStatus pass
			// outcomes through OnTestOutcomeSet; with the parameterless constructor m_host stays
			// null and outcomes are stored unadjusted.
			m_host = owner;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TestPlanStatusProvider"></see> class.
		/// </summary>
		/// <param name="owner">
		/// The owner; may not be null.
		/// </param>
		/// <param name="parent">
		/// The parent test status; may be null.
		/// </param>
		public TestPlanStatusProvider(TestPlan owner, ITestStatusService parent) : base(owner, parent)
		{
			m_host = owner;
			m_parent = parent;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TestPlanStatusProvider"/> class.
		/// </summary>
		public TestPlanStatusProvider()
		{
		}

		/// <summary>
		/// Gets the test status of a test plan status provider.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <returns>
		/// The test status.
		/// </returns>
        public override Outcome GetStatus(object caller, string testStatusKey)
        {
            return base.GetStatus(caller, testStatusKey);
		}

		/// <summary>
		/// Sets the test status.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <param name="status">The status; if null, it is interpreted as Outcome.NotRun.</param>
		public override void SetStatus(object caller, string testStatusKey, Outcome status)
		{
			// The key is resolved here so the host sees the absolute key. base.SetStatus resolves
			// it again and forwards this resolved key, not the caller's key, to the parent.
			string actualKey = ResolveKey(caller, testStatusKey);
			// The host may replace the outcome before it is stored and announced.
			Outcome adjustedStatus = m_host != null ? m_host.OnTestOutcomeSet(caller, actualKey, status) : status;
			base.SetStatus(caller, actualKey, adjustedStatus);
		}
	}
}
