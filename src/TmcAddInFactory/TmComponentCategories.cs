using System;
using System.Reflection;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// A list of published component model categories.
    /// </summary>
    public class TmComponentCategories
    {
        #region Predefined categories

        /// <summary>
        /// A category for <see cref="Agilent.TMFramework.ComponentModel.AssetDescriptor"/>/
        /// </summary>
        public const string AssetDescriptor = "AssetDescriptor";

        /// <summary>
        /// A category for <see cref="ICalibrationData"/>.
        /// </summary>
        public const string CalibrationData = "CalibrationData";

        /// <summary>
        /// A category for <see cref="ICompositeMeasurement"/>.
        /// </summary>
        public const string CompositeMeasurement = "CompositeMeasurement";

        /// <summary>
        /// A category for <see cref="IConnectionInterface"/>.
        /// </summary>
        public const string ConnectionInterface = "ConnectionInterface";

        /// <summary>
        /// A category for connection modules.
        /// </summary>
        public const string ConnectionModule = "ConnectionModule";
        
        /// <summary>
        /// A category for <see cref="Agilent.TMFramework.ComponentModel.IDrivingData"/>.
        /// </summary>
        public const string DrivingData = "DrivingData";

        /// <summary>
        /// A category for <see cref="IJediModule"/>.
        /// </summary>
        public const string JediModule = "JediModule";

        /// <summary>
        /// A category for <see cref="ISpecificationSetCollection"/>.
        /// </summary>
        public const string Limit = "Limit";

        /// <summary>
        /// A category for <see cref="IMeasurementInterface"/>.
        /// </summary>
        public const string MeasurementInterface = "MeasurementInterface";

        /// <summary>
        /// A category for <see cref="IMeasurementModule"/>.
        /// </summary>
        [Obsolete("MeasurementModule category has been deprecated, use MeasurementInterface category related to MeasurementModule instead.")]
        public const string MeasurementModule = "MeasurementModule";

        /// <summary>
        /// A category for <see cref="ISequence"/>.
        /// </summary>
        public const string Sequence = "Sequence";

        /// <summary>
        /// A category for specification data.
        /// </summary>
        public const string SpecificationData = "SpecificationData";

        /// <summary>
        /// A category for <see cref="ITest"/>.
        /// </summary>
        public const string Test = "Test";

        /// <summary>
        /// A category for <see cref="ITestApplication"/>.
        /// </summary>
        public const string TestApplication = "TestApplication";

        /// <summary>
        /// A category for <see cref="ITestPlan"/>.
        /// </summary>
        public const string TestPlan = "TestPlan";
        #endregion

        /// <summary>
        /// The class only holds constants and is never instantiated.
        /// </summary>
        private TmComponentCategories() { }

        /// <summary>
        /// An array of all predefined categories.
        /// </summary>
        /// <exclude />
        public static string[] AllCategories
        {
            get
            {
                Type typeInfo = typeof(TmComponentCategories);
                // Constants are public static fields, so this picks up every category, the
                // obsolete MeasurementModule included. Any public static field added here must be
                // a string, or the cast below throws.
                FieldInfo[] fields = typeInfo.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                // A new array is built on each call, so a caller that changes it doesn't affect
                // later calls.
                string[] categories = new string[fields.Length];

                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo field = fields[i];
                    // A null target is passed because the fields are static.
                    categories[i] = (string)field.GetValue(null);
                }

                // GetFields returns fields in no guaranteed order, so the result is sorted to keep
                // it stable. The default comparer orders strings by the current culture.
                Array.Sort(categories);

                return categories;
            }
        }
    }
}
