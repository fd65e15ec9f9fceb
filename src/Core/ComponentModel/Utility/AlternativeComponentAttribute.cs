/*
 * Tags a single property or field, without inheritance, with an alternative name and a solution
 * expression fixed at construction. The solution name stays writable and starts as null.
 */
using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class AlternativeComponentAttribute : System.Attribute
    {
        public AlternativeComponentAttribute(string alternativeName, string expression)
        {
            AlternativeName = alternativeName;
            AlternativeSolutionExpression = expression;    
        }

        public string AlternativeName { get; private set; }

        public string AlternativeSolutionExpression { get; private set; }

        public string AlternativeSolutionName { get; set; }
    }
}
