using System;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Properties;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>
    /// Defines methods for various guardband and limit judgments.
    /// </summary>
    [DesignerCategory("Code")]
    public abstract class Judgment : TmComponent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Judgment"/> class.
        /// </summary>
        /// <param name="standardsCompliance">The standards compliance.</param>
        protected Judgment(StandardsCompliance standardsCompliance)
        {
            // JudgmentName, ReportsIndeterminate and IsOverallJudgement all read through this
            // value, so it must be non-null before any of them is used.
            StandardsCompliance = standardsCompliance;
        }

        /// <summary>
        /// Gets the name of the judgment.
        /// </summary>
        /// <value>The name of the judgment.</value>
        public string JudgmentName
        {
            get
            {
                // The judgment has no name of its own; it always takes the name of its standards
                // compliance.
                return StandardsCompliance.Name;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Judgment"/> is able to make indeterminate judgments.
        /// </summary>
        /// <value><c>true</c> if it is able to make indeterminate judgments; otherwise, <c>false</c>.</value>
        public bool ReportsIndeterminate
        {
            get
            {
                return StandardsCompliance.ReportsIndeterminate;
            }
        }

        /// <summary>
        /// Gets the standards compliance.
        /// </summary>
        /// <value>The standards compliance.</value>
        public StandardsCompliance StandardsCompliance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the overall judgement.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is the overall judgement; otherwise, <c>false</c>.
        /// </value>
        public bool IsOverallJudgement
        {
            get
            {
                // This literal must match the name JudgmentProvider.Configure requires on at least
                // one judgment.
                return JudgmentName == "Overall";
            }
        }

        /// <summary>
        /// Performs a two sided judgment against a given test.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns>The judgment result.</returns>
        /// <exception cref="ArgumentNullException">judgmentData is <c>null</c>.</exception>
        /// <exception cref="JudgmentArgumentException">Not all of the required judgment data fields are valid.</exception>
        public abstract JudgmentResult PerformTwoSidedJudgment(JudgmentData judgmentData);

        /// <summary>
        /// Performs a one sided upper judgment against a given test.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns>The judgment result.</returns>
        /// <exception cref="ArgumentNullException">judgmentData is <c>null</c>.</exception>
        /// <exception cref="JudgmentArgumentException">Not all of the required judgment data fields are valid.</exception>
        public abstract JudgmentResult PerformOneSidedUpperJudgment(JudgmentData judgmentData);

        /// <summary>
        /// Performs a one sided lower judgment against a given test.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <returns>The judgment result.</returns>
        /// <exception cref="ArgumentNullException">judgmentData is <c>null</c>.</exception>
        /// <exception cref="JudgmentArgumentException">Not all of the required judgment data fields are valid.</exception>
        public abstract JudgmentResult PerformOneSidedLowerJudgment(JudgmentData judgmentData);

        /// <summary>
        /// Checks for null judgment data.
        /// </summary>
        /// <param name="judgmentData">The judgment data.</param>
        /// <exception cref="ArgumentNullException">judgmentData is <c>null</c>.</exception>
        protected void CheckForNullJudgmentData(JudgmentData judgmentData)
        {
            // Derived judgments call this before any other check, so a null argument is reported
            // as ArgumentNullException rather than as a null dereference.
            if (judgmentData == null)
            {
                throw new ArgumentNullException("judgmentData", string.Format(Resources.ArgumentUnexpectedlyNull, "judgmentData"));
            }
        }

        /// <summary>
        /// Checks for valid judgment arguments.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <param name="judgmentName">Name of the judgment.</param>
        /// <param name="argumentDescription">The argument description.</param>
        /// <exception cref="JudgmentArgumentException">One of the required judgment arguments is missing or invalid.</exception>
        protected void CheckForValidArgument(double? argument, string judgmentName, string argumentDescription)
        {
            // Only null and NaN are rejected. Zero, negative and infinite values pass, so callers
            // must not rely on this for range checks. For example, a zero coverage factor passes
            // and gives no guardband.
            if (!argument.HasValue || double.IsNaN(argument.Value) == true)
            {
                // The message names both the judgment and the missing input, so several judgments
                // run in turn can be told apart.
                throw new JudgmentArgumentException(string.Format(Resources.InvalidJudgmentArgument, judgmentName, argumentDescription));
            }
        }
    }
}
