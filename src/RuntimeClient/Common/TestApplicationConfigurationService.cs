using Agilent.TMFramework.InstrumentIO;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>Service that configures and initializes Test Plans of a Test Application</summary>
    public interface ITestApplicationConfigurationService
    {
        /// <summary>Configures the specified Test Plan</summary>
        /// <param name="testPlan">The Test Plan to configure</param>
        /// <param name="constructionInfo">The construction information</param>
        void ConfigureTestPlan(TestPlan testPlan, TestPlanConstructionInfo constructionInfo);

        /// <summary>Initializes the specified Test Plan</summary>
        /// <param name="testPlan">The Test Plan to initialize</param>
        /// <param name="constructionInfo">The construction information</param>
        void InitializeTestPlan(TestPlan testPlan, TestPlanConstructionInfo constructionInfo);

        /// <summary>Flushes the specified Test Plan</summary>
        /// <param name="testPlan">The Test Plan to flush</param>
        /// <returns>The construction item of the Test Plan</returns>
        TestPlanConstructionItem Flush(TestPlan testPlan);
    }
}
