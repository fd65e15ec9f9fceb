/*
 * Exercises the component model through xUnit facts, with parallel test runs turned off for the
 * whole assembly. Module publishes its inherited Components container so a test can attach a
 * child. Step is an executable whose replaceable Body delegate decides the outcome at run time,
 * and whose Check call gives pause and stop requests a place to reach the running thread. Facts
 * that need services open a StandInHost for their duration, drive components through state
 * transitions, and assert the resulting states, outcomes, result records and exceptions. RoundTrip
 * binary-serializes a value and reads it back, and the data tests reuse it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMFramework.ComponentModel.Services.Data;
using Agilent.TMFramework.ComponentModel.StateMachine;
using Agilent.TMFramework.ComponentModel.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    /// <summary>
    /// Derives only to expose the inherited Components container, which the lifecycle test uses to
    /// attach a child component.
    /// </summary>
    public class Module : TmComponent
    {
        public new IContainer Components { get { return base.Components; } }
    }

    /// <summary>
    /// The Author value ends up in the step's result records under the key Author, as
    /// RunSetsTheOutcomeAndPublishesIt asserts.
    /// </summary>
    [Author("Ann Author"), Keywords("dmm", "dc")]
    public class Step : TmExecutable
    {
        /// <summary>
        /// Defaults to Pass. Tests replace it with a body that throws, returns null, or loops on
        /// Check.
        /// </summary>
        public Func<Step, Outcome> Body = s => Outcome.Pass;
        /// <summary>
        /// The threaded tests call this on every loop pass, so a pause blocks the body here and a
        /// stop ends the run with outcome Abort.
        /// </summary>
        public void Check() { PauseService.Check(this); }
        protected override void UserRun()
        {
            Outcome outcome = Body(this);
            // A null outcome skips SetOutcome, and the empty step in
            // RunSetsTheOutcomeAndPublishesIt then ends as Complete.
            if (outcome != null) SetOutcome(outcome);
        }

        /// <summary>
        /// RetryCount is read by name through GetPolicy on every access. It returns the
        /// DefaultValue of 3 until configuration data sets Step.RetryCount, as
        /// PoliciesFallBackToTheirDefaults shows with 3 and then 5.
        /// </summary>
        public class PolicyData : Agilent.TMDeveloper.ComponentModel.Utility.PolicyData
        {
            public PolicyData(object owner) : base(owner) { }

            [DefaultValue(3)]
            public int RetryCount { get { return (int)GetPolicy("RetryCount"); } }
        }
    }

    public class CoreTests
    {
        [Fact]
        public void ComponentAndChildGoThroughTheirLifeCycle()
        {
            using (new StandInHost())
            {
                Module module = new Module();
                Module child = new Module();
                module.Components.Add(child, "Child");
                // The starting state is captured before subscribing, so the joined list asserted
                // below begins with UnAssembled.
                List<TmComponentState> states = new List<TmComponentState> { module.State };
                module.StateChanged += (s, e) => states.Add(e.State);

                // Setup on the parent also carries the child to Setup, which is checked right
                // after.
                module.Assemble();
                module.Setup();
                Assert.Equal(TmComponentState.Setup, child.State);
                module.Cleanup();
                Assert.Equal("UnAssembled Assembling Assembled Settingup Setup Cleaningup Cleanedup", string.Join(" ", states));
                Assert.Equal(TmComponentState.Cleanedup, child.State);

                // Clear takes a cleaned-up component back to Assembled, not to UnAssembled.
                module.Clear();
                Assert.Equal(TmComponentState.Assembled, module.State);
            }
        }

        [Fact]
        public void SetupFromErrorIsRefused()
        {
            using (new StandInHost())
            {
                Step step = new Step { Body = s => { throw new InvalidOperationException("boom"); } };
                // The body's exception propagates out of Run, leaving both the state and the
                // outcome at Error.
                Assert.Throws<InvalidOperationException>(() => step.Run());
                Assert.Equal(TmExecutableState.Error, step.State);
                Assert.Equal(Outcome.Error, step.Outcome);
                // Setup is not an allowed transition from the Error state.
                Assert.Throws<InvalidStateTransitionException>(() => step.Setup());
            }
        }

        [Fact]
        public void RunSetsTheOutcomeAndPublishesIt()
        {
            using (StandInHost host = new StandInHost())
            {
                Step step = new Step();
                step.Run();
                // A single Run call walks the step through to Cleanedup.
                Assert.Equal(TmExecutableState.Cleanedup, step.State);
                Assert.Equal(Outcome.Pass, step.Outcome);
                // The host collects result records per component. One record carries the Pass
                // outcome and is marked published, and another carries the Author attribute value.
                List<ResultRecord> records = host.Results.RecordsOf(step).ToList();
                Assert.Contains(records, r => Equals(r["Outcome"], Outcome.Pass) && r.Published);
                Assert.Contains(records, r => (string)r["Author"] == "Ann Author");

                Step empty = new Step { Body = s => null };
                empty.Run();
                Assert.Equal(Outcome.Complete, empty.Outcome);
            }
        }

        [Fact]
        public void StopFromAnotherThreadAbortsTheRun()
        {
            using (new StandInHost())
            {
                // Set from inside Body, so Stop is not issued before the body has started.
                ManualResetEvent running = new ManualResetEvent(false);
                Step step = new Step
                {
                    Body = s =>
                    {
                        running.Set();
                        // Up to 500 passes of 10 ms, about five seconds, so the body is still
                        // looping when Stop arrives.
                        for (int i = 0; i < 500; i++) { s.Check(); Thread.Sleep(10); }
                        return Outcome.Pass;
                    }
                };
                Thread runner = new Thread(step.Run);
                runner.Start();
                Assert.True(running.WaitOne(5000));
                step.Stop();
                // Join with a timeout makes a run that fails to stop fail the test instead of
                // hanging it.
                Assert.True(runner.Join(5000));
                Assert.Equal(Outcome.Abort, step.Outcome);
            }
        }

        [Fact]
        public void PauseWaitsForResumeAndAStoppedProviderRefusesChecks()
        {
            using (new StandInHost())
            {
                ManualResetEvent running = new ManualResetEvent(false);
                int passes = 0;
                Step step = new Step
                {
                    Body = s =>
                    {
                        running.Set();
                        // Interlocked is used because the test thread reads passes while the
                        // runner thread increments it.
                        for (int i = 0; i < 20; i++) { s.Check(); Interlocked.Increment(ref passes); Thread.Sleep(10); }
                        return Outcome.Pass;
                    }
                };
                Thread runner = new Thread(step.Run);
                runner.Start();
                Assert.True(running.WaitOne(5000));
                // After pausing, the test waits 200 ms for the runner to block at a Check and then
                // another 200 ms. An unchanged count shows the body made no progress while paused.
                step.Pause();
                Thread.Sleep(200);
                int paused = passes;
                Thread.Sleep(200);
                Assert.Equal(paused, passes);
                step.Resume();
                // Twenty passes of 10 ms let the resumed body finish well within the join timeout.
                Assert.True(runner.Join(5000));
                Assert.Equal(Outcome.Pass, step.Outcome);
            }

            // This provider is used directly, outside any host.
            PauseProvider provider = new PauseProvider();
            provider.Pause();
            provider.ThreadAcknowledged(Thread.CurrentThread);
            Assert.True(provider.IsPaused);
            provider.Resume();
            Assert.False(provider.IsPaused);
            provider.Stop();
            // After Stop, Check throws StoppedException for any object passed in.
            Assert.Throws<StoppedException>(() => provider.Check(new object()));
        }

        [Fact]
        public void TestStatusesAreSetClearedAndSerialized()
        {
            TestStatusProvider provider = new TestStatusProvider();
            List<string> changed = new List<string>();
            provider.TestStatusChanged += (s, e) => changed.Add(e.TestStatusKey);
            // The owner argument is null throughout. The keys are field paths under TM:/P.
            provider.SetStatus(null, "TM:/P/T1", Outcome.Pass);
            provider.SetStatus(null, "TM:/P/T2", Outcome.Indeterminate);
            provider.SetStatus(null, "TM:/P/T3", new Outcome(PrimaryOutcome.Invalid));
            // Each SetStatus raises TestStatusChanged once, in call order, with its own key.
            Assert.Equal(new[] { "TM:/P/T1", "TM:/P/T2", "TM:/P/T3" }, changed);
            Assert.Equal(Outcome.Pass, provider.GetStatus(null, "TM:/P/T1"));

            XmlDocument document = new XmlDocument();
            // The snapshot is built with the given document and kept so it can be restored after
            // the clear.
            XmlNode saved = (XmlNode)provider.Serialize(null, document);
            // Clearing TM:/P with true also clears the keys below it, so T1 then reads NotRun.
            provider.ClearStatus(null, "TM:/P", true);
            Assert.Equal(Outcome.NotRun, provider.GetStatus(null, "TM:/P/T1"));

            // Restoring the snapshot brings back all three statuses, including the Outcome built
            // from PrimaryOutcome.Invalid.
            provider.Deserialize(null, saved);
            Assert.Equal(Outcome.Pass, provider.GetStatus(null, "TM:/P/T1"));
            Assert.Equal(Outcome.Indeterminate, provider.GetStatus(null, "TM:/P/T2"));
            Assert.Equal(new Outcome(PrimaryOutcome.Invalid), provider.GetStatus(null, "TM:/P/T3"));
        }

        [Fact]
        public void RunInformationTracksTheFieldPath()
        {
            // The root path is TM:/ followed by the plan name.
            RunInfoProvider runInfo = new RunInfoProvider(new Component(), "Plan1");
            Assert.Equal("TM:/Plan1", runInfo.RootFieldPath);
            runInfo.Push("Test1");
            // Pushing 3 with true appends it as the index [3] on the current segment instead of
            // adding a new segment. Pop then returns the path without it.
            Assert.Equal("TM:/Plan1/Test1[3]", runInfo.Push("3", true));
            Assert.Equal("TM:/Plan1/Test1", runInfo.Pop());
            // Ending a timing named Setup that was never started here throws
            // ResultsInfoTrackingException.
            Assert.Throws<ResultsInfoTrackingException>(() => runInfo.EndTiming("Setup"));
        }

        [Fact]
        public void ServiceManagerServesConfigurationDataToSitedComponents()
        {
            using (BaseServiceManager manager = new BaseServiceManager())
            {
                // The manager answers the configuration data service with a
                // ConfigurationDataManager.
                Assert.IsType<ConfigurationDataManager>(manager.GetService(typeof(IConfigurationDataService)));
                TmContainer container = new TmContainer(manager);
                Module module = new Module();
                // Adding the module to a container built on the manager sites it under the given
                // name. The site returns the very instance the manager serves.
                container.Add(module, "T1");
                Assert.Equal("T1", module.Site.Name);
                Assert.Same(manager.GetService(typeof(IConfigurationDataService)), module.Site.GetService(typeof(IConfigurationDataService)));
            }
        }

        [Fact]
        public void ConfigurationDataReadsAppConfigAndKeepsWhatIsSet()
        {
            using (BaseServiceManager manager = new BaseServiceManager())
            {
                IConfigurationDataService data = (IConfigurationDataService)manager.GetService(typeof(IConfigurationDataService));
                // Keys under appSettings/ come from the test's app config, which must hold Station
                // with the value S1. A missing key yields the default that was passed in.
                Assert.Equal("S1", data.GetData(null, "appSettings/Station", "none"));
                Assert.Equal("none", data.GetData(null, "appSettings/Missing", "none"));
                data.SetData(null, "Bench", "B7");
                Assert.Equal("B7", data.GetData(null, "Bench", "none"));
                // With an empty prefix, the listing holds both the Bench key set here and the
                // Station key from the app config.
                System.Collections.IDictionary all = ((ConfigurationDataManager)data).ListData(string.Empty, true);
                Assert.Contains(all.Keys.Cast<object>(), k => k.ToString().Contains("Bench"));
                Assert.Contains(all.Keys.Cast<object>(), k => k.ToString().Contains("Station"));

                ConfigurationDataManager configuration = (ConfigurationDataManager)data;
                // The existing InMemoryAdapter can be registered again under a second name, but
                // adding another adapter under the taken name Memory throws.
                configuration.Adapters.Add(configuration.Adapters["InMemoryAdapter"], "Memory");
                Assert.NotNull(configuration.Adapters["Memory"]);
                Assert.Throws<Exception>(() => configuration.Adapters.Add(new ConfigurationDataAppConfigFileAdapter(), "Memory"));
            }
        }

        [Fact]
        public void PoliciesFallBackToTheirDefaults()
        {
            using (StandInHost host = new StandInHost())
            {
                Step step = new Step();
                Step.PolicyData policies = new Step.PolicyData(step);
                Assert.Equal(3, policies.RetryCount);
                ((IConfigurationDataService)host.ServiceManager.GetService(typeof(IConfigurationDataService))).SetData(null, "Step.RetryCount", 5);
                Assert.Equal(5, policies.RetryCount);
                Assert.NotNull(Agilent.TMDeveloper.ComponentModel.Utility.PolicyData.GetAllPolicies(policies)["RetryCount"]);
            }
        }

        [Fact]
        public void TraceSwitchesAndEntriesFormat()
        {
            // TestSwitch is static, so this level stays in effect for later tests in the same
            // process.
            TmTraceSwitch.TestSwitch.Level = TmTraceLevel.Info;
            Assert.True(TmTraceSwitch.TestSwitch.TraceInfo);
            Assert.False(TmTraceSwitch.TestSwitch.TraceVerbose);
            Assert.Contains("value 42", new TmTraceEntry(this, TmTraceLevel.Info, "value {0}", 42).Message);
            // Braces inside a formatted argument come back after a binary round trip as the
            // literal text value {x}.
            Assert.Equal("value {x}", RoundTrip(new TmTraceEntry(this, TmTraceLevel.Info, "value {0}", "{x}")).Message);
        }

        [Fact]
        public void ExceptionsCarryTheirContext()
        {
            try
            {
                throw new TmException("boom");
            }
            catch (TmException e)
            {
                // The three-string form wraps the message in the prefix and suffix and adds the
                // third string to the stack trace. That stack trace text survives binary
                // serialization.
                e.AddContext("[pre] ", " [post]", "at Step1");
                Assert.Equal("[pre] boom [post]", e.Message);
                Assert.Contains("at Step1", e.StackTrace);
                Assert.Contains("at Step1", RoundTrip(e).StackTrace);
            }

            TmException unthrown = new TmException("later");
            // The one-string form adds its text to the stack trace of an exception that was never
            // thrown.
            unthrown.AddContext("at Step2");
            Assert.Contains("at Step2", unthrown.StackTrace);
        }

        /// <summary>
        /// Serializes with BinaryFormatter into memory and deserializes the result as a new object
        /// graph of the same type. The value's type must be serializable. DataTests also uses this
        /// helper.
        /// </summary>
        internal static T RoundTrip<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, value);
                // The stream is rewound because Deserialize reads from the current position, which
                // is otherwise at the end.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void TransitionRoutesResolveByName()
        {
            // Each step name must resolve to a transition on the given interface type. An unknown
            // name throws StateMachineException during construction.
            TransitionPath path = new TransitionPath(900, new[] { "Setup" }, typeof(ITmComponent));
            Assert.Equal("Setup", path.TransitionPaths.Single().Name);
            Assert.Throws<StateMachineException>(() => new TransitionPath(900, new[] { "NoSuchStep" }, typeof(ITmComponent)));
        }

        [Fact]
        public void FileCrawlerListsNewestFirstUntilTold()
        {
            // A uniquely named temporary folder keeps runs apart, and the finally block deletes
            // it.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "old.xml"), "<a/>");
                // Backdating old.xml by a day makes the newest-first order deterministic.
                File.SetLastWriteTime(Path.Combine(folder, "old.xml"), DateTime.Now.AddDays(-1));
                File.WriteAllText(Path.Combine(folder, "new.xml"), "<a/>");
                File.WriteAllText(Path.Combine(folder, "other.txt"), "");
                List<string> found = new List<string>();
                // Only .xml files are passed to the callback, and returning true keeps the crawl
                // going.
                new FileSystemCrawler().Crawl(new[] { folder }, new[] { ".xml" }, f => { found.Add(f.Name); return true; });
                Assert.Equal(new[] { "new.xml", "old.xml" }, found);
                found.Clear();
                // Returning false stops the crawl after the first, newest file.
                new FileSystemCrawler().Crawl(new[] { folder }, new[] { ".xml" }, f => { found.Add(f.Name); return false; });
                Assert.Equal(new[] { "new.xml" }, found);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
