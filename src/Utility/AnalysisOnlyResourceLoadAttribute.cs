namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    using System;

    /// <summary>
    /// An attribute for the classes that needs to be validated for whether the resource is used for analysis only or calibration purposes
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class AnalysisOnlyResourceLoadAttribute : Attribute
    {
        /// <summary>
        /// Constructor that sets the AnalysisOnlyLoad value
        /// </summary>
        /// <param name="analysisOnlyLoad">The boolean whether the resource is used for analysis only</param>
        public AnalysisOnlyResourceLoadAttribute(bool analysisOnlyLoad)
        {
            // Fixed at construction. AttributeUsage gives Inherited = false, so a derived class
            // does not carry this value unless it declares the attribute itself.
            AnalysisOnlyLoad = analysisOnlyLoad;
        }

        /// <summary>
        /// Gets the boolean whether the resource is used for analysis only or not
        /// </summary>
        public bool AnalysisOnlyLoad { get; private set; }
    }
}
