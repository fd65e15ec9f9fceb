using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// A zero guardband judgment - performs the judgment without taking anything into account.
    /// </summary>
	[DesignerCategory( "Code" )]
	public class ZeroGuardbandJudgment : Judgment
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ZeroGuardbandJudgment"/> class.
        /// </summary>
        /// <param name="standardsCompliance">The standards compliance.</param>
        public ZeroGuardbandJudgment(StandardsCompliance standardsCompliance)
            : base(standardsCompliance)
        {
        }

        /// <summary>
        /// Performs a two sided judgment.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns></returns>
        public override JudgmentResult PerformTwoSidedJudgment(JudgmentData judgmentData)
        {
            // Rejects a null argument before any member of it is read.
            CheckForNullJudgmentData( judgmentData );

            // ---------------------------
            // Validate the specifications
            // ---------------------------
            CheckForValidArgument( judgmentData.UpperToleranceLimit, JudgmentName, "upper specification" );
            // Nullable.Value throws InvalidOperationException on a null limit, so both validations
            // must stay before the comparison.
            CheckForValidArgument( judgmentData.LowerToleranceLimit, JudgmentName, "lower specification" );
            // The bounds are inclusive, so a result equal to either limit passes. A NaN result
            // fails because both comparisons are false.
            bool isPassing = ( judgmentData.Result <= judgmentData.UpperToleranceLimit.Value ) &&
                             ( judgmentData.Result >= judgmentData.LowerToleranceLimit.Value );
            return new JudgmentResult( JudgmentName, isPassing, judgmentData.UpperToleranceLimit, judgmentData.LowerToleranceLimit, null );
        }


        /// <summary>
        /// Performs the one sided upper judgment.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns></returns>
        public override JudgmentResult PerformOneSidedUpperJudgment(JudgmentData judgmentData)
        {
            CheckForNullJudgmentData( judgmentData );

            // ---------------------------
            // Validate the specifications
            // ---------------------------
            CheckForValidArgument( judgmentData.UpperToleranceLimit, JudgmentName, "upper specification" );
            // Inclusive: a result equal to the upper limit passes. NaN fails.
            bool isPassing = judgmentData.Result <= judgmentData.UpperToleranceLimit.Value;
            return new JudgmentResult( JudgmentName, isPassing, judgmentData.UpperToleranceLimit, null, null );
        }


        /// <summary>
        /// Performs the one sided lower judgment.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns></returns>
        public override JudgmentResult PerformOneSidedLowerJudgment(JudgmentData judgmentData)
        {
            CheckForNullJudgmentData( judgmentData );

            // ---------------------------
            // Validate the specifications
            // ---------------------------
            CheckForValidArgument( judgmentData.LowerToleranceLimit, JudgmentName, "lower specification" );
            // Inclusive: a result equal to the lower limit passes. NaN fails.
            bool isPassing = judgmentData.Result >= judgmentData.LowerToleranceLimit.Value;
            return new JudgmentResult( JudgmentName, isPassing, null, judgmentData.LowerToleranceLimit, null );
        }
    }
}
