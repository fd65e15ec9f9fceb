/*
 * Abstract base for limit components that judge a measured result against limits and publish the
 * outcome. Check sets the component to Running, clears the per-run publishing list and runs the
 * subclass's PerformJudgment. If AddToResults is set, it then publishes. A subclass fills the
 * shared JudgmentData and calls one of the three Perform…JudgmentAndSetOutcome helpers. Each
 * helper runs every judgment gathered in UserAssemble, records an OutcomeWithLimits for it and
 * merges the per-judgment outcomes into Outcome. Publish opens a "Limit" result, lets the subclass
 * add values through PublishData, then publishes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
	/// <summary>
	/// The base class for limit components that include judgment logic.
	/// </summary>
	[TmComponentCategory("Limit")]
    [DesignerCategory("Code")]
	public abstract class ConfiguredJudgmentLimit : TmComponent
	{
		/// <summary>
		/// Single input record shared by every judgment; subclasses write measured values and
		/// limits into it through the JudgmentData property before calling a judgment helper.
		/// </summary>
		private readonly JudgmentData m_judgmentData = new JudgmentData();
		/// <summary>
		/// One entry per judgment per Check; the helpers only append, so Check clears it first to
		/// stop entries from earlier runs being published again.
		/// </summary>
		private readonly List<OutcomeWithLimits> m_publishingData = new List<OutcomeWithLimits>();
		private bool m_addToResults;
		private Decorations m_decorations;
		private Outcome m_outcome;
		private IResultsService m_resultsService;

		/// <summary>
		/// Filled in UserAssemble; if it stays empty, the helpers build Outcome from an empty
		/// dictionary.
		/// </summary>
		private List<Judgment> m_judgments = new List<Judgment>();

		/// <summary>
		/// Constructor for the <see cref="ConfiguredJudgmentLimit"/> component.
		/// </summary>
		protected ConfiguredJudgmentLimit()
		{
			Initialize();
		}

		/// <summary>
		/// Constructor for the <see cref="ConfiguredJudgmentLimit"/> component.
		/// </summary>
		protected ConfiguredJudgmentLimit(IContainer container)
			: base(container)
		{
			Initialize();
		}

		/// <summary>
		/// Shared setup for both constructors: the outcome reads NotRun until a Check runs, results
		/// are published by default, and a relative locator is anchored under
		/// LocatorManipulator.LocatorRoot.
		/// </summary>
		private void Initialize()
		{
			m_outcome = new Outcome(PrimaryOutcome.NotRun);
			m_addToResults = true;
			m_decorations = new Decorations();

			if (LocatorManipulator.IsRelativeLocator(Locator))
			{
				Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, Locator);
			}
		}

		/// <summary>
		/// Performs the judgment.
		/// </summary>
		protected abstract void PerformJudgment();

		/// <summary>
		/// Publishes all of the data associated with this component.
		/// </summary>
		protected abstract void PublishData();

		/// <summary>
		/// Gets the component outcome.
		/// </summary>
		/// <value>The component outcome.</value>
		[Browsable(false)]
		public Outcome Outcome
		{
			get { return m_outcome; }
		}

        #region AddToResults

        /// <summary>
        /// Determines whether or not the user wants results for this <see cref="TmComponent"/> added to
        /// the test program run results.
        /// </summary>
        [Description("A value ")]
		[DefaultValue(true)]
		[RuntimeBrowsable(false)]
		public bool AddToResults
		{
			get { return m_addToResults; }
			set { m_addToResults = value; }
		}

		#endregion

        #region Decorations

        /// <summary>
        /// Holds the decoration attributes for the component.
        /// </summary>
        /// <value>The decorations.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(Decorations), "")]
		[Description("A container holding decoration attributes for a Result.")]
		public Decorations Decorations
		{
			get { return m_decorations; }
			set { m_decorations = value; }
		}

		#endregion

        #region Check/Publish

        /// <summary>
        /// Updates the component.
        /// </summary>
        public virtual void Check()
		{
			// Any exception from judging or publishing goes to HandleException; it is rethrown
			// only when that returns true, otherwise Check returns normally.
			try
			{
				TransitionTo(TmComponentState.Running);
				// Cleared before PerformJudgment because the judgment helpers add to this list
				// rather than replace it.
				m_publishingData.Clear();

				PerformJudgment();

				// With AddToResults false the judgment still runs and Outcome is still set; only
				// publishing is skipped.
				if (AddToResults)
				{
					Publish();
				}
			}
			catch (Exception ex)
			{
				bool rethrow = HandleException(ex);

				if (rethrow)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Performs the judgment and sets the <see cref="Outcome"/> property..
		/// </summary>
		protected void PerformTwoSidedJudgmentAndSetOutcome()
		{
			// Computed once, before the loop, so every judgment sees the same indeterminate
			// status; null when either tolerance side lacks usable uncertainty data.
			bool? indeterminateResult = IsIndeterminateUpperOrLower();
			Dictionary<string, Outcome> outcomes = new Dictionary<string, Outcome>();

			foreach (Judgment judgment in m_judgments)
			{
				try
				{
                    // A JudgmentArgumentException marks only this judgment as Error and the loop
                    // goes on; any other exception leaves the method and reaches Check's handler.
                    JudgmentResult judgmentResult = judgment.PerformTwoSidedJudgment(m_judgmentData);
                    Outcome outcome = GenerateOutcome(judgmentResult, judgment.ReportsIndeterminate, indeterminateResult);

                    m_publishingData.Add(new OutcomeWithLimits(judgment.JudgmentName, outcome, 
                        judgmentResult.UpperAcceptanceLimit, judgmentResult.LowerAcceptanceLimit, judgmentResult.LevelOfConfidence));
                    // Keyed by JudgmentName, so two judgments with the same name make
                    // Dictionary.Add throw an ArgumentException, which this catch does not handle.
                    outcomes.Add(judgment.JudgmentName, outcome);
				}
				catch (JudgmentArgumentException ex)
				{
					Outcome outcome = new Outcome(PrimaryOutcome.Error);
					// The error entry carries an empty Name and no limits, while the outcome
					// dictionary still uses the judgment's own name.
					m_publishingData.Add(new OutcomeWithLimits(String.Empty, outcome, null, null, null));
					outcomes.Add(judgment.JudgmentName, outcome);

					if (TmTraceSwitch.DataSwitch.TraceWarning)
					{
						Trace.Write(
							new TmTraceEntry(
							this,
							TmTraceSwitch.DataSwitch,
							TmTraceLevel.Warning,
							ex.Message));
					}
				}
			}

			// Replaces the previous outcome with the merged result of all judgments from this run.
			m_outcome = new Outcome(outcomes);
		}

        /// <summary>
        /// Performs a one-sided upper judgment and sets the <see cref="Outcome" /> property.
        /// </summary>
        protected void PerformOneSidedUpperJudgmentAndSetOutcome()
        {
            // Only the upper tolerance side is tested, so a missing lower limit does not suppress
            // the indeterminate flag here.
            bool? indeterminateResult = IsIndeterminateUpper();
            Dictionary<string, Outcome> outcomes = new Dictionary<string, Outcome>();

            foreach (Judgment judgment in m_judgments)
            {
                try
                {
                    JudgmentResult judgmentResult = judgment.PerformOneSidedUpperJudgment(m_judgmentData);
                    Outcome outcome = GenerateOutcome(judgmentResult, judgment.ReportsIndeterminate, indeterminateResult);

                    // The lower limit is recorded as null because a one-sided upper judgment
                    // produces no lower acceptance limit.
                    m_publishingData.Add(new OutcomeWithLimits(judgment.JudgmentName, outcome, 
                        judgmentResult.UpperAcceptanceLimit, null, judgmentResult.LevelOfConfidence));
                    outcomes.Add(judgment.JudgmentName, outcome);
                }
                catch (JudgmentArgumentException ex)
                {
                    Outcome outcome = new Outcome(PrimaryOutcome.Error);
                    m_publishingData.Add(new OutcomeWithLimits(String.Empty, outcome, null, null, null));
                    outcomes.Add(judgment.JudgmentName, outcome);

                    if (TmTraceSwitch.DataSwitch.TraceWarning)
                    {
                        Trace.Write(
                            new TmTraceEntry(
                                this,
                                TmTraceSwitch.DataSwitch,
                                TmTraceLevel.Warning,
                                ex.Message));
                    }
                }
            }

            m_outcome = new Outcome(outcomes);
		}

        /// <summary>
        /// Performs a one-sided lower judgment and sets the <see cref="Outcome" /> property.
        /// </summary>
        protected void PerformOneSidedLowerJudgmentAndSetOutcome()
        {
            // Mirror of the upper case: only the lower tolerance limit decides whether the result
            // is indeterminate.
            bool? indeterminateResult = IsIndeterminateLower();
            Dictionary<string, Outcome> outcomes = new Dictionary<string, Outcome>();

            foreach (Judgment judgment in m_judgments)
            {
                try
                {
                    JudgmentResult judgmentResult = judgment.PerformOneSidedLowerJudgment(m_judgmentData);
                    Outcome outcome = GenerateOutcome(judgmentResult, judgment.ReportsIndeterminate, indeterminateResult);

                    // The upper limit is stored as null, so PublishData in a lower-limit subclass
                    // only finds LowerAcceptanceLimit set.
                    m_publishingData.Add(new OutcomeWithLimits(judgment.JudgmentName, outcome, 
                        null, judgmentResult.LowerAcceptanceLimit, judgmentResult.LevelOfConfidence));
                    outcomes.Add(judgment.JudgmentName, outcome);
                }
                catch (JudgmentArgumentException ex)
                {
                    Outcome outcome = new Outcome(PrimaryOutcome.Error);
                    m_publishingData.Add(new OutcomeWithLimits(String.Empty, outcome, null, null, null));
                    outcomes.Add(judgment.JudgmentName, outcome);

                    if (TmTraceSwitch.DataSwitch.TraceWarning)
                    {
                        Trace.Write(
                            new TmTraceEntry(
                                this,
                                TmTraceSwitch.DataSwitch,
                                TmTraceLevel.Warning,
                                ex.Message));
                    }
                }
            }

            m_outcome = new Outcome(outcomes);
        }

        /// <summary>
        /// Gets a reference to the judgment data.
        /// </summary>
	    protected JudgmentData JudgmentData
        {
            // The backing field is readonly, so subclasses change its contents rather than replace
            // the object.
            get { return m_judgmentData; }
        }

        /// <summary>
        /// Gets a reference to the list of outcomes.
        /// </summary>
		protected List<OutcomeWithLimits> Results
        {
            // Read by PublishData implementations, which write one "Judgment" result per entry.
            get { return m_publishingData; }
        }
		
        /// <summary>
        /// Gets a reference to the results service.
        /// </summary>
		/// <value>The results service.</value>
        protected IResultsService ResultsService
		{
			get
			{
				// Resolved on first use and cached; if GetService returns null, the field stays
				// null and the lookup is repeated on the next access.
				if (m_resultsService == null)
				{
					m_resultsService = (IResultsService)GetService(typeof(IResultsService));
				}

				return m_resultsService;
			}
		}
		
        /// <summary>
        /// Publishes the results.
        /// </summary>
		protected virtual void Publish()
		{
			try
			{
				// The result is opened before PublishData so that the subclass's AddValue calls go
				// into this "Limit" result, named by the final value of Locator.
				ResultsService.Open(this, LocatorManipulator.GetFinalValue(Locator), "Limit", Decorations.AllDecorations);

				PublishData();

				ResultsService.Publish(this);
			}
			catch (Exception ex)
			{
				// When Publish runs inside Check, a rethrown exception reaches Check's catch,
				// where HandleException is called for it again.
				bool rethrow = HandleException(ex);

				if (rethrow)
				{
					throw;
				}
			}
		}

		#endregion

        #region TmComponent Overrides

        /// <summary>
        /// Associates the judgments to this component.
        /// </summary>
		protected override void UserAssemble()
		{
			base.UserAssemble();

			// Each call appends to m_judgments without clearing it.
			IJudgmentService judgmentService = (IJudgmentService) GetService(typeof(IJudgmentService));
			if (judgmentService == null)
			{
				// With no judgment service available, a single ZeroGuardbandJudgment using overall
				// compliance is the only judgment.
				m_judgments.Add(new ZeroGuardbandJudgment(StandardsCompliance.OverallCompliance));
			}
			else
			{
				m_judgments.AddRange(judgmentService.GetJudgmentComponents(this));
			}
		}

		#endregion

        #region Guardbanding Methods

        /// <summary>
        /// Returns true when the upper tolerance limit lies strictly inside Result ± coverage
        /// factor × standard uncertainty, and null when any of those three inputs is missing or
        /// NaN.
        /// </summary>
        private bool? IsIndeterminateUpper()
        {
            if (m_judgmentData.NinetyFivePercentCoverageFactor == null || m_judgmentData.StandardUncertainty == null)
            {
                return null;
            }

            if (m_judgmentData.UpperToleranceLimit == null || double.IsNaN(m_judgmentData.UpperToleranceLimit.Value) ||
                m_judgmentData.NinetyFivePercentCoverageFactor == null || double.IsNaN(m_judgmentData.NinetyFivePercentCoverageFactor.Value) ||
                m_judgmentData.StandardUncertainty == null || double.IsNaN(m_judgmentData.StandardUncertainty.Value))
            {
                return null;
            }

            // Example: Result 10, factor 2, uncertainty 0.5 gives totalError 1 and a band from 9
            // to 11; an upper limit of 10.5 is indeterminate, while 11 is not because the
            // comparisons are strict.
            double totalError = m_judgmentData.NinetyFivePercentCoverageFactor.Value * m_judgmentData.StandardUncertainty.Value;
            double posError = m_judgmentData.Result + totalError;
            double negError = m_judgmentData.Result - totalError;

            // The limit is known to be non-null here, so the lifted double? comparisons give true
            // or false, never null.
            return m_judgmentData.UpperToleranceLimit < posError && m_judgmentData.UpperToleranceLimit > negError;
        }

        /// <summary>
        /// Same band test as IsIndeterminateUpper, applied to the lower tolerance limit.
        /// </summary>
        private bool? IsIndeterminateLower()
        {
            if (m_judgmentData.NinetyFivePercentCoverageFactor == null || m_judgmentData.StandardUncertainty == null)
            {
                return null;
            }

            if (m_judgmentData.LowerToleranceLimit == null || double.IsNaN(m_judgmentData.LowerToleranceLimit.Value) ||
                m_judgmentData.NinetyFivePercentCoverageFactor == null || double.IsNaN(m_judgmentData.NinetyFivePercentCoverageFactor.Value) ||
                m_judgmentData.StandardUncertainty == null || double.IsNaN(m_judgmentData.StandardUncertainty.Value))
            {
                return null;
            }

            // Example: Result 5, factor 2, uncertainty 0.25 gives a band from 4.5 to 5.5; a lower
            // limit of 4.8 is indeterminate, 4.5 is not.
            double totalError = m_judgmentData.NinetyFivePercentCoverageFactor.Value * m_judgmentData.StandardUncertainty.Value;
            double posError = m_judgmentData.Result + totalError;
            double negError = m_judgmentData.Result - totalError;

            return m_judgmentData.LowerToleranceLimit < posError && m_judgmentData.LowerToleranceLimit > negError;
        }

        /// <summary>
        /// Returns null if either side cannot be evaluated, so a two-sided check with only one
        /// tolerance limit set yields no indeterminate status at all.
        /// </summary>
        private bool? IsIndeterminateUpperOrLower()
        {
            bool? isIndeterminateUpper = IsIndeterminateUpper();
            if (isIndeterminateUpper == null)
            {
                return null;
            }

            bool? isIndeterminateLower = IsIndeterminateLower();
            if (isIndeterminateLower == null)
            {
                return null;
            }

            // True if either tolerance limit falls inside the uncertainty band.
            return isIndeterminateUpper.Value || isIndeterminateLower.Value;
        }

        /// <summary>
        /// Primary outcome is Pass or Fail from Accepted; the secondary "Indeterminate" is added
        /// only when the judgment reports indeterminate and the status is known to be true.
        /// </summary>
        private Outcome GenerateOutcome(JudgmentResult judgmentResult, bool reportsIndeterminate, bool? isIndeterminate)
        {
            PrimaryOutcome acceptedOrRejected = judgmentResult.Accepted
                ? PrimaryOutcome.Pass
                : PrimaryOutcome.Fail;

            if (reportsIndeterminate)
            {
                // An unknown status is traced as a warning, and the plain Pass/Fail outcome is
                // returned.
                if (!isIndeterminate.HasValue)
                {
                    if (TmTraceSwitch.DataSwitch.TraceWarning)
                    {
                        Trace.Write(
                            new TmTraceEntry(
                            this,
                            TmTraceSwitch.DataSwitch,
                            TmTraceLevel.Warning,
                            String.Format("Unable to determine Indeterminate status."),
                            typeof(TwoSidedToleranceLimit).Name));
                    }
                }
                else if (isIndeterminate.Value)
                {
                    return new Outcome(acceptedOrRejected, "Indeterminate");
                }
            }

            return new Outcome(acceptedOrRejected);
        }

        #endregion

        #region OutcomeWithLimits Class

        /// <summary>
        /// Holds an outcome decision.
        /// </summary>
        protected class OutcomeWithLimits
        {
            /// <summary>
            /// Per-judgment snapshot for publishing; null limits mean that side does not apply
            /// (one-sided judgments) or the judgment failed with an error.
            /// </summary>
            private double? m_levelOfConfidence;
            private double? m_lowerAcceptanceLimit;
            private string m_name;
            private Outcome m_outcome;
            private double? m_upperAcceptanceLimit;

            /// <summary>
            /// Hidden so that instances can only be built with all five values.
            /// </summary>
            private OutcomeWithLimits()
            {
            }

            /// <summary>
            /// Constructs the <see cref="OutcomeWithLimits"/> class.
            /// </summary>
            /// <param name="name">The name.</param>
            /// <param name="outcome">The outcome.</param>
            /// <param name="upperAcceptanceLimit">The upper acceptance limit.</param>
            /// <param name="lowerAcceptanceLimit">The lower acceptance limit.</param>
            /// <param name="levelOfConfidence">The level of confidence.</param>
			public OutcomeWithLimits(string name, Outcome outcome, double? upperAcceptanceLimit, double? lowerAcceptanceLimit, double? levelOfConfidence)
            {
                m_name = name;
                m_outcome = outcome;
                m_upperAcceptanceLimit = upperAcceptanceLimit;
                m_lowerAcceptanceLimit = lowerAcceptanceLimit;
                m_levelOfConfidence = levelOfConfidence;
            }

            /// <summary>
            /// Gets the name.
            /// </summary>
            public string Name
            {
                get { return m_name; }
            }

			/// <summary>
			/// Gets the outcome.
			/// </summary>
			public Outcome Outcome
            {
                get { return m_outcome; }
            }

			/// <summary>
			/// Gets the upper acceptance limit.
			/// </summary>
            public double? UpperAcceptanceLimit
            {
                get { return m_upperAcceptanceLimit; }
            }

			/// <summary>
			/// Gets the lower acceptance limit.
			/// </summary>
			public double? LowerAcceptanceLimit
            {
                get { return m_lowerAcceptanceLimit; }
            }

			/// <summary>
			/// Gets the level of confidence.
			/// </summary>
			public double? LevelOfConfidence
            {
                get { return m_levelOfConfidence; }
            }
        }
        #endregion
    }
}
