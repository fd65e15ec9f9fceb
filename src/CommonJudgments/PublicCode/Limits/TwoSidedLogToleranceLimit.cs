using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    // --------------------------------------------------------------------------
    //  TwoSidedLogToleranceLimit
    // --------------------------------------------------------------------------
    /// <summary>
    /// A two sided limit implemented in log scale appropriate for non-linear units.
    /// </summary>
	[DesignerCategory( "Code" )]
    public class TwoSidedLogToleranceLimit : ConfiguredJudgmentLimit
    {
        #region Fields, constructors, and related properties

        /// <summary>
        /// Keep this in step with the DefaultValue(50.0) attribute below. Designer serialization
        /// omits a value equal to DefaultValue, so a mismatch would lose a 50 ohm setting on
        /// reload.
        /// </summary>
        double m_conversionImpedance = 50;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TwoSidedLogToleranceLimit"/> class.
        /// </summary>
        public TwoSidedLogToleranceLimit()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TwoSidedLogToleranceLimit"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public TwoSidedLogToleranceLimit( System.ComponentModel.IContainer container )
            : base( container )
        {
        }
        #endregion

        #region Manipulated Property delcarations

        /// <summary>
        /// Gets or sets the method used to convert the result prior to performing the judgement.
        /// </summary>
        /// <value>The result conversion method.</value>
        [Category( "Judgment" )]
        [DefaultValue( ResultConversionMethod.None )]
        public ResultConversionMethod ResultConversionMethod
        {
            // Selects the conversion used by PerformJudgment (log to linear) and by PublishData
            // (linear back to log). All three switches must handle the same members.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the conversion impedance. Used in conversions to/from dBm and volts.
        /// </summary>
        /// <value>The conversion impedance.</value>
        [DefaultValue( 50.0 )]
        [Category( "Judgment" )]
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
        /// Gets or sets the logarithmic upper limit. It specifies the upper bound of a logarithmic limit.
        /// </summary>
        /// <value>The logarithmic upper limit.</value>
        [Category( "Judgment" )]
        public double? LogarithmicUpperLimit
        {
            // Entered in the log units implied by ResultConversionMethod. It is never judged
            // directly but converted into JudgmentData.UpperToleranceLimit each time
            // PerformJudgment runs.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the logarithmic lower limit. It specifies the lower bound of a logarithmic limit.
        /// </summary>
        /// <value>The logarithmic lower limit.</value>
        [Category( "Judgment" )]
        public double? LogarithmicLowerLimit
        {
            get;
            set;
        }

        /// <summary>
        /// 	<para>Specifies the multiplier applied to the standard uncertainty to determine the expanded uncertainty</para>
        /// </summary>
        [Description( "The multiplier applied to the standard uncertainty to determine the expanded uncertainty." )]
        [Category( "Judgment" )]
        [DefaultValue( 2.0 )]
        public double? AcceptanceLimitCoverageFactor
        {
            get
            {
                // Stored in the shared JudgmentData so the judgment reads the same value the
                // designer edits.
                return JudgmentData.AcceptanceLimitCoverageFactor;
            }
            set
            {
                JudgmentData.AcceptanceLimitCoverageFactor = value;
            }
        }

        /// <summary>
        /// 	<para>Specifies the pre-determined level of confidence to use when calculating qualifying measurements</para>
        /// </summary>
        [Category( "Judgment" )]
        [DefaultValue( 95.0 )]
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

        //---------------------------------------------------------------------
        // NinetyFivePercentCoverageFactor
        //---------------------------------------------------------------------
        /// <summary>
        /// 	<para>Specifies the expansion factor needed to calculate the expanded uncertainty associated with the test result (95 percent level of confidence)</para>
        /// </summary>
        [Description( "The multiplier applied to the standard uncertainty to determine the 95% expanded uncertainty." )]
        [Category( "Judgment" )]
        [DefaultValue( 2.0 )]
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

        #endregion

        #region Non-manipulated Property delcarations

        /// <summary>
        /// Get or sets the result for this limit in linear terms. This is a hidden property so that custom editors for this
        /// limit can get at the data.
        /// </summary>

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public double LinearResult
        {
            get
            {
                // The result stays linear, in volts, watts or a ratio. It is converted to log
                // units only when published.
                return JudgmentData.Result;
            }
            set
            {
                JudgmentData.Result = value;
            }
        }

        /// <summary>
        /// Get or sets the standard uncertainty associated with this limit. This is linear. This is a hidden property so that custom editors for this
        /// limit can get at the data.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public double? LinearStandardUncertainty
        {
            get
            {
                // Linear, in the same units as LinearResult. The log-scale uncertainty is derived
                // from it only in PublishData.
                return JudgmentData.StandardUncertainty;
            }
            set
            {
                JudgmentData.StandardUncertainty = value;
            }
        }

        /// <summary>
        /// Gets or sets the degrees of freedom.
        /// </summary>
        /// <value>The degrees of freedom.</value>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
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
        /// Gets the expanded uncertainty for this limit (95 percent level of confidence)
        /// </summary>
        /// <returns>
        /// Returns <see langword="null"/> if either LinearStandardUncertainty or NinetyFivePercentCoverageFactor is null, 
        /// otherwise LinearStandardUncertainty * NinetyFivePercentCoverageFactor.
        /// </returns>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public double? NinetyFivePercentExpandedUncertainty
        {
            get
            {
                // Both factors are linear. For example, 0.01 V × 2 = 0.02 V. The result is null if
                // either factor is missing.
                if ( LinearStandardUncertainty != null &&
                            NinetyFivePercentCoverageFactor != null )
                {
                    return LinearStandardUncertainty.Value * NinetyFivePercentCoverageFactor.Value;
                }

                return null;
            }
        }
        #endregion


        /// <summary>
        /// Performs the two sided judgment and performs logandling to determine what the outcome will be
        /// as well as how error messages, warnings, etcare set.
        /// </summary>
        protected override void PerformJudgment()
        {

            // The judgment compares the linear Result, so the log limits are turned into linear
            // limits first. A null log limit stays null.
            switch ( ResultConversionMethod )
            {
                // The watts-ratio case below uses ConvertDbToLinearRatio directly, which makes it
                // a power ratio. A volts ratio is its square root, so a power ratio of 100 becomes
                // a volts-ratio limit of 10.
                case ResultConversionMethod.VoltsRatioToDb:
                    // Upper
                    JudgmentData.UpperToleranceLimit = LogarithmicUpperLimit == null ? null : ( double? ) Math.Sqrt( TmMath.ConvertDbToLinearRatio( LogarithmicUpperLimit.Value ) );

                    // Lower
                    JudgmentData.LowerToleranceLimit = LogarithmicLowerLimit == null ? null : ( double? ) Math.Sqrt( TmMath.ConvertDbToLinearRatio( LogarithmicLowerLimit.Value ) );
                    break;
                // ConversionImpedance only affects the volts/dBm cases, here and in PublishData.
                case ResultConversionMethod.VoltsToDbm:
                    // Upper
                    JudgmentData.UpperToleranceLimit = LogarithmicUpperLimit == null ? null : ( double? ) TmMath.ConvertDbmToVolts( LogarithmicUpperLimit.Value, ConversionImpedance );

                    // Lower
                    JudgmentData.LowerToleranceLimit = LogarithmicLowerLimit == null ? null : ( double? ) TmMath.ConvertDbmToVolts( LogarithmicLowerLimit.Value, ConversionImpedance );
                    break;
                case ResultConversionMethod.WattsRatioToDb:
                    // Upper
                    JudgmentData.UpperToleranceLimit = LogarithmicUpperLimit == null ? null : ( double? ) TmMath.ConvertDbToLinearRatio( LogarithmicUpperLimit.Value );

                    // Lower
                    JudgmentData.LowerToleranceLimit = LogarithmicLowerLimit == null ? null : ( double? ) TmMath.ConvertDbToLinearRatio( LogarithmicLowerLimit.Value );
                    break;
                case ResultConversionMethod.WattsToDbm:
                    // Upper
                    JudgmentData.UpperToleranceLimit = LogarithmicUpperLimit == null ? null : ( double? ) TmMath.ConvertDbmToWatts( LogarithmicUpperLimit.Value );

                    // Lower
                    JudgmentData.LowerToleranceLimit = LogarithmicLowerLimit == null ? null : ( double? ) TmMath.ConvertDbmToWatts( LogarithmicLowerLimit.Value );
                    break;
                // With no conversion, the "logarithmic" limits are used as-is, so they must be in
                // the same units as Result.
                case ResultConversionMethod.None:
                    JudgmentData.UpperToleranceLimit = LogarithmicUpperLimit;
                    JudgmentData.LowerToleranceLimit = LogarithmicLowerLimit;
                    break;
            }

            // This must run after the conversion above, because the judgment reads the limits from
            // JudgmentData.
            PerformTwoSidedJudgmentAndSetOutcome();
        }

        /// <summary>
        /// Publishes the data.
        /// </summary>
        protected override void PublishData()
        {
            IResultsService theResultsService = ResultsService;

            theResultsService.AddValue( this, "ReportingName", ReportingName );
            // The limits are published as entered, in log units, not the linear values that were
            // judged.
            theResultsService.AddValue( this, "LowerToleranceLimit", LogarithmicLowerLimit, Decorations.Units, Decorations.Format );
            theResultsService.AddValue( this, "UpperToleranceLimit", LogarithmicUpperLimit, Decorations.Units, Decorations.Format );

            // Fix-up result based on conversion...
            double convertedResult = LinearResult;
            // The linear result is converted back so it is reported in the same log units as the
            // limits. None leaves it linear.
            switch ( ResultConversionMethod )
            {
                case ResultConversionMethod.VoltsToDbm:
                    convertedResult = TmMath.ConvertVoltsToDbm( LinearResult, ConversionImpedance );
                    break;
                case ResultConversionMethod.WattsToDbm:
                    convertedResult = TmMath.ConvertWattsToDbm( LinearResult );
                    break;
                case ResultConversionMethod.VoltsRatioToDb:
                    convertedResult = TmMath.ConvertVoltsRatioToDb( LinearResult );
                    break;
                case ResultConversionMethod.WattsRatioToDb:
                    convertedResult = TmMath.ConvertWattsRatioToDb( LinearResult );
                    break;
            }
            theResultsService.AddValue( this, "Result", convertedResult, Decorations.Units, Decorations.Format );

            // Fix-up 95ExpandedUncertainty
            double? ninetyFivePercentExpandedUncertainty = null;
            // The expanded uncertainty is linear. It becomes a relative ratio first, for example
            // 0.02 / 1.0 = 0.02. A zero LinearResult gives an infinite or NaN ratio.
            if (  NinetyFivePercentExpandedUncertainty != null  )
                {

                    // Need to convert to log first. NOTE: General log ratio conversions from math toolkit do not work for this.
                    double convertedUncertaintyRatio = NinetyFivePercentExpandedUncertainty.Value / LinearResult;
                    // In dB, a rise and a fall of the same relative size give different offsets.
                    // For example, 10·log10(1.1) ≈ +0.41 dB but 10·log10(0.9) ≈ −0.46 dB, so the
                    // conversion returns two values.
                    double convertedPositiveUncertaintyRatio;
                    double convertedNegativeUncertaintyRatio;
                    // Power and voltage ratios map to dB differently. None and any other member
                    // fall through to the volts conversion.
                    switch ( ResultConversionMethod )
                    {
		                case ResultConversionMethod.WattsToDbm:
		                case ResultConversionMethod.WattsRatioToDb:
                            TmMath.ConvertWattsUncertaintyRatioToDbUncertainties( convertedUncertaintyRatio, out convertedPositiveUncertaintyRatio, out convertedNegativeUncertaintyRatio );
                            break;
		                case ResultConversionMethod.VoltsToDbm:
		                case ResultConversionMethod.VoltsRatioToDb:
		                default:
                            TmMath.ConvertVoltsUncertaintyRatioToDbUncertainties( convertedUncertaintyRatio, out convertedPositiveUncertaintyRatio, out convertedNegativeUncertaintyRatio );
			                break;
                    }
                    
                    // Use the larger one...drop the sign
                    if ( Math.Abs( convertedPositiveUncertaintyRatio ) > Math.Abs( convertedNegativeUncertaintyRatio ) )
                    {
                        // A single unsigned value is published, so the wider of the two asymmetric
                        // offsets is kept.
                        ninetyFivePercentExpandedUncertainty = Math.Abs( convertedPositiveUncertaintyRatio );
                    }
                    else
                    {
                        ninetyFivePercentExpandedUncertainty = Math.Abs( convertedNegativeUncertaintyRatio );
                    }
                }
            
            // ToString on a null nullable does not throw, so the attribute is still built when the
            // factor is missing.
            NameValuePairAttribute coverageFactorAttribute = new NameValuePairAttribute( "NinetyFivePercentCoverageFactor", NinetyFivePercentCoverageFactor.ToString() );
            NameValuePairAttribute degreesOfFreedomAttribute = new NameValuePairAttribute( "DegreesOfFreedom", DegreesOfFreedom.ToString() );

            Attribute[] coverageFactorAndDegreesOfFreedomAttributes = new Attribute[] { coverageFactorAttribute, degreesOfFreedomAttribute };

            // This is the dB value when a conversion applies. It is null when the linear expanded
            // uncertainty is null.
            theResultsService.AddValue( this, "NinetyFivePercentExpandedUncertainty", ninetyFivePercentExpandedUncertainty, coverageFactorAndDegreesOfFreedomAttributes );

            // Post Judgment specific results information
            foreach ( OutcomeWithLimits result in Results )
            {
                // Each judgment's values are added between Open and Publish, so both calls must
                // stay inside the loop.
                theResultsService.Open( this, result.Name, "Judgment" );
                
                theResultsService.AddValue( this, "JudgmentName", result.Name );
                theResultsService.AddValue( this, "PrimaryOutcome", result.Outcome.PrimaryOutcome );
                theResultsService.AddValue( this, "SecondaryOutcome", result.Outcome.SecondaryOutcome );
                if ( result.LowerAcceptanceLimit != null )
                {
                    // Fix-up lowerAcceptanceLimit
                    double convertedLimit = result.LowerAcceptanceLimit.Value;
                    // The acceptance limits come from a judgment that ran on linear data. They are
                    // converted back so they match the published log limits and result.
                    switch ( ResultConversionMethod )
                    {
                        case ResultConversionMethod.VoltsToDbm:
                            convertedLimit = TmMath.ConvertVoltsToDbm( result.LowerAcceptanceLimit.Value, ConversionImpedance );
                            break;
                        case ResultConversionMethod.WattsToDbm:
                            convertedLimit = TmMath.ConvertWattsToDbm( result.LowerAcceptanceLimit.Value );
                            break;
                        case ResultConversionMethod.VoltsRatioToDb:
                            convertedLimit = TmMath.ConvertVoltsRatioToDb( result.LowerAcceptanceLimit.Value );
                            break;
                        case ResultConversionMethod.WattsRatioToDb:
                            convertedLimit = TmMath.ConvertWattsRatioToDb( result.LowerAcceptanceLimit.Value );
                            break;
                    }
                    theResultsService.AddValue( this, "LowerAcceptanceLimit", convertedLimit, Decorations.Units, Decorations.Format );
                }
                if ( result.UpperAcceptanceLimit != null )
                {
                    // Fix-up upperAcceptanceLimit
                    double convertedLimit = result.UpperAcceptanceLimit.Value;
                    switch ( ResultConversionMethod )
                    {
                        case ResultConversionMethod.VoltsToDbm:
                            convertedLimit = TmMath.ConvertVoltsToDbm( result.UpperAcceptanceLimit.Value, ConversionImpedance );
                            break;
                        case ResultConversionMethod.WattsToDbm:
                            convertedLimit = TmMath.ConvertWattsToDbm( result.UpperAcceptanceLimit.Value );
                            break;
                        case ResultConversionMethod.VoltsRatioToDb:
                            convertedLimit = TmMath.ConvertVoltsRatioToDb( result.UpperAcceptanceLimit.Value );
                            break;
                        case ResultConversionMethod.WattsRatioToDb:
                            convertedLimit = TmMath.ConvertWattsRatioToDb( result.UpperAcceptanceLimit.Value );
                            break;
                    }
                    theResultsService.AddValue( this, "UpperAcceptanceLimit", convertedLimit, Decorations.Units, Decorations.Format );
                }

                // Only published when the judgment supplied a confidence level.
                if ( result.LevelOfConfidence != null )
                {
                    theResultsService.AddValue( this, "LevelOfConfidence", result.LevelOfConfidence.Value );
                }
                
                theResultsService.Publish( this );
            }
        }

    }
}
