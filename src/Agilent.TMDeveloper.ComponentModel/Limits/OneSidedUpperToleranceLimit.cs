namespace Agilent.TMDeveloper.ComponentModel.Limits
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;

    /// <summary>
    /// The OneSidedUpperToleranceLimit class performs a one-sided judgment of the
    /// measurement result against an upper tolerance limit.
    /// </summary>
    [DesignerCategory("Code")]
	public class OneSidedUpperToleranceLimit : ConfiguredJudgmentLimit
	{
		#region construction

        /// <summary>
        /// This constructor is provided for completeness - the users does not
        /// need to call this constructor.
        /// </summary>
        public OneSidedUpperToleranceLimit()
        {
        }


        /// <summary>
        /// This constructor is provided for completeness - the users does not
        /// need to call this constructor.
        /// </summary>
        /// <param name="container"></param>
        public OneSidedUpperToleranceLimit(System.ComponentModel.IContainer container) : base(container)
        {
        }

		#endregion

		#region public properties

        /// <summary>
        /// Gets or sets a nullable double value for the judgment "UpperToleranceLimit"
        /// </summary>
        [Category("Judgment")]
		public double? UpperToleranceLimit 
		{ 
			get 
			{
				// The limit is kept in JudgmentData rather than a field, so the base judgment
				// reads the same value set here.
				return JudgmentData.UpperToleranceLimit;
			} 
			set
			{
				JudgmentData.UpperToleranceLimit = value;
			}
		}
        
        /// <summary>
        /// Gets or Sets a nullable double value for the judgment "AcceptanceLimitCoverageFactor"
        /// that defaults to 2 if not explicity set.
        /// </summary>
        [Category("Judgment"), Description("The multiplier applied to the standard uncertainty to determine the expanded uncertainty."), DefaultValue(2.0)]
        public double? AcceptanceLimitCoverageFactor 
		{ 
			get 
			{
				return JudgmentData.AcceptanceLimitCoverageFactor;
			} 
			set
			{
				JudgmentData.AcceptanceLimitCoverageFactor = value;
			}
		}


        /// <summary>
        /// Gets or Sets a nullable double value for the judgment "AcceptanceLimitLevelOfConfidence"
        /// that defaults to 95 if not explicity set.
        /// </summary>
        [Category("Judgment"), DefaultValue(95.0)]
        public double? AcceptanceLimitLevelOfConfidence 
		{ 
			get 
			{
				return JudgmentData.AcceptanceLimitLevelOfConfidence;
			} 
			set
			{
				JudgmentData.AcceptanceLimitLevelOfConfidence = value;
			}
		}


        /// <summary>
        /// Gets or Sets a nullable double value for the judgment "NinetyFivePercentCoverageFactor" 
        /// that defaults to 2 if not explicity set.
        /// </summary>
        [Category("Judgment"), Description("The multiplier applied to the standard uncertainty to determine the 95% expanded uncertainty."), DefaultValue(2.0)]
        public double? NinetyFivePercentCoverageFactor 
		{ 
			get 
			{
				return JudgmentData.NinetyFivePercentCoverageFactor;
			} 
			set 
			{
				JudgmentData.NinetyFivePercentCoverageFactor = value;
			}
		}


        /// <summary>
        /// Gets or sets a double value for the result of the current acquisition cycle.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Result 
		{ 
			get 
			{
				return JudgmentData.Result;
			} 
			set 
			{
				JudgmentData.Result = value;
			} 
		}


        /// <summary>
        /// Gets or sets a nullable double value as a one standard uncertainty associated with the measurement system.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double? StandardUncertainty 
		{ 
			get 
			{
				return JudgmentData.StandardUncertainty;
			}
			set
			{
				JudgmentData.StandardUncertainty = value;
			}		
		}


        /// <summary>
        /// Gets or sets a nullable double value representing the extent (in degrees of freedom) of the evidence
        /// provided by the uncertainty analysis.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double? DegreesOfFreedom 
		{ 
			get 
			{
				return JudgmentData.DegreesOfFreedom;
			}
			set
			{
				JudgmentData.DegreesOfFreedom = value;
			}		 	
		}


        /// <summary>
        /// Gets a nullable double value which has been calculated as the 95% expanded uncertainty.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double? NinetyFivePercentExpandedUncertainty
        {
            get
            {
                // The result is null unless both inputs are present; a partial product is never
                // returned.
                if(StandardUncertainty.HasValue && NinetyFivePercentCoverageFactor.HasValue)
                {
                    // For example, a standard uncertainty of 0.05 with a coverage factor of 2
                    // gives 0.1.
                    return StandardUncertainty.Value * NinetyFivePercentCoverageFactor.Value;
                }
                else
                {
                    return null;
                }
            }
        }


        #endregion

		#region protected methods

        /// <summary>
        /// Performs the pass or fail judgment.
        /// </summary>
        protected override void PerformJudgment()
        {
            // Only the upper side is judged; this class exposes no lower limit.
            PerformOneSidedUpperJudgmentAndSetOutcome();
        }

        /// <summary>
        /// Publishes the judgment data to the IResultsService.
        /// </summary>
        protected override void PublishData()
        {
            // The service is read once and reused for every value added below.
            IResultsService resultsService = ResultsService;
            resultsService.AddValue(this, "ReportingName", ReportingName);
            resultsService.AddValue(this, "UpperToleranceLimit", UpperToleranceLimit, Decorations.Units, Decorations.Format);
            resultsService.AddValue(this, "Result", Result, Decorations.Units, Decorations.Format);
            
            // A null factor or degrees-of-freedom value still yields an attribute, because
            // ToString on an empty Nullable does not throw.
            NameValuePairAttribute ninetyFiveCoverageFactor = new NameValuePairAttribute("NinetyFivePercentCoverageFactor", 
                NinetyFivePercentCoverageFactor.ToString());
            NameValuePairAttribute degreeFreedom = new NameValuePairAttribute("DegreesOfFreedom", DegreesOfFreedom.ToString());
            System.Attribute[] ninetyFiveCoverageAttributeArray = new System.Attribute[] {ninetyFiveCoverageFactor, degreeFreedom};

			// The expanded uncertainty is reported with the coverage factor and degrees of freedom
			// that produced it. It is added even when null.
			resultsService.AddValue(this, "NinetyFivePercentExpandedUncertainty", NinetyFivePercentExpandedUncertainty, ninetyFiveCoverageAttributeArray);

			// Each outcome gets its own Open, AddValue and Publish sequence under the "Judgment"
			// category. With no outcomes, only the summary values above are added and Publish is
			// not called here.
			foreach (OutcomeWithLimits outcome in Results)
			{
				resultsService.Open(this, outcome.Name, "Judgment", null);
				resultsService.AddValue(this, "JudgmentName", outcome.Name);
				resultsService.AddValue(this, "PrimaryOutcome", outcome.Outcome.PrimaryOutcome);
				resultsService.AddValue(this, "SecondaryOutcome", outcome.Outcome.SecondaryOutcome);
				// The acceptance limit and level of confidence are optional per outcome. Missing
				// ones are left out rather than written as null.
				if (outcome.UpperAcceptanceLimit != null)
				{
					resultsService.AddValue(this, "UpperAcceptanceLimit", outcome.UpperAcceptanceLimit.Value, Decorations.Units, Decorations.Format);
				}

				if (outcome.LevelOfConfidence != null)
				{
					resultsService.AddValue(this, "LevelOfConfidence", outcome.LevelOfConfidence.Value);
				}

				resultsService.Publish(this);
			}						
		}

		#endregion
	}
}
