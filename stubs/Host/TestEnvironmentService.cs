// Stand-in for the test executive's test environment service (not available here): named conditions,
// the unit under test and the station, as the host sets them.
using Agilent.TMDeveloper.ComponentModel;

namespace Agilent.TMDeveloper.Host
{
    /// <summary>The host's conditions; all their logic is the library's ConditionCollection.</summary>
    public class HostConditionCollection : ConditionCollection
    {
    }

    public class TestEnvironmentService : ITestEnvironmentService
    {
        public TestEnvironmentService()
        {
            Conditions = new HostConditionCollection();
            TestMode = "Production";
            AmbientEnvironment = new EnvironmentalConditions();
        }

        public string TestMode { get; set; }
        public object UnitUnderTest { get; set; }
        public object Station { get; set; }
        public ConditionCollection Conditions { get; private set; }
        public EnvironmentalConditions AmbientEnvironment { get; set; }
    }
}
