namespace Agilent.TMDeveloper.ComponentModel.Limits
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;

    /// <summary>
    /// The OneSidedUpperLogToleranceLimit class performs a one-sided judgment of the
    /// linear measurement result against an upper tolerance limit given in logarithmic units.
    /// The limit is converted to linear units as directed by the ResultConversionMethod property.
    /// </summary>
	[DesignerCategory("Code")]
	public class OneSidedUpperLogToleranceLimit : ConfiguredJudgmentLimit
	{
		#region member variables

		/// <summary>
		/// This must stay equal to the DefaultValue(50.0) on ConversionImpedance, or the designer
		/// will treat the default as a changed value.
		/// </summary>
		private double m_conversionImpedance = 50;
		
		#endregion

		#region construction

		/// <summary>
        /// This constructor is provided for completeness - the users does not
        /// need to call this constructor.
        /// </summary>
        public OneSidedUpperLogToleranceLimit()
        {
        }


        /// <summary>
        /// This constructor is provided for completeness - the users does not
        /// need to call this constructor.
        /// </summary>
        /// <param name="container"></param>
        public OneSidedUpperLogToleranceLimit(System.ComponentModel.IContainer container) : base(container)
        {
        }

		#endregion

		#region public properties

        /// <summary>
        /// Gets or sets a ResultConversionMethod enumerated type value for the conversion method
        /// that should be perfomed prior to conducting the LogarithmicUpperLimit judgement.
        /// </summary>
        [Category("Judgment")]
        [DefaultValue(ResultConversionMethod.VoltsRatioToDb)]
		public ResultConversionMethod ResultConversionMethod 
		{ 
			// No initializer is present. DefaultValue only informs the designer and does not
			// assign the value.
			get;
			set;
		}


		/// <summary>
        /// Gets or sets a double value for the ConversionImpedance used when converting volts to dBm
		/// that defaults to 50 if not explicity set)
        /// </summary>
        [Category("Judgment")]
        [DefaultValue(50.0)]
        public double ConversionImpedance 
		{ 
			get 
			{
				return m_conversionImpedance; 
			} 
			set 
			{
				m_conversionImpedance = value;
			}
		}


        /// <summary>
        /// Gets or Sets a nullable double value for the judgment "LogarithmicUpperLimit".
        /// This value is defaultly set to null.
        /// </summary>
        [Category("Judgment")]
		public double? LogarithmicUpperLimit { get; set; }
        

        /// <summary>
        /// Gets or sets a nullable double value for the judgment "AcceptanceLimitCoverageFactor" that defaults to 2.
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
        /// Gets or sets a nullable double value for the judgment "AcceptanceLimitLevelOfConfidence" that defaults to 95.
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
        /// Gets or sets a nullable double value for the judgment "NinetyFivePercentCoverageFactor" that defaults to 2.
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
        /// Gets or sets a double value for the linear result of the current acquisition cycle.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double LinearResult 
		{ 
			get 
			{
				// LinearResult maps onto the shared Result, so the judgment compares in linear
				// units.
				return JudgmentData.Result;
			} 
			set 
			{
				JudgmentData.Result = value;
			} 
		}


        /// <summary>
        /// Gets or sets a nullable double value as a one standard linear uncertainty associated with the measurement system.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double? LinearStandardUncertainty 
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
        /// Gets a nullable double value which has been calculated as the 95% linear expanded uncertainty.
        /// (Read-only) This method calculates the expanded uncertainty. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double? NinetyFivePercentExpandedUncertainty
        {
            get
            {
                if (LinearStandardUncertainty.HasValue && NinetyFivePercentCoverageFactor.HasValue)
                {
                    // The result is in linear units. For example, 0.1 with a factor of 2 gives
                    // 0.2.
                    return LinearStandardUncertainty.Value * NinetyFivePercentCoverageFactor.Value;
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
        /// Performs the pass or fail judgment on the upper log tolerance limit test.
        /// </summary>
        protected override void PerformJudgment()
        {
            // LogarithmicUpperLimit is held locally, not in JudgmentData, so it is converted into
            // JudgmentData.UpperToleranceLimit on every judgment. A null limit stays null. A
            // method matching no case leaves the previously stored limit in place.
            switch (ResultConversionMethod)
            {
                case ResultConversionMethod.VoltsRatioToDb:
					// The watts case uses ConvertDbToLinearRatio unchanged as a power ratio, so
					// its square root gives the voltage ratio. For example, a power ratio of 100
					// becomes 10.
					JudgmentData.UpperToleranceLimit
						= (LogarithmicUpperLimit == null)? null:
							  (double?)(Math.Sqrt(TmMath.ConvertDbToLinearRatio(LogarithmicUpperLimit.Value)));
					break;

                case ResultConversionMethod.VoltsToDbm:
					// A volts limit depends on impedance, so changing ConversionImpedance changes
					// the limit the judgment uses.
					JudgmentData.UpperToleranceLimit
						= (LogarithmicUpperLimit == null)? null:
							(double?)(TmMath.ConvertDbmToVolts(LogarithmicUpperLimit.Value, ConversionImpedance));
					break;

                case ResultConversionMethod.WattsRatioToDb:
					JudgmentData.UpperToleranceLimit
						= (LogarithmicUpperLimit == null)? null:
							(double?)(TmMath.ConvertDbToLinearRatio(LogarithmicUpperLimit.Value));
					break;

                case ResultConversionMethod.WattsToDbm:
					JudgmentData.UpperToleranceLimit
						= (LogarithmicUpperLimit == null)? null:
							(double?)(TmMath.ConvertDbmToWatts(LogarithmicUpperLimit.Value));
                    break;
            }
           
            // This must run after the conversion, because the judgment reads
            // JudgmentData.UpperToleranceLimit.
            PerformOneSidedUpperJudgmentAndSetOutcome();
        }

        /// <summary>
        /// Publishes the judgment data to the Agilent.TMDeveloper.ComponentModel.IResultsService.
        /// </summary>
        protected override void PublishData()
        {
            IResultsService resultsService = ResultsService;
            resultsService.AddValue(this, "ReportingName", ReportingName);
            // The limit is published in the logarithmic form it was entered in, not as the
            // converted linear value.
            resultsService.AddValue(this, "UpperToleranceLimit", LogarithmicUpperLimit,
                Decorations.Units, Decorations.Format);

            // NaN is what gets published if the method matches no case below.
            double logarithmicResult = double.NaN;

            switch (ResultConversionMethod)
            {
                case ResultConversionMethod.VoltsToDbm:
                    logarithmicResult = TmMath.ConvertVoltsToDbm(LinearResult, ConversionImpedance);
                    break;

                case ResultConversionMethod.WattsToDbm:
                    logarithmicResult = TmMath.ConvertWattsToDbm(LinearResult);
                    break;

                case ResultConversionMethod.VoltsRatioToDb:
                    logarithmicResult = TmMath.ConvertVoltsRatioToDb(LinearResult);
                    break;

                case ResultConversionMethod.WattsRatioToDb:
                    logarithmicResult = TmMath.ConvertWattsRatioToDb(LinearResult);
                    break;
            }
            resultsService.AddValue(this, "Result", logarithmicResult, Decorations.Units, Decorations.Format);

            // This stays null when there is no linear expanded uncertainty, and is published as
            // null.
            double? logarithmicExpandedUncertainty = null;
            if (NinetyFivePercentExpandedUncertainty.HasValue)
            {
                // This is the relative uncertainty, for example 0.2 / 4 = 0.05. A zero
                // LinearResult gives an infinite or NaN ratio rather than an exception.
                double dU_dx = NinetyFivePercentExpandedUncertainty.Value / LinearResult;

                double plusOne;
                double minusOne;

                // Unlike the other switches, default falls back to the volts-ratio conversion.
                // That guarantees plusOne and minusOne are assigned before they are compared
                // below.
                switch (ResultConversionMethod)
                {
                    case ResultConversionMethod.VoltsToDbm:
                        TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(dU_dx, out plusOne, out minusOne);
                        break;

                    case ResultConversionMethod.WattsToDbm:
                        TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(dU_dx, out plusOne, out minusOne);
                        break;

                    case ResultConversionMethod.VoltsRatioToDb:
                    default:
                        TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(dU_dx, out plusOne, out minusOne);
                        break;

                    case ResultConversionMethod.WattsRatioToDb:
                        TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(dU_dx, out plusOne, out minusOne);
                        break;
                }

                // The relative uncertainty gives two separate logarithmic offsets, and only the
                // larger magnitude is published. For example, +0.40 and -0.45 publish 0.45.
                if (Math.Abs(plusOne) > Math.Abs(minusOne))
                {
                    logarithmicExpandedUncertainty = Math.Abs(plusOne);
                }
                else
                {
                    logarithmicExpandedUncertainty = Math.Abs(minusOne);
                }    
            }

            NameValuePairAttribute coverageFactor = new NameValuePairAttribute("NinetyFivePercentCoverageFactor", 
                NinetyFivePercentCoverageFactor.ToString());
            NameValuePairAttribute degreeFreedom = new NameValuePairAttribute("DegreesOfFreedom", DegreesOfFreedom.ToString());

            System.Attribute[] uncertaintyAttributeArray = new System.Attribute[] { coverageFactor, degreeFreedom };
            resultsService.AddValue(this, "NinetyFivePercentExpandedUncertainty", logarithmicExpandedUncertainty, uncertaintyAttributeArray);

            foreach (OutcomeWithLimits outcome in Results)
            {
                resultsService.Open(this, outcome.Name, "Judgment", null);
                resultsService.AddValue(this, "JudgmentName", outcome.Name);
                resultsService.AddValue(this, "PrimaryOutcome", outcome.Outcome.PrimaryOutcome);
                resultsService.AddValue(this, "SecondaryOutcome", outcome.Outcome.SecondaryOutcome);

                // The outcome's acceptance limit is linear, so it is converted back to report it
                // in the same logarithmic units as the limit and the result.
                if (outcome.UpperAcceptanceLimit != null)
                {
                    // NaN is published if the method matches no case.
                    double value = double.NaN;

                    switch (ResultConversionMethod)
                    {
                        case ResultConversionMethod.VoltsToDbm:
                            value = TmMath.ConvertVoltsToDbm(outcome.UpperAcceptanceLimit.Value, ConversionImpedance);
                            break;

                        case ResultConversionMethod.WattsToDbm:
                            value = TmMath.ConvertWattsToDbm(outcome.UpperAcceptanceLimit.Value);
                            break;

                        case ResultConversionMethod.VoltsRatioToDb:
                            value = TmMath.ConvertVoltsRatioToDb(outcome.UpperAcceptanceLimit.Value);
                            break;

                        case ResultConversionMethod.WattsRatioToDb:
                            value = TmMath.ConvertWattsRatioToDb(outcome.UpperAcceptanceLimit.Value);
                            break;
                    }
                    resultsService.AddValue(this, "UpperAcceptanceLimit", value,
                        Decorations.Units, Decorations.Format);
                }

                if (outcome.LevelOfConfidence != null)
                {
                    resultsService.AddValue(this, "LevelOfConfidence", outcome.LevelOfConfidence.Value);
                }

                // Publish is called once per outcome, after that outcome's values have been added.
                resultsService.Publish(this);
            }						
        }

		#endregion
	}
}
