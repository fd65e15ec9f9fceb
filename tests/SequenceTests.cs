/*
 * Runs tests, sequences and plans against a StandInHost and checks what they report: outcomes,
 * statuses stored under locator strings, item events, breakpoints, resource conditions and
 * execution nodes. PointsData is a two-row driving table. SweepTest loops over those rows, lets
 * its Measure delegate decide each point and counts every call in Calls. TwoTestPlan builds a
 * sequence of two SweepTests. SitedPlan gives each fact a fresh plan inside a container over the
 * host's service manager, and the host's statuses, configuration and conditions reach the
 * components through that container.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    /// <summary>
    /// Driving table with one double column Freq and two rows named p1 and p2; the row names appear
    /// in point status ids such as TM:/Sweep/PointsData[p1].
    /// </summary>
    public class PointsData : DrivingData
    {
        public PointsData()
        {
            // The column is added before the rows so each one-element value array has a column to
            // fill.
            Columns.Add("Freq", typeof(double));
            AddRow("p1", new object[] { 1e9 });
            AddRow("p2", new object[] { 2e9 });
        }
    }

    /// <summary>A test that measures each point of its driving data.</summary>
    public class SweepTest : Test
    {
        /// <summary>
        /// Each SweepTest owns its own table instance, so tests never share rows.
        /// </summary>
        private readonly PointsData m_points = new PointsData();
        /// <summary>
        /// Public field so each fact can swap in its own measurement; it receives the row and its
        /// index (0 for p1, 1 for p2) and by default passes every point.
        /// </summary>
        public Func<DrivingData.Row, int, Outcome> Measure = (row, i) => Outcome.Pass;
        /// <summary>
        /// Counts every measurement attempt, retries included; the retry and breakpoint facts
        /// compare against it.
        /// </summary>
        public int Calls;

        public PointsData Points { get { return m_points; } }

        protected override void UserRun()
        {
            base.UserRun();
            // Calls is incremented before Measure runs, so attempts that throw are still counted;
            // the looped result becomes the test's outcome, and one failing point makes the whole
            // test Fail.
            SetOutcome(LoopDrivingData(m_points, (row, i) => { Calls++; return Measure(row, i); }));
        }
    }

    /// <summary>A plan of two tests, T1 and T2, as a designer would generate it.</summary>
    public class TwoTestPlan : TestPlan
    {
        /// <summary>
        /// Static and mutable, but read only when CreateSequence runs, so a change affects only
        /// plans whose sequence is built afterwards.
        /// </summary>
        public static Outcome SecondOutcome = Outcome.Fail;

        protected override Sequence CreateSequence()
        {
            // The item names T1 and T2 become site names and keys in Items, while the locators
            // become the status ids the facts query.
            Sequence sequence = new Sequence { Locator = "TM:/Plan/Sequence" };
            Components.Add(sequence, "Sequence");
            sequence.Items.Add(new SweepTest { Locator = "TM:/Plan/T1" }, "T1");
            // Copied into a local so the lambda keeps the value from creation time rather than
            // reading the static field when it measures.
            Outcome second = SecondOutcome;
            sequence.Items.Add(new SweepTest { Locator = "TM:/Plan/T2", Measure = (row, i) => second }, "T2");
            return sequence;
        }
    }

    public class SequenceTests
    {
        /// <summary>
        /// Each call builds a new plan in a new TmContainer named Plan over the host's service
        /// manager, so runs from earlier in a fact leave no state on it.
        /// </summary>
        private static TwoTestPlan SitedPlan(StandInHost host)
        {
            TwoTestPlan plan = new TwoTestPlan();
            new TmContainer(host.ServiceManager).Add(plan, "Plan");
            return plan;
        }

        [Fact]
        public void TestLoopsItsDrivingDataAndRetriesErrors()
        {
            using (StandInHost host = new StandInHost())
            {
                // Index 0 passes and index 1 fails, so the test ends Fail while p1 is recorded as
                // Pass and p2 as Fail.
                SweepTest test = new SweepTest { Locator = "TM:/Sweep", Measure = (row, i) => i == 0 ? Outcome.Pass : Outcome.Fail };
                new TmContainer(host.ServiceManager).Add(test, "Sweep");
                test.Run();
                Assert.Equal(Outcome.Fail, test.Outcome);
                Assert.Equal(Outcome.Pass, host.Statuses.GetStatus(null, "TM:/Sweep/PointsData[p1]"));
                Assert.Equal(Outcome.Fail, host.Statuses.GetStatus(null, "TM:/Sweep/PointsData[p2]"));

                // Every attempt throws, which drives the retry path for both rows.
                SweepTest failing = new SweepTest { Locator = "TM:/Failing", Measure = (row, i) => { throw new InvalidOperationException("no signal"); } };
                new TmContainer(host.ServiceManager).Add(failing, "Failing");
                failing.Run();
                // Each of the two rows is tried once plus RetryCount more times; with a retry
                // count of 2, for example, Calls must be 2 × 3 = 6, and the test ends in Error.
                Assert.Equal(2 * (1 + new SweepTest.PolicyData(failing).RetryCount), failing.Calls);
                Assert.Equal(Outcome.Error, failing.Outcome);
            }
        }

        [Fact]
        public void PlanRunsItsSequenceInOrderAndHonoursSelection()
        {
            using (StandInHost host = new StandInHost())
            {
                TwoTestPlan plan = SitedPlan(host);
                Sequence sequence = plan.ActiveSequence;
                List<string> started = new List<string>(), completed = new List<string>();
                // The handlers record the sender's site name, which lets the fact check both the
                // order of the items and that each one started and completed.
                sequence.NotifyItemRunStart += (s, e) => started.Add(((IComponent)s).Site.Name);
                sequence.NotifyItemRunComplete += (s, e) => completed.Add(((IComponent)s).Site.Name);

                sequence.Run();
                Assert.Equal(new[] { "T1", "T2" }, started);
                Assert.Equal(new[] { "T1", "T2" }, completed);
                // T1 passes and T2 returns SecondOutcome (Fail by default), so the sequence as a
                // whole fails.
                Assert.Equal(Outcome.Fail, sequence.Outcome);
                Assert.Equal(Outcome.Pass, host.Statuses.GetStatus(null, "TM:/Plan/T1"));
                Assert.Equal(Outcome.Fail, host.Statuses.GetStatus(null, "TM:/Plan/T2"));

                // A second, separate plan: with T2 deselected only T1 runs, so the sequence passes
                // and T2 stays NotRun.
                TwoTestPlan second = SitedPlan(host);
                second.ActiveSequence.Items["T2"].Selected = false;
                second.ActiveSequence.Run();
                Assert.Equal(Outcome.Pass, second.ActiveSequence.Outcome);
                Assert.Equal(Outcome.NotRun, ((Test)second.ActiveSequence.Items["T2"].Child).Outcome);
            }
        }

        [Fact]
        public void ItemBreakpointsAndSteppingStopTheRunUntilResumed()
        {
            using (StandInHost host = new StandInHost())
            {
                // The sequence is sited on its own without a plan, and its items are added
                // directly.
                Sequence sequence = new Sequence { Locator = "TM:/Bench/Sequence" };
                new TmContainer(host.ServiceManager).Add(sequence, "Sequence");
                SweepTest first = new SweepTest { Locator = "TM:/Bench/T1" }, second = new SweepTest { Locator = "TM:/Bench/T2", Measure = (row, i) => Outcome.Fail };
                sequence.Items.Add(first, "T1");
                // Add returns the new item, so the breakpoint is set on T2's item.
                sequence.Items.Add(second, "T2").Breakpoint = true;
                ISequenceRuntime runtime = sequence;
                AutoResetEvent broke = new AutoResetEvent(false);
                runtime.BreakPointReached += (s, e) => broke.Set();
                // Breakpoints are not yet enabled in configuration, so this run finishes without
                // stopping, and calls keeps T2's count from one full run.
                sequence.Run();
                Assert.False(broke.WaitOne(0));
                int calls = second.Calls;

                ((IConfigurationDataService)host.ServiceManager.GetService(typeof(IConfigurationDataService))).SetData(null, "Application.BreakPointsEnabled", true);
                // The run blocks at the breakpoint now that the setting is enabled, so it goes on
                // its own thread while this thread waits on the event.
                Thread run = new Thread(() => sequence.Run());
                run.Start();
                // The five-second timeouts make a missed break fail the fact instead of hanging
                // it.
                Assert.True(broke.WaitOne(5000));
                Assert.Equal(TmExecutableState.Paused, runtime.State);
                // T1 has run twice over two rows, giving 4, while T2 still shows only the first
                // run's count, so the pause comes before T2 measures anything.
                Assert.Equal(new[] { 4, calls }, new[] { first.Calls, second.Calls });
                // Step stops at another break, and T2's count is still unchanged at that point.
                runtime.Step();
                Assert.True(broke.WaitOne(5000));
                Assert.Equal(calls, second.Calls);
                // Resume lets T2 finish; its count doubles only after Join confirms the run thread
                // has ended.
                runtime.Resume();
                Assert.True(run.Join(5000));
                Assert.Equal(2 * calls, second.Calls);
                Assert.Equal(Outcome.Fail, sequence.Outcome);
            }
        }

        [Fact]
        public void ExpiredCalibrationMakesTheTestInvalid()
        {
            using (StandInHost host = new StandInHost())
            {
                TwoTestPlan plan = SitedPlan(host);
                // T1's status id is the key under which the resource condition is attached.
                string t1 = plan.ActiveSequence.Items["T1"].StatusId;
                // The condition maps status ids to resource states; here T1's Dmm binding is
                // incomplete with reason ExpiredCalibration, so T1 is expected to be Invalid while
                // T2 still gets its own Fail.
                host.Environment.Conditions.SetCondition("TestPlanResourceStatus", new Dictionary<string, ReadOnlyCollection<ResourceStatusInfo>>
                {
                    { t1, new ReadOnlyCollection<ResourceStatusInfo>(new[] { new ResourceStatusInfo("Dmm", ResourceStatus.IncompleteBinding, new[] { "ExpiredCalibration" }) }) }
                });
                plan.ActiveSequence.Run();
                Assert.Equal(PrimaryOutcome.Invalid, host.Statuses.GetStatus(null, t1).PrimaryOutcome);
                Assert.Equal(Outcome.Fail, host.Statuses.GetStatus(null, "TM:/Plan/T2"));
            }
        }

        [Fact]
        public void ExecutionNodesWriteThroughToTheItems()
        {
            using (StandInHost host = new StandInHost())
            {
                TwoTestPlan plan = SitedPlan(host);
                plan.ActiveSequence.Run();
                // The call yields exactly one node, for the sequence; its inner nodes are named
                // after the items, and T2's node in turn has one inner node for each driving row.
                ExecutionNode sequenceNode = ((ITestPlanRuntime)plan).GetExecutionNodes(true, true).Single();
                Assert.Equal(new[] { "T1", "T2" }, sequenceNode.InnerNodes.Select(n => n.Name));
                Assert.Equal(Outcome.Fail, sequenceNode.InnerNodes[1].Outcome);

                // Node properties write straight through to the sequence items, which the next
                // assertions read back.
                sequenceNode.InnerNodes[0].Selected = false;
                sequenceNode.InnerNodes[1].BreakPoint = true;
                Assert.False(plan.ActiveSequence.Items["T1"].Selected);
                Assert.True(plan.ActiveSequence.Items["T2"].Breakpoint);
                Assert.Equal(new[] { "p1", "p2" }, sequenceNode.InnerNodes[1].InnerNodes.Select(n => n.Name));
            }
        }
    }
}
