using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    // --------------------------------------------------------------------------
    //  TwoSidedToleranceLimit
    // --------------------------------------------------------------------------
    /// <summary>
    /// A two sided limit. Unlike <see cref="T:Agilent.TMDeveloper.ComponentModel.Limits.TwoSidedLogToleranceLimit"/>, this limit is implemented in linear
    /// terms so it is more appropriate for standard results.
    /// </summary>
	[DesignerCategory( "Code" )]
    public class TwoSidedToleranceLimit : ConfiguredJudgmentLimit
    {
        #region Fields, constructors, and related properties
        /// <summary>
        /// Initializes a new instance of the <see cref="T:TwoSidedToleranceLimit"/> class.
        /// </summary>
        public TwoSidedToleranceLimit()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TwoSidedToleranceLimit"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public TwoSidedToleranceLimit( System.ComponentModel.IContainer container )
            : base( container )
        {
        }
        #endregion

        #region Property declarations

        /// <summary>
        /// Gets or sets the upper specification limit for the product.
        /// </summary>
        /// <value>The upper tolerance limit.</value>
        [Category( "Judgment" )]
        public double? UpperToleranceLimit
        {
            // Stored directly in JudgmentData. This limit does no unit conversion, so the judgment
            // reads exactly what is set here.
            get
            {
                return JudgmentData.UpperToleranceLimit;
            }
            set
            {
                JudgmentData.UpperToleranceLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the lower specification limit for the product.
        /// </summary>
        /// <value>The lower tolerance limit.</value>
        [Category( "Judgment" )]
        public double? LowerToleranceLimit
        {
            get
            {
                return JudgmentData.LowerToleranceLimit;
            }
            set
            {
                JudgmentData.LowerToleranceLimit = value;
            }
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

        #region Non-manipulated Property declarations

        /// <summary>
        /// Get or sets the result for this limit in linear terms. This is a hidden property so that custom editors for this
        /// limit can get at the data.
        /// </summary>

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public double Result
        {
            // Reads NaN until assigned, which makes an unset result fail the judgment.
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
        /// Get or sets the standard uncertainty associated with this limit. This is linear. This is a hidden property so that custom editors for this
        /// limit can get at the data.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public double? StandardUncertainty
        {
            // In the same linear units as Result and the tolerance limits.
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
        /// Gets or sets the degrees of freedom.
        /// </summary>
        /// <value>The degrees of freedom.</value>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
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
        /// Returns <see langword="null"/> if either StandardUncertainty or NinetyFivePercentCoverageFactor is null, 
        /// otherwise StandardUncertainty * NinetyFivePercentCoverageFactor.
        /// </returns>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public double? NinetyFivePercentExpandedUncertainty
        {
            get
            {
                // For example, a standard uncertainty of 0.01 with a factor of 2 gives 0.02. The
                // result is null if either is missing.
                if ( StandardUncertainty != null &&
                            NinetyFivePercentCoverageFactor != null )
                {
                    return StandardUncertainty.Value * NinetyFivePercentCoverageFactor.Value;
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
            // The limits are already in JudgmentData through the properties above, so unlike the
            // log limit there is no conversion step before judging.
            PerformTwoSidedJudgmentAndSetOutcome();
        }

        /// <summary>
        /// Publishes the data.
        /// </summary>
        protected override void PublishData()
        {
            IResultsService theResultsService = ResultsService;

            theResultsService.AddValue( this, "ReportingName", ReportingName );
            // Published in the same linear units that were judged, with no conversion.
            theResultsService.AddValue( this, "LowerToleranceLimit", LowerToleranceLimit, Decorations.Units, Decorations.Format );
            theResultsService.AddValue( this, "UpperToleranceLimit", UpperToleranceLimit, Decorations.Units, Decorations.Format );
            theResultsService.AddValue( this, "Result", Result, Decorations.Units, Decorations.Format );
            // ToString on a null nullable does not throw, so the attribute is still built when the
            // factor or degrees of freedom are unset.
            NameValuePairAttribute coverageFactorAttribute = new NameValuePairAttribute( "NinetyFivePercentCoverageFactor", NinetyFivePercentCoverageFactor.ToString() );
            NameValuePairAttribute degreesOfFreedomAttribute = new NameValuePairAttribute( "DegreesOfFreedom", DegreesOfFreedom.ToString() );

            Attribute[] coverageFactorAndDegreesOfFreedomAttributes = new Attribute[] { coverageFactorAttribute, degreesOfFreedomAttribute };

            // Null when the standard uncertainty or the coverage factor is missing.
            theResultsService.AddValue( this, "NinetyFivePercentExpandedUncertainty", NinetyFivePercentExpandedUncertainty, coverageFactorAndDegreesOfFreedomAttributes );

            // Post Judgment specific results information
            foreach ( OutcomeWithLimits result in Results )
            {
                // Each judgment's values are added between Open and Publish, so both calls must
                // stay inside the loop.
                theResultsService.Open( this, result.Name, "Judgment" );
                
                theResultsService.AddValue( this, "JudgmentName", result.Name );
                theResultsService.AddValue( this, "PrimaryOutcome", result.Outcome.PrimaryOutcome );
                theResultsService.AddValue( this, "SecondaryOutcome", result.Outcome.SecondaryOutcome );
                // An acceptance limit is omitted when the judgment produced none on that side.
                if ( result.LowerAcceptanceLimit != null )
                {
                    theResultsService.AddValue( this, "LowerAcceptanceLimit", result.LowerAcceptanceLimit.Value, Decorations.Units, Decorations.Format );
                }
                if ( result.UpperAcceptanceLimit != null )
                {
                    theResultsService.AddValue( this, "UpperAcceptanceLimit", result.UpperAcceptanceLimit.Value, Decorations.Units, Decorations.Format );
                }

                if ( result.LevelOfConfidence != null )
                {
                    theResultsService.AddValue( this, "LevelOfConfidence", result.LevelOfConfidence.Value );
                }
                
                theResultsService.Publish( this );
            }
        }

    }
}
