/*
 * Defines runtime control contracts for a sequence and for a Test Plan. Both extend ITmRuntime and
 * repeat the same stop, pause, abort, resume and step commands, together with the state property
 * and events. The Sequence alias makes Sequence.SequenceItemCollection and the item-change handler
 * resolve to the Utility type.
 */
using System;

using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Sequence = Agilent.TMDeveloper.ComponentModel.Utility.Sequence;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>Runtime control of a sequence</summary>
    public interface ISequenceRuntime : ITmRuntime
    {
        Sequence.SequenceItemCollection Items { get; }

        /// <summary>
        /// The Obsolete attribute has no error flag, so uses of ExecutionNodes compile with only a
        /// warning. GetExecutionNodes takes explicit flags for evaluating enabled state and for
        /// refreshing.
        /// </summary>
        [Obsolete("Use GetExecutionNodes methd")]
        ExecutionNode[] ExecutionNodes { get; }

        ExecutionNode[] GetExecutionNodes(bool evaluateEnabled, bool refresh);

        TmExecutableState State { get; }

        void Stop();
        void Pause();
        void Abort();
        void Resume();
        void Step();

        event EventHandler BreakPointReached;

        void ClearAllBreakpoints();

        event TmExecutableStateChangeEventHandler StateChanged;

        event Sequence.SequenceItemChangeEventHandler SequenceItemChanged;
    }

    /// <summary>Runtime control of a Test Plan</summary>
    public interface ITestPlanRuntime : ITmRuntime
    {
        [Obsolete("Use GetExecutionNodes methd")]
        ExecutionNode[] ExecutionNodes { get; }

        ExecutionNode[] GetExecutionNodes(bool evaluateEnabled, bool refresh);

        TmExecutableState State { get; }

        void Stop();
        void Pause();
        void Abort();
        void Resume();
        void Step();

        event EventHandler BreakPointReached;

        event TmExecutableStateChangeEventHandler StateChanged;

        ResourceDescriptorCollection GetResources();
        ResourceDescriptorCollection GetResources(bool excludeDisabled, bool excludeUnselected);
        ResourceDescriptor GetResource(string resourceId);
    }
}
