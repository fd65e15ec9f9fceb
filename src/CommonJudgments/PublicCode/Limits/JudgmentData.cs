using System.Diagnostics.CodeAnalysis;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// Stores data necessary for Judgment to operate properly.
    /// </summary>
    public class JudgmentData
    {
        /// <summary>
        /// Starts as NaN so an unset result fails every judgment: any comparison with NaN is false,
        /// so both range checks in ZeroGuardbandJudgment reject it.
        /// </summary>
        private double m_result = double.NaN;

        /// <summary>
        /// Gets or sets the upper tolerance limit.
        /// </summary>
        /// <value>The upper tolerance limit.</value>
        public double? UpperToleranceLimit
        {
            // Null means the limit is unset. TwoSidedLogToleranceLimit rewrites this on every
            // PerformJudgment from its logarithmic limits, so a value set here directly does not
            // survive there.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the lower tolerance limit.
        /// </summary>
        /// <value>The lower tolerance limit.</value>
        public double? LowerToleranceLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public double Result
        {
            get
            {
                return m_result;
            }
            set
            {
                m_result = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard uncertainty.
        /// </summary>
        /// <value>The standard uncertainty.</value>
        public double? StandardUncertainty { get; set; }

        /// <summary>
        /// Gets or sets the acceptance limit coverage factor.
        /// </summary>
        /// <value>The acceptance limit coverage factor.</value>
        public double? AcceptanceLimitCoverageFactor { get; set; }

        /// <summary>
        /// Gets or sets the acceptance limit level of confidence.
        /// </summary>
        /// <value>The acceptance limit level of confidence.</value>
        public double? AcceptanceLimitLevelOfConfidence { get; set; }

        /// <summary>
        /// Gets or sets the ninety five percent coverage factor.
        /// </summary>
        /// <value>The ninety five percent coverage factor.</value>
        public double? NinetyFivePercentCoverageFactor { get; set; }

        /// <summary>
        /// Gets or sets the degrees of freedom.
        /// </summary>
        /// <value>The degrees of freedom.</value>
        public double? DegreesOfFreedom { get; set; }
    }
}
