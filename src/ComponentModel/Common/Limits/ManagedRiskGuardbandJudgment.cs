using System;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// Implements managed risk guardband calculations.
    /// </summary>
    [DesignerCategory("Code")]
    public class ManagedRiskGuardbandJudgment : Judgment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedRiskGuardbandJudgment"/> class.
        /// </summary>
        /// <param name="standardsCompliance">The standards compliance.</param>
        public ManagedRiskGuardbandJudgment(StandardsCompliance standardsCompliance) 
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
            CheckForNullJudgmentData(judgmentData);
            CheckForValidArgument(judgmentData.NinetyFivePercentCoverageFactor, JudgmentName, "coverage factor for a 95% level of confidence");
            CheckForValidArgument(judgmentData.StandardUncertainty, JudgmentName, "standard uncertainty");
            CheckForValidArgument(judgmentData.UpperToleranceLimit, JudgmentName, "upper specification");
            CheckForValidArgument(judgmentData.LowerToleranceLimit, JudgmentName, "lower specification");
            
            //  t = D / (2 K U), where D is the tolerance span, K is the 95% coverage factor
            //  and U is the standard uncertainty.
            //
            //  The guardband factor is then:
            //        G = 1.04 - exp(0.38 ln(t) - 0.54), limited to values not below zero.
            //
            double tVariable = (judgmentData.UpperToleranceLimit.Value - judgmentData.LowerToleranceLimit.Value) / (2.0 * judgmentData.NinetyFivePercentCoverageFactor.Value * judgmentData.StandardUncertainty.Value);
            // Worked example: limits 0 and 2 with K 2 and U 0.5 give t 1 and G = 1.04 -
            // exp(-0.54), about 0.457. The guardband is then G·K·U, about 0.457. For t above about
            // 4.6 the formula drops below zero.
            double zGuardbandCalculation = 1.04 - Math.Exp(0.38 * Math.Log(tVariable) - 0.54);
            // The clamp keeps the acceptance limits from moving outside the tolerance limits. If
            // the upper limit is below the lower limit, t is negative and Math.Log yields NaN. NaN
            // is not caught here, and every comparison against a NaN limit fails, so the result is
            // rejected.
            if (zGuardbandCalculation < 0) zGuardbandCalculation = 0;
            // When U is zero and the span is positive, t becomes infinite and G is clamped to 0,
            // so the limits equal the tolerance limits.
            double? upperLimit = judgmentData.UpperToleranceLimit - zGuardbandCalculation * judgmentData.NinetyFivePercentCoverageFactor.Value * judgmentData.StandardUncertainty.Value;
            double? lowerLimit = judgmentData.LowerToleranceLimit + zGuardbandCalculation * judgmentData.NinetyFivePercentCoverageFactor.Value * judgmentData.StandardUncertainty.Value;

            bool accepted = judgmentData.Result <= upperLimit.Value && judgmentData.Result >= lowerLimit.Value;

            // This judgment reports no level of confidence.
            JudgmentResult result = new JudgmentResult(JudgmentName, accepted, upperLimit, lowerLimit, null);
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
            CheckForValidArgument(judgmentData.NinetyFivePercentCoverageFactor, JudgmentName, "coverage factor for a 95% level of confidence");
            CheckForValidArgument(judgmentData.StandardUncertainty, JudgmentName, "standard uncertainty");
            CheckForValidArgument(judgmentData.UpperToleranceLimit, JudgmentName, "upper specification");

            // One-sided limits use a fixed quarter of K·U instead of the t formula. For example, K
            // 2 and U 0.5 move the limit inward by 0.25.
            double? upperLimit = judgmentData.UpperToleranceLimit.Value - judgmentData.NinetyFivePercentCoverageFactor.Value * judgmentData.StandardUncertainty.Value / 4.0;
            bool accepted = judgmentData.Result <= upperLimit.Value;

            JudgmentResult result = new JudgmentResult(JudgmentName, accepted, upperLimit, null, null);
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
            CheckForValidArgument(judgmentData.NinetyFivePercentCoverageFactor, JudgmentName, "coverage factor for a 95% level of confidence");
            CheckForValidArgument(judgmentData.StandardUncertainty, JudgmentName, "standard uncertainty");
            CheckForValidArgument(judgmentData.LowerToleranceLimit, JudgmentName, "lower specification");

            double? lowerLimit = judgmentData.LowerToleranceLimit.Value + judgmentData.NinetyFivePercentCoverageFactor.Value * judgmentData.StandardUncertainty.Value / 4.0;
            bool accepted = judgmentData.Result >= lowerLimit.Value;

            JudgmentResult result = new JudgmentResult(JudgmentName, accepted, null, lowerLimit, null);
            return result;
        }
    }
}
