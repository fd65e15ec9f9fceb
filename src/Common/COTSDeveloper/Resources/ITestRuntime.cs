/*
 * Extends ITmRuntime with run control for a test: execution-node queries, stop, pause, abort,
 * resume and step commands, breakpoint events and resource lookup.
 */
using System;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	public interface ITestRuntime : ITmRuntime
	{
		[Obsolete("Use GetExecutionNodes methd")]
		ExecutionNode[] ExecutionNodes { get;}

		ExecutionNode[] GetExecutionNodes(bool evaluateEnabled, bool refresh);
		
		/// <summary>
		/// Hides the inherited TmComponentState State with TmExecutableState, which adds the
		/// running, paused and stopped values.
		/// </summary>
		TmExecutableState State { get; }
		
		void Stop();
		void Pause();
		void Abort();
		void Resume();
		void Step();

        event EventHandler BreakPointReached;
        void ClearAllBreakpoints();
		event TmExecutableStateChangeEventHandler StateChanged;
		ResourceDescriptorCollection GetResources();
	}
}
