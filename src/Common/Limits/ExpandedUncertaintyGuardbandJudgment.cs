using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// Defines methods for performing various guardband and limit judgments.
    /// </summary>
    [DesignerCategory("Code")]
    public class ExpandedUncertaintyGuardbandJudgment : Judgment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandedUncertaintyGuardbandJudgment"/> class.
        /// </summary>
        /// <param name="standardsCompliance">The standards compliance.</param>
        public ExpandedUncertaintyGuardbandJudgment(StandardsCompliance standardsCompliance) 
            : base(standardsCompliance)
        {
        }

        /// <summary>
        /// Performs a two sided judgment against a given test.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns>The judgment result.</returns>
        public override JudgmentResult PerformTwoSidedJudgment(JudgmentData judgmentData)
        {
            // Every input the limit formulas dereference is checked first, so the later .Value
            // reads cannot hit a null. Each check throws JudgmentArgumentException on null or NaN.
            CheckForNullJudgmentData(judgmentData);
            CheckForValidArgument(judgmentData.AcceptanceLimitCoverageFactor, JudgmentName, "(acceptance limit) coverage factor");
            CheckForValidArgument(judgmentData.StandardUncertainty, JudgmentName, "standard uncertainty");
            CheckForValidArgument(judgmentData.UpperToleranceLimit, JudgmentName, "upper specification");
            CheckForValidArgument(judgmentData.LowerToleranceLimit, JudgmentName, "lower specification");

            // The guardband is k times u, taken inward from each tolerance limit. For example,
            // limits 0 and 10 with k 2 and u 0.5 give acceptance limits 1 and 9.
            double? upperLimit = judgmentData.UpperToleranceLimit - judgmentData.AcceptanceLimitCoverageFactor.Value * judgmentData.StandardUncertainty.Value;
            // If k times u exceeds half the tolerance span, this lower limit ends up above the
            // upper limit, and no result can satisfy both bounds.
            double? lowerLimit = judgmentData.LowerToleranceLimit + judgmentData.AcceptanceLimitCoverageFactor.Value * judgmentData.StandardUncertainty.Value;

            // Both bounds are inclusive, so a result exactly on an acceptance limit is accepted.
            bool accepted = judgmentData.Result <= upperLimit.Value && judgmentData.Result >= lowerLimit.Value;

            // The level of confidence is passed through unchecked and may be null.
            JudgmentResult result = new JudgmentResult(JudgmentName, accepted, upperLimit, lowerLimit, judgmentData.AcceptanceLimitLevelOfConfidence);
            return result;
        }

        /// <summary>
        /// Performs a one sided upper judgment against a given test.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns>The judgment result.</returns>
        public override JudgmentResult PerformOneSidedUpperJudgment(JudgmentData judgmentData)
        {
            CheckForNullJudgmentData(judgmentData);
            CheckForValidArgument(judgmentData.AcceptanceLimitCoverageFactor, JudgmentName, "(acceptance limit) coverage factor");
            CheckForValidArgument(judgmentData.StandardUncertainty, JudgmentName, "standard uncertainty");
            CheckForValidArgument(judgmentData.UpperToleranceLimit, JudgmentName, "upper specification");
            
            // With upper limit 10, k 2 and u 0.5, results up to 9 inclusive are accepted.
            double? upperLimit = judgmentData.UpperToleranceLimit - (judgmentData.AcceptanceLimitCoverageFactor.Value * judgmentData.StandardUncertainty.Value);
            bool accepted = judgmentData.Result <= upperLimit.Value;

            // The lower limit is null because only the upper side is judged.
            JudgmentResult result = new JudgmentResult(JudgmentName, accepted, upperLimit, null, judgmentData.AcceptanceLimitLevelOfConfidence);
            return result;
        }

        /// <summary>
        /// Performs a one sided lower judgment against a given test.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns>The judgment result.</returns>
        public override JudgmentResult PerformOneSidedLowerJudgment(JudgmentData judgmentData)
        {
            CheckForNullJudgmentData(judgmentData);
            CheckForValidArgument(judgmentData.AcceptanceLimitCoverageFactor, JudgmentName, "(acceptance limit) coverage factor");
            CheckForValidArgument(judgmentData.StandardUncertainty, JudgmentName, "standard uncertainty");
            CheckForValidArgument(judgmentData.LowerToleranceLimit, JudgmentName, "lower specification");

            // With lower limit 0, k 2 and u 0.5, results from 1 upward are accepted.
            double? lowerLimit = judgmentData.LowerToleranceLimit + (judgmentData.AcceptanceLimitCoverageFactor.Value * judgmentData.StandardUncertainty.Value);
            bool accepted = judgmentData.Result >= lowerLimit.Value;

            // The upper limit is null because only the lower side is judged.
            JudgmentResult result = new JudgmentResult(JudgmentName, accepted, null, lowerLimit, judgmentData.AcceptanceLimitLevelOfConfidence);
            return result;
        }
    }
}
