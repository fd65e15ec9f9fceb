/*
 * Drives a simulated instrument through the I/O stack, from raw VISA reads and writes up to a SCPI
 * driver opened through a configured session. It then checks asset descriptors, asset detection at
 * a configured address, and composite measurements assembled from an XML definition. The
 * constructor registers the simulated DMM before every test, and most tests open a host in a using
 * block so its services last only for that test.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.InstrumentIO;
using Ivi.Visa.Interop;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    public enum Trigger { Immediate, Bus }

    public class TriggerConverter : ScpiEnumerationConverter<Trigger>
    {
        /// <summary>
        /// Each entry pairs an enum value with its long-form mnemonic, whose capitals mark the
        /// short form, and with the short form itself. Parsing accepts the short form in any case,
        /// and formatting writes the long form.
        /// </summary>
        public override ScpiEnumerationElementList<Trigger> Conversions
        {
            get { return new ScpiEnumerationElementList<Trigger> { { Trigger.Immediate, "IMMediate", "IMM" }, { Trigger.Bus, "BUS", "BUS" } }; }
        }
    }

    /// <summary>A SCPI driver of a DMM, as a driver developer writes it on JEDI.</summary>
    public class DmmDriver : JediDriver
    {
        /// <summary>
        /// Binds the driver's IO to the session configured under this acquisition name; the driver
        /// must already sit in a container that supplies the I/O service.
        /// </summary>
        public void Open(string acquisitionName) { InitializeIO(acquisitionName); }
        /// <summary>
        /// The range is formatted into the command, so 10 sends CONF:VOLT:DC 10;:READ? and the
        /// reply +1.234E+00 parses to 1.234.
        /// </summary>
        public double MeasureDc(double range) { return IO.Query<double>("CONF:VOLT:DC {0};:READ?", range); }
        /// <summary>
        /// Booleans are written as ON or OFF and a reply of 1 reads as true, as the written log in
        /// the tests shows.
        /// </summary>
        public bool AutoZero { get { return IO.Query<bool>("ZERO:AUTO?"); } set { IO.Write("ZERO:AUTO {0}", value); } }
        public bool AutoRange(bool on) { return IO.Query<bool>("VOLT:RANG:AUTO {0};:VOLT:RANG:AUTO?", on); }
    }

    public class DmmAsset : AssetDescriptor
    {
    }

    public class DetectingPlan : HostPlan
    {
        /// <summary>
        /// Exposes the plan's protected asset detector so a test can call it directly.
        /// </summary>
        public IAssetDetector Detector { get { return AssetDetector; } }
    }

    public class Meter : TmComponent
    {
        public double Range { get; set; }
    }

    /// <summary>A composite of two meters; m1 asks for its submodule "Sub", which the definition maps to m2.</summary>
    public class MeterPair : CompositeMeasurement
    {
        /// <summary>
        /// Static, so every instance reads the text set last; tests assign it before constructing
        /// each pair.
        /// </summary>
        public static string Definition;
        private Meter m_root;
        /// <summary>
        /// Expected to hold the children named m1 and m2 in the definition once Assemble runs.
        /// </summary>
        private Meter m1;
        private Meter m2;

        public Meter First { get { return m1; } }
        public Meter Second { get { return m2; } }

        protected override Stream GetDefinition()
        {
            // Builds a fresh stream from the current UTF-8 text on each call, so a change to
            // Definition affects only pairs assembled afterwards.
            return new MemoryStream(Encoding.UTF8.GetBytes(Definition));
        }

        /// <summary>
        /// Every selector child counts as selected, so a map through a selector reaches its single
        /// child.
        /// </summary>
        protected override bool EvaluateSelectorExpression(string childName) { return true; }
    }

    public class InstrumentTests
    {
        private const string Dmm = "GPIB0::22::INSTR";

        public InstrumentTests()
        {
            // xUnit builds a new instance for each test, so this registration, with option string
            // 001, is in place before each one runs.
            SimulatedInstruments.Register(Dmm, "Agilent Technologies,34401A,MY41012345,11-5-2", "\"001\"");
        }

        [Fact]
        public void VisaIOTalksToTheInstrumentAndReportsVisaErrors()
        {
            using (VisaIO io = new VisaIO(Dmm))
            {
                io.Write("*IDN?");
                Assert.Equal("Agilent Technologies,34401A,MY41012345,11-5-2", io.Read());
                io.Lock();
                Assert.True(io.Locked);
                io.Unlock();
                Assert.False(io.Locked);
                io.Timeout = 1234;
                Assert.Equal(1234, io.Timeout);
            }
            // Nothing is registered at primary address 9, so opening it throws with a
            // resource-not-found status.
            VisaException error = Assert.Throws<VisaException>(() => new VisaIO("GPIB0::9::INSTR"));
            Assert.Equal(VisaStatus.ErrorResourceNotFound, error.Status);
        }

        [Fact]
        public void ScpiDriverQueriesAndConverts()
        {
            using (StandInHost host = new StandInHost())
            {
                // Registers again with an empty option string and keeps the returned instrument to
                // script replies and read the written commands.
                SimulatedInstrument instrument = SimulatedInstruments.Register(Dmm, "Agilent Technologies,34401A,MY41012345,11-5-2", "");
                instrument.SetReply("CONF:VOLT:DC 10;:READ?", "+1.234E+00");
                instrument.SetReply("ZERO:AUTO?", "1");
                // Maps acquisition name Dmm to a driver session of this type at the DMM's address;
                // Open looks it up by that name.
                host.Sessions.Configure("Dmm", new DriverSessionConfiguration("DMM", Dmm, new TypeInformation(typeof(DmmDriver))));
                DmmDriver driver = new DmmDriver();
                new TmContainer(host.ServiceManager).Add(driver, "Dmm");
                driver.Open("Dmm");
                Assert.Equal(1.234, driver.MeasureDc(10));
                Assert.Contains("CONF:VOLT:DC 10;:READ?", instrument.Written);
                Assert.True(driver.AutoZero);
                driver.AutoZero = false;
                instrument.SetReply("VOLT:RANG:AUTO ON;:VOLT:RANG:AUTO?", "1");
                Assert.True(driver.AutoRange(true));
                // Setting AutoZero to false wrote ZERO:AUTO OFF, and the last two written commands
                // must be that and the auto-range query, in order.
                Assert.Equal(new[] { "ZERO:AUTO OFF", "VOLT:RANG:AUTO ON;:VOLT:RANG:AUTO?" }, instrument.Written.Skip(instrument.Written.Count - 2));

                TriggerConverter trigger = new TriggerConverter();
                Assert.Equal(Trigger.Immediate, trigger.ConvertFromInvariantString("imm"));
                Assert.Equal("IMMediate", trigger.ConvertToInvariantString(Trigger.Immediate));
                Assert.Equal(Trigger.Bus, new ScpiEnumerationConverter<Trigger>().ConvertFromInvariantString("bus"));

                // Without IIOService, an otherwise identical driver cannot open; the error wraps a
                // driver exception that names the service.
                host.ServiceManager.RemoveService(typeof(IIOService));
                DmmDriver unserved = new DmmDriver();
                new TmContainer(host.ServiceManager).Add(unserved, "Dmm2");
                IOInitializationException error = Assert.Throws<IOInitializationException>(() => unserved.Open("Dmm"));
                Assert.IsType<InstrumentDriverException>(error.InnerException);
                Assert.Contains("IIOService", error.InnerException.Message);
            }
        }

        [Fact]
        public void AssetDescriptorsAreInitializedOnce()
        {
            using (new StandInHost())
            {
                DmmAsset asset = new DmmAsset();
                // Identity comes from the manufacturer information, including option 001; a second
                // Initialize must throw.
                asset.Initialize("Dmm1", new ManufacturerInformation("Agilent Technologies", "34401A", "MY1", new[] { "001" }, "1.0"), new EnvironmentalConditions(), new CalibrationStatus());
                Assert.Equal("34401A", asset.Model);
                Assert.True(asset.IsModel("3440[12]A"));
                Assert.True(asset.HasOptions("001"));
                Assert.False(asset.HasOptions("002"));
                Assert.ThrowsAny<Exception>(() => asset.Initialize("Dmm1", asset.ManufacturerInformation, asset.EnvironmentalConditions, asset.CalibrationStatus));
            }
        }

        [Fact]
        public void PlanDetectsTheInstrumentAtItsAddress()
        {
            using (StandInHost host = new StandInHost())
            {
                DetectingPlan plan = new DetectingPlan();
                new TmContainer(host.ServiceManager).Add(plan, "Plan");
                // Describes the plan's asset resource Dmm, with the driver and asset listed as
                // requested types so the analysis finds the driver's address property.
                ResourceDescriptor resource = new ResourceDescriptor("TM:/Plan", "Dmm", "Dmm", ResourceKind.Asset, "", false, typeof(DmmAsset), new CompatibleEquipments());
                resource.AllRequestedTypes = new ReadOnlyCollection<Type>(new[] { typeof(DmmDriver), typeof(DmmAsset) });
                // The driver exposes exactly one configurable property, its address, which is set
                // to the simulated DMM.
                ConfigurablePropertyDescriptor address = host.DriverAnalysis.GetConfigurableProperties(plan, resource, typeof(DmmDriver)).Single();
                host.DriverAnalysis.SetValue(plan, resource, typeof(DmmDriver), address, Dmm);

                DmmAsset expected = new DmmAsset();
                expected.Initialize("Dmm", new ManufacturerInformation("Agilent Technologies", "34401A", "MY41012345", new string[0], "11-5-2"), new EnvironmentalConditions(), new CalibrationStatus());
                // Detection succeeds when the expected identity matches what the instrument
                // reports. It updates the plan's asset component, named acquisition name plus type
                // name: Dmm + DmmAsset = DmmDmmAsset.
                Assert.True(plan.Detector.DetectAndUpdateAsset(resource, expected));
                DmmAsset updated = (DmmAsset)host.Components.GetComponent(plan, typeof(DmmAsset), ((IResourceAnalysisContainer)plan).ResourceAnalysisContainer(), "DmmDmmAsset", false);
                // The expected asset listed no options, so option 001 comes from the instrument's
                // registered option string.
                Assert.True(updated.HasOptions("001"));

                DmmAsset other = new DmmAsset();
                other.Initialize("Dmm", new ManufacturerInformation("Agilent Technologies", "34402A", "MY9", new string[0], "1"), new EnvironmentalConditions(), new CalibrationStatus());
                Assert.ThrowsAny<Exception>(() => plan.Detector.DetectAndUpdateAsset(resource, other));
            }
        }

        /// <summary>
        /// XML namespace declarations for the composite and component schemas, in single quotes so
        /// they fit inside the definition strings.
        /// </summary>
        private const string Namespaces = "xmlns:cm='urn:Agilent.TMDeveloper.ComponentModel:CompositeMeasurement-2' xmlns:tm='urn:Agilent.TMDeveloper.ComponentModel:TMComponentModel-2'";

        [Fact]
        public void CompositeMeasurementBuildsItsChildrenFromItsDefinition()
        {
            using (new StandInHost())
            {
                string meter = typeof(Meter).FullName + ", " + typeof(Meter).Assembly.GetName().Name;
                // m1 is the root with Range 10 and m2 has Range 100; the resource map sends m1's
                // submodule request Sub to m2.
                MeterPair.Definition = "<cm:CompositeMeasurement " + Namespaces + "><cm:ChildComponents>" +
                    "<tm:Component name='m1' type='" + meter + "' root='true'><tm:Property name='Range'>10</tm:Property></tm:Component>" +
                    "<tm:Component name='m2' type='" + meter + "'><tm:Property name='Range'>100</tm:Property></tm:Component>" +
                    "</cm:ChildComponents><cm:ResourceMap><cm:Map requestor='m1' resource='Sub' mappedResource='m2' kind='SubModule'/></cm:ResourceMap></cm:CompositeMeasurement>";
                MeterPair pair = new MeterPair();
                pair.Assemble();
                Assert.Equal(10, pair.First.Range);
                Assert.Equal(100, pair.Second.Range);
                Assert.Equal(TmComponentState.Assembled, pair.Second.State);
                // The submodule service resolves m1's request for Sub to the very m2 instance the
                // pair created.
                Assert.Same(pair.Second, ((ISubmoduleService)((IServiceProvider)pair).GetService(typeof(ISubmoduleService))).GetSubmodule(pair.First, "Sub", typeof(Meter)));

                // Inserts selector sel with m2 as its only child and points both Sub and Spare at
                // sel, so Spare also resolves to m2.
                MeterPair.Definition = MeterPair.Definition.Replace("<cm:ResourceMap>", "<cm:SelectorModules><cm:Selector name='sel'><cm:Children>{m2}</cm:Children></cm:Selector></cm:SelectorModules><cm:ResourceMap>")
                    .Replace("mappedResource='m2' kind='SubModule'/>", "mappedResource='sel' kind='SubModule'/><cm:Map requestor='m1' resource='Spare' mappedResource='sel' kind='SubModule'/>");
                pair = new MeterPair();
                pair.Assemble();
                Assert.Same(pair.Second, ((ISubmoduleService)((IServiceProvider)pair).GetService(typeof(ISubmoduleService))).GetSubmodule(pair.First, "Spare", typeof(Meter)));

                // Malformed XML makes Assemble throw the composite measurement exception.
                MeterPair.Definition = "<ChildComponents/";
                Assert.Throws<CompositeMeasurementException>(() => new MeterPair().Assemble());
            }
        }
    }
}
