using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMFramework.InstrumentIO;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>Service giving information about the environment of the running test</summary>
    public interface ITestEnvironmentService
    {
        /// <summary>Gets the current Test Mode</summary>
        string TestMode { get; }

        /// <summary>Gets the Unit Under Test</summary>
        object UnitUnderTest { get; }

        /// <summary>Gets the station</summary>
        object Station { get; }

        /// <summary>Gets the conditions of the environment</summary>
        ConditionCollection Conditions { get; }

        /// <summary>Gets the ambient environmental conditions</summary>
        EnvironmentalConditions AmbientEnvironment { get; }
    }
}
