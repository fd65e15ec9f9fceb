/*
 * Tests the connection model that routes instrument ports to a unit under test: paths with named
 * ends, the element chains between them, prompts chosen by asset filters, states with their
 * transitions, exclusions between paths that share an end, XML serialization and module status
 * reporting. The small classes at the top give concrete forms of the abstract types. They are a
 * two-end path, a module whose paths come from a public array, a path collection that creates
 * two-end paths, and a measurement module that exposes its connection check. Several tests run
 * inside a StandInHost, whose asset descriptors, filters, service manager and environment
 * conditions the code under test reads; each host is disposed by its using block.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    /// <summary>
    /// Concrete path that keeps its two ends under the keys "In" and "Out". The parameterless form
    /// builds path "P" from DMM1 HI to UUT J1, and the round-trip test expects that name back.
    /// </summary>
    public class TwoEndPath : Path
    {
        /// <summary>
        /// A field initializer runs before the base constructor in C#, so Ends is already non-null
        /// if the base constructor reads it.
        /// </summary>
        private readonly PathEndCollection m_ends = new PathEndCollection();

        public TwoEndPath() : this("P", new PathEnd("DMM1", "HI"), new PathEnd("UUT", "J1")) { }

        public TwoEndPath(string name, PathEnd input, PathEnd output) : base(name)
        {
            // These keys are the ones the In and Out properties and the tests' GetAssets("In",
            // "Out") calls look up.
            m_ends.Add("In", input);
            m_ends.Add("Out", output);
        }

        public override PathEndCollection Ends { get { return m_ends; } }
        /// <summary>
        /// Ends are fixed at construction; the empty setters leave them as they are.
        /// </summary>
        public PathEnd In { get { return m_ends["In"]; } set { } }
        public PathEnd Out { get { return m_ends["Out"]; } set { } }

        /// <summary>
        /// The copy is rebuilt from the name and the two ends only, through the same constructor.
        /// </summary>
        public override Path Clone()
        {
            return new TwoEndPath(Name, In, Out);
        }
    }

    /// <summary>
    /// Module whose path list is whatever the public Paths array holds, empty by default; Clone
    /// hands a fresh Bench to the base CopyTo to fill.
    /// </summary>
    public class Bench : ConnectionModule
    {
        public Path[] Paths = new Path[0];
        public override Path[] GetPaths() { return Paths; }
        public override ConnectionModule Clone() { return CopyTo(new Bench()); }
    }

    public class BenchPaths : PathCollection
    {
        public BenchPaths(ConnectionModule module) : base(module) { }

        /// <summary>
        /// Add hook of the collection: it creates a default two-end path, stores it through the
        /// non-generic IList interface and returns it to the caller of Add.
        /// </summary>
        protected override Path InternalAdd()
        {
            Path path = new TwoEndPath();
            ((System.Collections.IList)this).Add(path);
            return path;
        }
    }

    public class Dmm : MeasurementModule
    {
        /// <summary>
        /// Makes the protected non-existence check callable from a test, so a failed module can be
        /// passed in directly.
        /// </summary>
        public void Check(IConnection connection) { HandleConnectionNonExistance(connection); }
    }

    public class ConnectionTests
    {
        [Fact]
        public void PathsWireTheirAssetsBetweenTheirEnds()
        {
            TwoEndPath path = new TwoEndPath();
            // A new element collection already gives the path one connection point before it holds
            // any element.
            PathElementCollection elements = path.PathElements.Add();
            Assert.Single(path.ConnectionPoints.Cast<ConnectionPoint>());

            // An element added with no arguments is named "PathAsset0" and links In to Out. That
            // raises the points to two and leaves no unconnected end.
            elements.Add();
            Assert.Equal(new[] { "PathAsset0" }, elements.GetAssets("In", "Out"));
            Assert.Equal(2, path.ConnectionPoints.Count);
            Assert.Empty(elements.CheckForUnConnectedEnds());
            path.PathElements.Add();
            // There are two collections, [elements, new]. Moving index 0 to position 2 puts it
            // last, so the test expects it at index 1.
            path.PathElements.ReArrange(0, 2);
            Assert.Same(elements, path.PathElements[1]);

            // A branch to a fixture outside the path is a dead end; the search goes back to the switch's other port.
            PathElementCollection branched = new TwoEndPath().PathElements.Add();
            // The Switch port 0 meets DMM1 HI, port 1 meets Stub and port 2 meets Cable. The
            // search goes DMM1 HI to Switch 0, to Stub, then to Fixture, which is no end, and back
            // to Cable, then to UUT J1.
            branched.Add(new PathElement("Switch", new[] { "0", "1", "2" }, new[] { new PathElement.LinkedPort(new PathEnd("DMM1", "HI")), new PathElement.LinkedPort(new PathEnd("Stub", "0")), new PathElement.LinkedPort(new PathEnd("Cable", "0")) }, false));
            branched.Add(new PathElement("Stub", new[] { "0", "1" }, new[] { new PathElement.LinkedPort(new PathEnd("Switch", "1")), new PathElement.LinkedPort(new PathEnd("Fixture", "0")) }, false));
            branched.Add(new PathElement("Cable", new[] { "0", "1" }, new[] { new PathElement.LinkedPort(new PathEnd("Switch", "2")), new PathElement.LinkedPort(new PathEnd("UUT", "J1")) }, false));
            // Each path end is tied to the element port it meets, which gives the search its start
            // and its goal.
            branched.ConnectPathEnds(new PathEnd("DMM1", "HI"), new PathEnd("Switch", "0"));
            branched.ConnectPathEnds(new PathEnd("UUT", "J1"), new PathEnd("Cable", "1"));
            Assert.Equal(new[] { "Switch", "Cable" }, branched.GetAssets("In", "Out"));

            // The added path must appear once in the collection and once in its clone.
            BenchPaths paths = new BenchPaths(new Bench());
            paths.Add();
            Assert.Single(paths.Clone().Cast<Path>());
            Assert.Single(paths.Cast<Path>());

            // Both ends name the same port, and adding elements to such a path is expected to
            // throw with this message.
            TwoEndPath shorted = new TwoEndPath("S", new PathEnd("DMM1", "HI"), new PathEnd("DMM1", "HI"));
            var error = Assert.Throws<ConnectionException>(() => shorted.PathElements.Add());
            Assert.Equal("Both ends are connected to the same port.", error.Message);
        }

        /// <summary>
        /// Builds a host holding one DMM asset named DMM1 with the given model string and option
        /// "001". The filters in the test evaluate against this descriptor.
        /// </summary>
        private static StandInHost Station(string model)
        {
            StandInHost host = new StandInHost();
            DmmAsset dmm = new DmmAsset();
            dmm.Initialize("DMM1", new ManufacturerInformation("Agilent Technologies", model, "MY1", new[] { "001" }, "1"), new EnvironmentalConditions(), new CalibrationStatus());
            host.AssetDescriptors.Add("DMM1", dmm);
            return host;
        }

        [Fact]
        public void PromptsAndPathElementsFollowTheStationsAssets()
        {
            // Each model string is expected to select only the prompt and element collection
            // written for it.
            foreach (string model in new[] { "34401A", "34402A" })
            {
                using (StandInHost host = Station(model))
                {
                    Prompt simple = new Prompt(PromptKind.Simple, false, "", "cable.png", "Connect DMM to J1");
                    Assert.Equal("Connect DMM to J1", simple.GetPrompt(host.Filters).Text);
                    // The first model fails the first filter, but the second filter's negated
                    // IsModel is true for it. The second model, with option "001", passes the
                    // first filter, and the first match is the one used. The second filter names
                    // no asset, and with DMM1 the only asset the test expects it to apply.
                    FilteredPromptCollection prompts = new FilteredPromptCollection
                    {
                        new FilteredPromptInfo(false, "", "", "Use the 34402A cable", "DMM1.IsModel(\"34402A\") && (DMM1.HasOptions(\"001\"))"),
                        new FilteredPromptInfo(false, "", "", "Use the 34401A cable", "!IsModel(\"34402A\") || HasOptions(\"002\")"),
                    };
                    Assert.Equal("Use the " + model + " cable", new Prompt(PromptKind.Filtered, prompts).GetPrompt(host.Filters).Text);

                    Bench bench = new Bench();
                    new TmContainer(host.ServiceManager).Add(bench, "Bench");
                    TwoEndPath path = new TwoEndPath { Module = bench };
                    PathElementCollection through34401 = path.PathElements.Add();
                    // The bracket class in the pattern still matches the first model, so the test
                    // expects IsModel to treat its argument as a pattern.
                    through34401.Filter = "DMM1.IsModel(\"3440[1]A\")";
                    PathElementCollection through34402 = path.PathElements.Add();
                    through34402.Filter = "DMM1.IsModel(\"34402A\")";
                    // The collection whose filter matches the host's asset is returned as the
                    // active one.
                    Assert.Same(model == "34401A" ? through34401 : through34402, path.GetActivePathElements());

                    // "DMM1.Range > 3" is expected to fail validation and to throw FormatException
                    // when evaluated, while the model filter validates.
                    IExpressionEvaluator unreadable = host.Filters.MakeExpression("DMM1.Range > 3");
                    Assert.False(host.Filters.ValidateFilter(unreadable));
                    Assert.Throws<FormatException>(() => unreadable.Evaluate(null));
                    Assert.True(host.Filters.ValidateFilter(host.Filters.MakeExpression(through34402.Filter)));
                }
            }
            // The last constructor argument becomes the prompt's State.
            Assert.Equal("Ready", new DisconnectPrompt(PromptKind.Simple, false, "", "", "Unplug", "Ready").State);
        }

        [Fact]
        public void StatesAndTransitionsKeepTheirNamesAndPrompts()
        {
            State state = new State { AcquisitionName = "Connected" };
            state.Paths.Add("Solo");
            // With "Solo" the only path of the state and no other names given, the state counts as
            // full.
            Assert.True(state.CheckForFullState("Solo", new string[0]));
            state.GroupFailure = true;
            Assert.True(((State)state.Clone()).GroupFailure);

            // The second transition is built first and added afterwards. Both ways must give it
            // this state as owner and a name taken from PreviousState.
            StateTransition fromIdle = state.StateTransitions.Add();
            fromIdle.PreviousState = "Idle";
            fromIdle.Prompt = new Prompt(PromptKind.Simple, false, "", "", "From idle");
            StateTransition fromReady = new StateTransition { PreviousState = "Ready" };
            state.StateTransitions.Add(fromReady);
            Assert.Equal("Ready", fromReady.Name);
            Assert.Same(state, fromReady.State);
            Assert.NotEqual(fromIdle.Name, fromReady.Name);

            PromptInfo prompt;
            // The prompt comes from the transition whose PreviousState is "Idle"; a provider over
            // an empty asset service is enough for a simple prompt.
            state.GetPrompt("Idle", new FilterProvider(new AssetDescriptorService()), out prompt);
            Assert.Equal("From idle", prompt.Text);
        }

        [Fact]
        public void PathsSharingAnEndExcludeEachOther()
        {
            // On an exclusive module, two paths that share DMM1 HI exclude each other.
            Bench bench = new Bench { Exclusive = true };
            TwoEndPath first = new TwoEndPath("DmmToUut", new PathEnd("DMM1", "HI"), new PathEnd("UUT", "J1")) { Module = bench };
            TwoEndPath second = new TwoEndPath("DmmToUut2", new PathEnd("DMM1", "HI"), new PathEnd("UUT", "J2")) { Module = bench };
            ExclusionsSet exclusions = new ExclusionsSet();
            exclusions.DeduceExcludedPaths(new Path[] { first, second });
            Assert.Equal(new[] { "DmmToUut2" }, exclusions.GetAllExcludedPaths("DmmToUut"));

            // These modules are not exclusive, so the exclusion here comes from the paths'
            // elements. SrcToDut and SrcToPm share SRC2 RF OUT. DutToSa touches DUT only at RF OUT
            // while SrcToDut ends at RF IN, so it excludes nothing.
            TwoEndPath srcToDut = new TwoEndPath("SrcToDut", new PathEnd("SRC2", "RF OUT"), new PathEnd("DUT", "RF IN")) { Module = new Bench() };
            TwoEndPath srcToPm = new TwoEndPath("SrcToPm", new PathEnd("SRC2", "RF OUT"), new PathEnd("PM", "IN")) { Module = new Bench() };
            TwoEndPath dutToSa = new TwoEndPath("DutToSa", new PathEnd("DUT", "RF OUT"), new PathEnd("SA", "RF IN")) { Module = new Bench() };
            foreach (TwoEndPath path in new[] { srcToDut, srcToPm, dutToSa }) path.PathElements.Add();
            exclusions.DeduceExcludedPaths(new Path[] { srcToDut, srcToPm, dutToSa });
            // Single() shows that the second deduction leaves only its own entry, with none from
            // the first call.
            Assert.Equal(new[] { "SrcToDut", "SrcToPm" }, exclusions.Single().ExcludedPaths);
            Assert.Empty(exclusions.GetAllExcludedPaths("DutToSa"));
        }

        [Fact]
        public void ConnectionFilesRoundTrip()
        {
            SimpleManager manager = new SimpleManager();
            TwoEndPath path = new TwoEndPath { Prompt = new Prompt(PromptKind.Simple, false, "", "", "Connect") };
            path.PathElements.Add();
            XmlNode pathNode = (XmlNode)((ConnectionSerializer)manager.GetSerializer(typeof(TwoEndPath), typeof(ConnectionSerializer))).Serialize(manager, path);

            // The deserializer fills the path found on top of the context stack instead of making
            // one, so it is pushed first and popped after.
            TwoEndPath loaded = new TwoEndPath("", new PathEnd(), new PathEnd());
            manager.Context.Push(loaded);
            ((ConnectionSerializer)manager.GetSerializer(typeof(TwoEndPath), typeof(ConnectionSerializer))).Deserialize(manager, pathNode);
            manager.Context.Pop();
            Assert.Equal("P", loaded.Name);
            Assert.Equal("Connect", loaded.Prompt.Text);

            State state = new State { AcquisitionName = "Connected" };
            new Container().Add(state, "Connected");
            state.StateTransitions.Add(new StateTransition { PreviousState = "Idle" });
            state.StateTransitions.Add(new StateTransition { PreviousState = "Ready" });
            ConnectionSerializer stateSerializer = (ConnectionSerializer)manager.GetSerializer(typeof(State), typeof(ConnectionSerializer));
            State loadedState = (State)stateSerializer.Deserialize(manager, stateSerializer.Serialize(manager, state));
            // Transitions must come back in the order they were added.
            Assert.Equal(new[] { "Idle", "Ready" }, loadedState.StateTransitions.Select(t => t.PreviousState));

            ExclusivePaths exclusive = new ExclusivePaths { Description = "shared DMM" };
            exclusive.ExcludedPaths.Add("A");
            exclusive.ExcludedPaths.Add("B");
            ConnectionSerializer exclusionSerializer = (ConnectionSerializer)manager.GetSerializer(typeof(ExclusivePaths), typeof(ConnectionSerializer));
            ExclusivePaths loadedExclusive = (ExclusivePaths)exclusionSerializer.Deserialize(manager, exclusionSerializer.Serialize(manager, exclusive));
            Assert.Equal("shared DMM", loadedExclusive.Description);
            // The description and every excluded name must survive the round trip.
            Assert.True(loadedExclusive.Contains("A") && loadedExclusive.Contains("B"));
        }

        [Fact]
        public void LegacyFiltersAndNamelessPathsInConnectionFiles()
        {
            SimpleManager manager = new SimpleManager();
            XmlDocument document = new XmlDocument();
            // The first filter uses the legacy "Model = ... Option = ..." form. It is expected to
            // become an expression with the model lowercased and anchored by ^ and $. The second
            // is already an expression and stays verbatim.
            document.LoadXml("<Prompts><Prompt Text='a' Filter='Model = E8364B Option = 014'/><Prompt Text='b' Filter='asset.IsModel(\"X\")'/></Prompts>");
            Prompt prompt = (Prompt)((ConnectionSerializer)manager.GetSerializer(typeof(Prompt), typeof(ConnectionSerializer)))
                .Deserialize(manager, document.DocumentElement.ChildNodes.Cast<XmlNode>().ToArray());
            Assert.Equal("IsModel(\"^e8364b$\") && (HasOptions(\"014\"))", prompt.FilteredPrompts[0].Filter);
            Assert.Equal("asset.IsModel(\"X\")", prompt.FilteredPrompts[1].Filter);

            document.LoadXml("<ConnectionPath Text='x'/>");
            manager.Context.Push(new TwoEndPath());
            // A path element with no name attribute is expected to be refused with this message.
            var error = Assert.Throws<Exception>(() => ((ConnectionSerializer)manager.GetSerializer(typeof(TwoEndPath), typeof(ConnectionSerializer))).Deserialize(manager, document.DocumentElement));
            Assert.Equal("A connection path has no name.", error.Message);
        }

        [Fact]
        public void ConnectionModuleReportsStatusAndFailure()
        {
            using (new StandInHost())
            {
                Bench bench = new Bench();
                TwoEndPath p1 = new TwoEndPath("P1", new PathEnd("DMM1", "HI"), new PathEnd("UUT", "J1"));
                ConnectionStatusChangeEventArgs changed = null;
                ConnectionModule.NotifyConnectionEventArgs notified = null;
                bench.StatusChanged += (s, e) => changed = e;
                bench.NotifyConnection += (s, e) => notified = e;

                // OnConnect records the path, so the later status change reports its name.
                bench.OnConnect(p1);
                bench.SetStatus(ConnectionStatus.Connected);
                Assert.Equal("P1", changed.ConnectionPathName);
                Assert.Equal(ConnectionStatus.Connected, changed.Status);

                // A failure with a message and the disable flag sets the status to Failed and
                // raises NotifyConnection carrying both.
                bench.ConnectionFailed("no cable", true);
                Assert.Equal(ConnectionStatus.Failed, bench.Status);
                Assert.True(notified.Failed);
                Assert.Equal("no cable", notified.FailMessage);
                Assert.True(notified.DisableIgnore);

                // Going to Disconnected for the connected path clears ConnectedPath.
                bench.SetStatus(ConnectionStatus.Disconnected, p1, 0);
                Assert.Null(bench.ConnectedPath);
            }
        }

        [Fact]
        public void MeasurementOnAFailedConnectionIsRefused()
        {
            using (StandInHost host = new StandInHost())
            {
                Bench bench = new Bench();
                bench.OnConnect(new TwoEndPath());
                bench.ConnectionFailed();
                Dmm dmm = new Dmm();
                // Both components are sited under the host's service manager, so the check can
                // reach the failed bench and the host environment.
                new Agilent.TMFramework.ComponentModel.TmContainer(host.ServiceManager).Add(dmm, "Dmm");
                new Agilent.TMFramework.ComponentModel.TmContainer(host.ServiceManager).Add(bench, "Bench");
                // A measurement against a failed connection is expected to throw and to set the
                // "ConnectionFailed" condition in the host environment.
                Assert.Throws<ConnectionException>(() => dmm.Check(bench));
                Assert.Equal(true, host.Environment.Conditions.GetCondition("ConnectionFailed", false));
            }
        }

        [Fact]
        public void PropertyGridShowsEndsAndPromptProperties()
        {
            TypeConverter endConverter = TypeDescriptor.GetConverter(typeof(PathEnd));
            // An end is shown in the property grid as "asset, port".
            Assert.Equal("DMM1, HI", endConverter.ConvertToInvariantString(new PathEnd("DMM1", "HI")));

            Prompt prompt = new Prompt(PromptKind.Simple, false, "", "cable.png", "Connect");
            PropertyDescriptorCollection properties = TypeDescriptor.GetConverter(prompt).GetProperties(prompt);
            // The converter exposes the simple prompt's four properties in this order.
            Assert.Equal(new[] { "Kind", "IsHtml", "GraphicFile", "Text" }, properties.Cast<PropertyDescriptor>().Select(p => p.Name));
        }
    }
}
