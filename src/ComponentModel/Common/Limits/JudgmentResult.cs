namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// Contains a result from a judgment test.
    /// </summary>
    public class JudgmentResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JudgmentResult"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="accepted">if set to <c>true</c> [accepted].</param>
        /// <param name="upperAcceptanceLimit">The upper acceptance limit.</param>
        /// <param name="lowerAcceptanceLimit">The lower acceptance limit.</param>
        /// <param name="levelOfConfidence">The level of confidence.</param>
        public JudgmentResult(string name, bool accepted, double? upperAcceptanceLimit, double? lowerAcceptanceLimit, double? levelOfConfidence)
        {
            // Values are fixed at construction and never validated here. A null acceptance limit
            // marks the side that was not judged.
            Name = name;
            Accepted = accepted;
            UpperAcceptanceLimit = upperAcceptanceLimit;
            LowerAcceptanceLimit = lowerAcceptanceLimit;
            // Judgments that report no level of confidence pass null here, as the managed risk
            // judgment does.
            LevelOfConfidence = levelOfConfidence;
        }

        /// <summary>
        /// Gets the name of the judgment.
        /// </summary>
        /// <value>The name of the judgment.</value>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether a test passed its limits.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the test passed its limits; otherwise, <c>false</c>.
        /// </value>
        public bool Accepted
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value of the upper acceptance limit applied when performing the judgment.
        /// </summary>
        /// <value>The a calculated upper acceptance limit.</value>
        public double? UpperAcceptanceLimit
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value of the lower acceptance limit applied when performing the judgment.
        /// </summary>
        /// <value>The a calculated lower acceptance limit.</value>
        public double? LowerAcceptanceLimit
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value of the level of confidence when performing a statistical analysis of a measurement.
        /// </summary>
        /// <value>The level of confidence.</value>
        public double? LevelOfConfidence
        {
            get;
            private set;
        }
    }
}
