/*
 * Holds an alternative's name with one named solution and its expression, fixed at construction
 * and marked as data contract members for serialization.
 */
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    [DataContract()]
    public class AlternativeSolution
    {
        public AlternativeSolution(string alternativeName, string solutionName, string solutionExpression)
        {
            AlternativeName = alternativeName;
            SolutionName = solutionName;
            SolutionExpression = solutionExpression;
        }

        [DataMember()]
        public string AlternativeName { get; private set; }

        [DataMember()]
        public string SolutionName { get; private set; }

        [DataMember()]
        public string SolutionExpression { get; private set; }
    }
}
