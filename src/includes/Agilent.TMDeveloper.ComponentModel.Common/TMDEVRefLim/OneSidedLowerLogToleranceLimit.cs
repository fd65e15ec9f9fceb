using System;
using System.ComponentModel;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// The component that develops a pass/fail decision.  This component is similar to the
    /// <seealso cref="OneSidedLowerToleranceLimit"/> class, but the measurement is logarithmic.  
    /// This component includes conversion methods that allow the user to enter the tolerance and/or
    /// acceptance limits in standard logarithmic terms.
    /// </summary>
    [DesignerCategory("Code")]
    public class OneSidedLowerLogToleranceLimit : ConfiguredJudgmentLimit
    {
        /// <summary>
        /// Used only by the VoltsToDbm conversions, in both directions.
        /// </summary>
        private double m_conversionImpedance = 50.0; // 50 ohms

        #region Construction

        /// <summary>
        /// Constructor for the <see cref="OneSidedLowerLogToleranceLimit"/> component.
        /// </summary>
        public OneSidedLowerLogToleranceLimit()
        {
        }

        /// <summary>
        /// Constructor for the <see cref="OneSidedLowerLogToleranceLimit"/> component.
        /// </summary>
        public OneSidedLowerLogToleranceLimit(IContainer container)
            : base(container)
        {
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The type of conversion to perform on the result before establishing the decision.
        /// </summary>
        [Category("Judgment")]
        [DefaultValue(ResultConversionMethod.None)]
        public ResultConversionMethod ResultConversionMethod { get; set; }

        /// <summary>
        /// The impedance used to perform the conversion from dBm to linear.
        /// </summary>
        [DefaultValue(50.0)]
        [Category("Judgment")]
        public double ConversionImpedance
        {
            get { return m_conversionImpedance; }
            set { m_conversionImpedance = value; }
        }

        /// <summary>
        /// The logarithmic tolerance limit.
        /// </summary>
        [Category("Judgment")]
        public double? LogarithmicLowerLimit { get; set; }

        /// <summary>
        /// The multiplier applied to the standard uncertainty to determine the expanded uncertainty.
        /// </summary>
        [Category("Judgment")]
        [Description("The multiplier applied to the standard uncertainty to determine the expanded uncertainty.")]
        [DefaultValue(2.0)]
        public double? AcceptanceLimitCoverageFactor
        {
            get { return JudgmentData.AcceptanceLimitCoverageFactor; }
            set { JudgmentData.AcceptanceLimitCoverageFactor = value; }
        }

        /// <summary>
        /// The percent confidence with which the component specification applies.
        /// </summary>
        [DefaultValue(95.0)]
        [Category("Judgment")]
        public double? AcceptanceLimitLevelOfConfidence
        {
            get { return JudgmentData.AcceptanceLimitLevelOfConfidence; }
            set { JudgmentData.AcceptanceLimitLevelOfConfidence = value; }
        }

        /// <summary>
        /// The multiplier applied to the standard uncertainty to determine the 95% expanded uncertainty.
        /// </summary>
        [Category("Judgment")]
        [DefaultValue(2.0)]
        [Description("The multiplier applied to the standard uncertainty to determine the 95% expanded uncertainty.")]
        public double? NinetyFivePercentCoverageFactor
        {
            get { return JudgmentData.NinetyFivePercentCoverageFactor; }
            set { JudgmentData.NinetyFivePercentCoverageFactor = value; }
        }

        /// <summary>
        /// The linear measured value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public double LinearResult
        {
            get { return JudgmentData.Result; }
            set { JudgmentData.Result = value; }
        }

        /// <summary>
        /// The linear standard uncertainty value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public double? LinearStandardUncertainty
        {
            get { return JudgmentData.StandardUncertainty; }
            set { JudgmentData.StandardUncertainty = value; }
        }

        /// <summary>
        /// The optional degrees of freedom value of the measured value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double? DegreesOfFreedom
        {
            get { return JudgmentData.DegreesOfFreedom; }
            set { JudgmentData.DegreesOfFreedom = value; }
        }

        /// <summary>
        /// Gets the 95% expanded uncertainty.  The full expanded uncertainty is input as the standard
        /// uncertainty, the coverage factor is determined by the corresponding degrees of freedom value,
        /// and the resulting expanded uncertainty value is multiplied by the actual coverage factor to
        /// report the 95% uncertainty.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public double? NinetyFivePercentExpandedUncertainty
        {
            get
            {
                if (LinearStandardUncertainty != null && NinetyFivePercentCoverageFactor != null)
                {
                    return LinearStandardUncertainty.Value*NinetyFivePercentCoverageFactor.Value;
                }
                return null;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Performs the design judgment.
        /// </summary>
        protected override void PerformJudgment()
        {
            // Converts the logarithmic limit into the linear domain of LinearResult before
            // judging; a null limit stays null. A method with no case here leaves
            // LowerToleranceLimit as set by the previous run.
            switch (ResultConversionMethod)
            {
                case ResultConversionMethod.VoltsRatioToDb:
                    // The volts ratio takes the square root of the ratio that WattsRatioToDb uses
                    // directly.
                    JudgmentData.LowerToleranceLimit = (LogarithmicLowerLimit == null) ? null : (double?)Math.Sqrt(TmMath.ConvertDbToLinearRatio(LogarithmicLowerLimit.Value));
                    break;

                case ResultConversionMethod.VoltsToDbm:
                    JudgmentData.LowerToleranceLimit = (LogarithmicLowerLimit == null) ? null : (double?)TmMath.ConvertDbmToVolts(LogarithmicLowerLimit.Value, ConversionImpedance);
                    break;

                case ResultConversionMethod.WattsRatioToDb:
                    JudgmentData.LowerToleranceLimit = (LogarithmicLowerLimit == null) ? null : (double?)TmMath.ConvertDbToLinearRatio(LogarithmicLowerLimit.Value);
                    break;

                case ResultConversionMethod.WattsToDbm:
                    JudgmentData.LowerToleranceLimit = (LogarithmicLowerLimit == null) ? null : (double?)TmMath.ConvertDbmToWatts(LogarithmicLowerLimit.Value);
                    break;

                case ResultConversionMethod.None:
                    JudgmentData.LowerToleranceLimit = LogarithmicLowerLimit;
                    break;
            }

            // Must follow the conversion above, because the judgment reads LowerToleranceLimit
            // from JudgmentData.
            PerformOneSidedLowerJudgmentAndSetOutcome();
        }

        /// <summary>
        /// Publishes all of the data associated with this component.
        /// </summary>
        protected override void PublishData()
        {
            IResultsService resultsService = ResultsService;
            resultsService.AddValue(this, "ReportingName", ReportingName);
            // The tolerance limit is published as entered, in logarithmic units, not as the
            // converted linear value.
            resultsService.AddValue(this, "LowerToleranceLimit", LogarithmicLowerLimit, Decorations.Units, Decorations.Format);

            // With None the result is published in linear units unchanged.
            double logResult = LinearResult;
            switch (ResultConversionMethod)
            {
                case ResultConversionMethod.VoltsToDbm:
                    logResult = TmMath.ConvertVoltsToDbm(LinearResult, ConversionImpedance);
                    break;
                case ResultConversionMethod.WattsToDbm:
                    logResult = TmMath.ConvertWattsToDbm(LinearResult);
                    break;
                case ResultConversionMethod.VoltsRatioToDb:
                    logResult = TmMath.ConvertVoltsRatioToDb(LinearResult);
                    break;
                case ResultConversionMethod.WattsRatioToDb:
                    logResult = TmMath.ConvertWattsRatioToDb(LinearResult);
                    break;              
            }
            resultsService.AddValue(this, "Result", logResult, Decorations.Units, Decorations.Format);

            double? logErrorBand = null;
            if (NinetyFivePercentExpandedUncertainty != null)
            {
                // Relative uncertainty: u 0.05, k 2 and LinearResult 1.0 give 0.1. A LinearResult
                // of zero gives an infinite or NaN ratio.
                double linearErrorBandRatio = NinetyFivePercentExpandedUncertainty.Value/LinearResult;
                double linearDbErrorBandPos;
                double linearDbErrorBandNeg;

                switch (ResultConversionMethod)
                {
                    case ResultConversionMethod.WattsToDbm:
                    case ResultConversionMethod.WattsRatioToDb:
                        // Both watts methods use the power conversion; None and the volts methods
                        // fall through to the voltage conversion.
                        TmMath.ConvertWattsUncertaintyRatioToDbUncertainties(linearErrorBandRatio, out linearDbErrorBandPos, out linearDbErrorBandNeg);
                        break;
                    default:
                        TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties(linearErrorBandRatio, out linearDbErrorBandPos, out linearDbErrorBandNeg);
                        break;
                }

                // The positive and negative dB bounds differ in size, so the larger magnitude is
                // published as a single band.
                if (Math.Abs(linearDbErrorBandPos) > Math.Abs(linearDbErrorBandNeg))
                {
                    logErrorBand = Math.Abs(linearDbErrorBandPos); // Take whichever has the larger magnitude
                }
                else
                {
                    logErrorBand = Math.Abs(linearDbErrorBandNeg);
                }

            }

            // ToString on a Nullable without a value does not throw, so these attributes are added
            // even when unset.
            NameValuePairAttribute nvpCoverageFactor = new NameValuePairAttribute("NinetyFivePercentCoverageFactor", NinetyFivePercentCoverageFactor.ToString());
            NameValuePairAttribute nvpDegreesOfFreedom = new NameValuePairAttribute("DegreesOfFreedom", DegreesOfFreedom.ToString());
            // logErrorBand is null when the uncertainty or the coverage factor is missing.
            resultsService.AddValue(this, "NinetyFivePercentExpandedUncertainty", logErrorBand, new Attribute[]{nvpCoverageFactor, nvpDegreesOfFreedom});

            // Each judgment is published as its own child "Judgment" result; error entries open it
            // with an empty name.
            foreach (OutcomeWithLimits outcome in Results)
            {
                resultsService.Open(this, outcome.Name, "Judgment");
                resultsService.AddValue(this, "JudgmentName", outcome.Name);
                resultsService.AddValue(this, "PrimaryOutcome", outcome.Outcome.PrimaryOutcome);
                resultsService.AddValue(this, "SecondaryOutcome", outcome.Outcome.SecondaryOutcome);

                // Converted back to logarithmic units with the same method as the result.
                // UpperAcceptanceLimit is never read because it is always null for this component.
                if(outcome.LowerAcceptanceLimit != null)
                {                    
                    double value = (double)outcome.LowerAcceptanceLimit;
                    switch (ResultConversionMethod)
                    {
                        case ResultConversionMethod.VoltsToDbm:
                            value = TmMath.ConvertVoltsToDbm((double)outcome.LowerAcceptanceLimit, ConversionImpedance);
                            break;
                        case ResultConversionMethod.WattsToDbm:
                            value = TmMath.ConvertWattsToDbm((double)outcome.LowerAcceptanceLimit);
                            break;
                        case ResultConversionMethod.VoltsRatioToDb:
                            value = TmMath.ConvertVoltsRatioToDb((double)outcome.LowerAcceptanceLimit);
                            break;
                        case ResultConversionMethod.WattsRatioToDb:
                            value = TmMath.ConvertWattsRatioToDb((double)outcome.LowerAcceptanceLimit);
                            break;
                    }
                    resultsService.AddValue(this, "LowerAcceptanceLimit", value, Decorations.Units, Decorations.Format);
                }

                if (outcome.LevelOfConfidence != null)
                {
                    resultsService.AddValue(this, "LevelOfConfidence", outcome.LevelOfConfidence.Value);
                }

                // Closes the Open above, before the next judgment is opened.
                resultsService.Publish(this);
            }
        }

        #endregion
    }
}
