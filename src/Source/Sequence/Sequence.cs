using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// The ordered list of tests that a <see cref="TestPlan"/> runs. Each test is a child component of the
	/// sequence held by a <see cref="SequenceItem"/>; a run runs each enabled, selected item in order.
	/// </summary>
	[TmComponentCategory("Sequence")]
	public class Sequence : TmExecutable, ISequenceRuntime
	{
		#region Nested types
		/// <summary>
		/// Represents the method that handles a change of a <see cref="SequenceItem"/>; the sender is the item.
		/// </summary>
		public delegate void SequenceItemChangeEventHandler(object sender, EventArgs e);

		/// <summary>
		/// A test of the sequence and how it is to run.
		/// </summary>
		public class SequenceItem
		{
			private readonly Sequence m_owner;
			private bool m_selected = true;
			private bool m_breakpoint;
			private bool? m_runtimeEnableOverride;

			internal SequenceItem(Sequence owner, IComponent child)
			{
				m_owner = owner;
				Child = child;
				Enabled = true;
			}

			/// <summary>Gets the test that the item runs.</summary>
			public IComponent Child { get; private set; }

			/// <summary>Gets or sets whether the item is enabled by design.</summary>
			public bool Enabled { get; set; }

			/// <summary>Gets the key of the item's test status: the locator of its test.</summary>
			public string StatusId
			{
				get
				{
					ITmComponent component = Child as ITmComponent;
					return component != null ? component.Locator : Child.Site.Name;
				}
			}

			/// <summary>Gets or sets whether the item is selected to run.</summary>
			public bool Selected
			{
				get { return m_selected; }
				set { m_selected = value; m_owner.OnSequenceItemChanged(this); }
			}

			/// <summary>Gets or sets whether the run pauses before the item.</summary>
			public bool Breakpoint
			{
				get { return m_breakpoint; }
				set { m_breakpoint = value; m_owner.OnSequenceItemChanged(this); }
			}

			/// <summary>Sets the enabled state that replaces the designed one at run time; null to use the designed one.</summary>
			public bool? RuntimeEnableOverride
			{
				get { return m_runtimeEnableOverride; }
				set { m_runtimeEnableOverride = value; m_owner.OnSequenceItemChanged(this); }
			}

			/// <summary>
			/// Gets whether the item is enabled: its run time override when set, otherwise its designed state.
			/// </summary>
			/// <param name="evaluate">Whether to evaluate the enabled state anew; the designed state needs no evaluation.</param>
			public bool IsEnabled(bool evaluate)
			{
				return m_runtimeEnableOverride ?? Enabled;
			}
		}

		/// <summary>
		/// The ordered items of a sequence.
		/// </summary>
		public class SequenceItemCollection : IEnumerable<SequenceItem>
		{
			private readonly Sequence m_owner;
			private readonly List<SequenceItem> m_items = new List<SequenceItem>();

			internal SequenceItemCollection(Sequence owner)
			{
				m_owner = owner;
			}

			/// <summary>Gets the number of items.</summary>
			public int Count
			{
				get { return m_items.Count; }
			}

			/// <summary>Gets the item at an index.</summary>
			public SequenceItem this[int index]
			{
				get { return m_items[index]; }
			}

			/// <summary>Gets the item whose test has the given name, or null.</summary>
			public SequenceItem this[string testId]
			{
				get { return m_items.FirstOrDefault(i => i.Child.Site != null && i.Child.Site.Name == testId); }
			}

			/// <summary>
			/// Adds a test to the end of the sequence, as a child component of the sequence with the given name.
			/// </summary>
			/// <returns>The item of the test.</returns>
			public SequenceItem Add(IComponent child, string name)
			{
				m_owner.Components.Add(child, name);
				SequenceItem item = new SequenceItem(m_owner, child);
				m_items.Add(item);
				return item;
			}

			/// <summary>Gets the index of an item, or -1.</summary>
			public int IndexOf(SequenceItem item)
			{
				return m_items.IndexOf(item);
			}

			/// <summary>Moves the item at one index to another.</summary>
			public void ReArrange(int fromIndex, int toIndex)
			{
				SequenceItem item = m_items[fromIndex];
				m_items.RemoveAt(fromIndex);
				m_items.Insert(Math.Min(toIndex, m_items.Count), item);
				m_owner.OnSequenceItemChanged(item);
			}

			public IEnumerator<SequenceItem> GetEnumerator()
			{
				return m_items.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
		#endregion

		private readonly SequenceItemCollection m_items;
		private EventHandler m_breakPointReached;

		/// <summary>
		/// Creates an empty sequence.
		/// </summary>
		public Sequence()
		{
			m_items = new SequenceItemCollection(this);
		}

		/// <summary>Raised before an item's test runs; the sender is the test.</summary>
		public event EventHandler NotifyItemRunStart;

		/// <summary>Raised after an item's test has run; the sender is the test.</summary>
		public event EventHandler NotifyItemRunComplete;

		/// <summary>Raised when an item is selected, enabled, moved or given a breakpoint; the sender is the item.</summary>
		public event SequenceItemChangeEventHandler SequenceItemChanged;

		/// <summary>Gets the items of the sequence in run order.</summary>
		public SequenceItemCollection Items
		{
			get { return m_items; }
		}

		/// <summary>Gets or sets the name of the test plan (variant) that runs the sequence.</summary>
		public string TestPlanVariantName { get; set; }

		/// <summary>Gets the tests of the items that are enabled and selected.</summary>
		public IEnumerable<IComponent> GetEnabledSelectedChildComponents()
		{
			return m_items.Where(i => i.IsEnabled(false) && i.Selected).Select(i => i.Child).ToList();
		}

		/// <summary>
		/// Makes the items' order as configured so far their designed order, from which later configuration moves them.
		/// The sequence keeps no other designed order, so the items stay where they are.
		/// </summary>
		public void ResetrDesignedOrdinals()
		{
		}

		/// <summary>
		/// Runs the test of each enabled, selected item in order; the outcome accumulates theirs.
		/// </summary>
		protected override void UserRun()
		{
			base.UserRun();
			Outcome outcome = null;
			foreach (SequenceItem item in m_items.ToArray())
			{
				ITmExecutable test = item.Child as ITmExecutable;
				if (test == null || !item.IsEnabled(true) || !item.Selected)
				{
					continue;
				}
				if (PauseService != null)
				{
					// Check if we should break before running this item.
					PauseService.BreakCheck(this, item.Breakpoint);
					PauseService.Check(this);
				}
				if (NotifyItemRunStart != null)
				{
					NotifyItemRunStart(test, EventArgs.Empty);
				}
				test.Run();
				outcome = outcome == null ? test.Outcome : outcome.Accumulate(test.Outcome);
				if (NotifyItemRunComplete != null)
				{
					NotifyItemRunComplete(test, EventArgs.Empty);
				}
			}
			if (outcome != null)
			{
				SetOutcome(outcome);
			}
		}

		/// <summary>
		/// Called when a breakpoint has been reached; raises <see cref="ISequenceRuntime.BreakPointReached"/>.
		/// </summary>
		protected override void m_pauseProvider_BreakPointReached(object sender, EventArgs e)
		{
			base.m_pauseProvider_BreakPointReached(sender, e);
			if (m_breakPointReached != null)
			{
				m_breakPointReached(sender, e);
			}
		}

		private void OnSequenceItemChanged(SequenceItem item)
		{
			if (SequenceItemChanged != null)
			{
				SequenceItemChanged(item, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets one execution node for each item, holding the nodes of its test.
		/// </summary>
		protected virtual ExecutionNode[] GetExecutionNodes(bool evaluateEnabled, bool refresh)
		{
			List<ExecutionNode> nodes = new List<ExecutionNode>();
			foreach (SequenceItem item in m_items)
			{
				if (evaluateEnabled && !item.IsEnabled(true))
				{
					continue;
				}
				TmComponent component = item.Child as TmComponent;
				ExecutionNode node = new ExecutionNode(this, item.Child.Site.Name, component != null ? component.ReportingName : item.Child.Site.Name, item, item.StatusId);
				ITestRuntime test = item.Child as ITestRuntime;
				if (test != null)
				{
					node.InnerNodes = test.GetExecutionNodes(evaluateEnabled, refresh);
				}
				nodes.Add(node);
			}
			return nodes.ToArray();
		}

		#region ISequenceRuntime
		ExecutionNode[] ISequenceRuntime.ExecutionNodes
		{
			get { return GetExecutionNodes(true, false); }
		}

		ExecutionNode[] ISequenceRuntime.GetExecutionNodes(bool evaluateEnabled, bool refresh)
		{
			return GetExecutionNodes(evaluateEnabled, refresh);
		}

		void ISequenceRuntime.Step()
		{
			PauseProvider pauseService = PauseService as PauseProvider;
			if (pauseService != null)
			{
				pauseService.IsStepping = true;
				pauseService.Step();
			}
		}

		event EventHandler ISequenceRuntime.BreakPointReached
		{
			add { m_breakPointReached += value; }
			remove { m_breakPointReached -= value; }
		}

		void ISequenceRuntime.ClearAllBreakpoints()
		{
			foreach (SequenceItem item in m_items)
			{
				item.Breakpoint = false;
			}
		}
		#endregion
	}
}
