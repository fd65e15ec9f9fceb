using System.Xml.Serialization;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Defines all the properties and methods a top-level TestMethod sequence must implement in order to be executable.
    /// </summary>
    public interface ITmExecutable : ITmComponent
    {
        /// <summary>
        /// Gets the current state of this component.
        /// </summary>
        new TmExecutableState State{get;}

        /// <summary>
        /// Gets the outcome of this component.
        /// </summary>
        Outcome Outcome{get;}

        /// <summary>
        /// Gets or sets a value indicating whether child components will be cleaned up (if the sequence implementation
        /// supports child components).
        /// </summary>
        bool AutoCleanup{get;set;}

        /// <summary>
        /// Run (after calling Setup() if this is the first run).
        /// </summary>
        void Run();

        /// <summary>
        /// Stop, Pause, Abort and Resume have the same signatures as in ITestRuntime. A class
        /// implementing both interfaces satisfies each pair with one public method, unless it
        /// implements one of them explicitly.
        /// </summary>
        void Stop();

        void Pause();

        void Abort();

        void Resume();

        void ClearOutcome();

        /// <summary>
        /// Occurs when the state of this component changes.
        /// </summary>
        new event TmExecutableStateChangeEventHandler StateChanged;
    }
}
