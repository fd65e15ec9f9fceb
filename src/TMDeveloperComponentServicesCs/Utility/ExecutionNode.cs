using System;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMFramework.InstrumentIO;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// This 'node' class allows Test Sequences or Test Operation Results (driving data rows) to be used
    /// polymorphically in the user interface as the node's 'ExecutionObject'.  An assumption is that the
    /// execution object will implement the ISequenceTestApp interface, which provides methods and
    /// properties needed to retrieve the sequence information.  For result data, the sequence information
    /// plus the run state data comprise the full set of results to prepare the Report and populate the
    /// User Interface.
    /// </summary>
    public class ExecutionNode
    {
          /// <summary>
        /// Constructor for the ExecutionNode class.
        /// </summary>
        /// <param name="owner">Owning component for the specified task or result node.</param>
        /// <param name="name">Unique name for the task or result node.</param>
        /// <param name="displayName">Display name for the task or result node.</param>
        /// <param name="statusObject">Status reference object for the task or result node.</param>
        /// <param name="statusId">Status identifier for the node, corresponding to the operation the
        /// node represents.</param>
        public ExecutionNode(IComponent owner, string name, string displayName,
            object statusObject, string statusId)
        {
            this.Owner = owner;
            this.ExecutionObject = statusObject;
            this.StatusId = statusId;

            this.Name = name;
            this.DisplayName = displayName;
            // Start with an empty array rather than null, so HasInnerCollection can read Length
            // without a null check.
            this.InnerNodes = new ExecutionNode[0];
        }

        /// <summary>
        /// Flag determines if the node has sub-nodes or not.
        /// </summary>
        public bool HasInnerCollection
        {
            get
            {
                return this.InnerNodes.Length != 0;
            }
        }

        /// <summary>
        /// Get the set of inner nodes.
        /// </summary>
        public ExecutionNode[] InnerNodes { get; internal set; }
        private IRunInfoService m_runInfoService;
        private ITestStatusService m_testStatusService;
        private ITestStatusService TestStatusService
        {
            get
            {
                // Only a non-null service is cached, so while the lookup returns null it is
                // repeated on every access.
                if (this.m_testStatusService == null)
                {
                    this.m_testStatusService = this.GetService<ITestStatusService>();
                }
                return this.m_testStatusService;
            }
        }

        private IRunInfoService RunInfoService
        {
            get
            {
                // The same lazy lookup as TestStatusService: a null result is looked up again on
                // the next access.
                if (this.m_runInfoService == null)
                {
                    this.m_runInfoService = this.GetService<IRunInfoService>();
                }
                return this.m_runInfoService;
            }
        }

        private TService GetService<TService>() where TService : class
        {
            // A node wrapping a sequence item resolves services through the item's child
            // component, and any other node resolves them through its owner.
            Sequence.SequenceItem item = this.ExecutionObject as Sequence.SequenceItem;
            if (item != null)
            {
                return TmDefaultServiceProvider.GetService<TService>(item.Child);
            }
            else
            {
                return TmDefaultServiceProvider.GetService<TService>(this.Owner);
            }
        }

        /// <summary>
        /// Get the owning component.
        /// </summary>
        public IComponent Owner { get; private set; }

        /// <summary>
        /// Get the execution object.
        /// </summary>
        public object ExecutionObject { get; private set; }

        /// <summary>
        /// Get the name of this node.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Get the display name of this node.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Get the current 'Outcome' of this node.
        /// </summary>
        public Agilent.TMFramework.ComponentModel.Outcome Outcome
        {
            get
            {
                if (this.TestStatusService != null)
                {
                    // Status is always looked up by owner and status id, even when the service
                    // itself came from a sequence item's child.
                    return this.TestStatusService.GetStatus(this.Owner, this.StatusId);
                }
                else
                {
                    // With no status service available, the node reports NotRun instead of
                    // failing.
                    return Agilent.TMFramework.ComponentModel.Outcome.NotRun;
                }
            }
        }

        /// <summary>
        /// Get the Unique ID for this node.
        /// </summary>
        public string StatusId { get; private set; }

        /// <summary>
        /// Get the ID of the current execution run.
        /// </summary>
        public Guid RunId
        {
            get
            {
                return this.RunInfoService.RunId;
            }
        }

        /// <summary>
        /// Gets/Sets the Selection option for this node.
        /// </summary>
        public bool Selected
        {
            get
            {
                // A driving data row is checked first. Its Selected value wins over any other
                // interpretation of the execution object.
                var row = this.ExecutionObject as Data.DrivingData.Row;
                if (row != null)
                {
                    return row.Selected;
                }
                else
                {
                    var item = this.ExecutionObject as Sequence.SequenceItem;
                    if (item == null)
                    {
                        // An execution object that is neither a driving data row nor a sequence
                        // item always counts as selected.
                        return true;
                    }
                    else
                    {
                        return item.Selected;
                    }
                }
            }
            set
            {
                var row = this.ExecutionObject as Data.DrivingData.Row;
                if (row != null)
                {
                    row.Selected = value;
                }
                var item = this.ExecutionObject as Sequence.SequenceItem;
                if (item != null)
                {
                    item.Selected = value;
                }
                // Selection cascades recursively, so setting one node selects or clears its whole
                // subtree. The null check covers InnerNodes being assigned null through the
                // internal setter.
                if (this.InnerNodes != null && this.InnerNodes.Length > 0)
                {
                    foreach (var node in this.InnerNodes)
                    {
                        node.Selected = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Breakpoint option for this node.
        /// </summary>
        public bool BreakPoint
        {
            get
            {
                var row = this.ExecutionObject as Data.DrivingData.Row;
                if (row != null)
                {
                    return row.Breakpoint;
                }
                else
                {
                    var item = this.ExecutionObject as Sequence.SequenceItem;
                    if (item != null)
                    {
                        return item.Breakpoint;
                    }
                    else
                    {
                        // Other execution objects never report a breakpoint, and setting one on
                        // them has no effect.
                        return false;
                    }
                }
            }
            set
            {
                var row = this.ExecutionObject as Data.DrivingData.Row;
                if (row != null)
                {
                    row.Breakpoint = value;
                }
                // Unlike Selected, the breakpoint is not pushed down to inner nodes.
                var item = this.ExecutionObject as Sequence.SequenceItem;
                if (item != null)
                {
                    item.Breakpoint = value;
                }
            }
        }
    }
}
