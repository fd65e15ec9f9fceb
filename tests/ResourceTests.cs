/*
 * Checks how a plan finds, binds, validates and redirects the resources its tests declare. A
 * ResourcePlan holds one DmmTest that declares an asset Dmm and a driver session DmmSession
 * through field attributes. The helpers add the plan to a host container, bind Dmm to a station
 * name, set the bound asset's identity and calibration, and read back its status. A resource is
 * bound before its identity is set, and status checks follow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    public class RangedDmm : AssetDescriptor
    {
        /// <summary>
        /// Starts at Low, matching the DefaultValue attribute that the resource analysis reports.
        /// </summary>
        private string m_range = "Low";

        public RangedDmm()
        {
            // Registers Low and High as Range's standard values; the tests expect any other value,
            // such as Medium, to be reported invalid.
            PropertyDescriptorOverride.SetStandardValues("Range", new[] { "Low", "High" }, true);
        }

        [UserDefined, DefaultValue("Low")]
        public string Range { get { return m_range; } set { m_range = value; } }

        /// <summary>
        /// User-defined calibration data, which the tests store and retrieve through the
        /// calibration data service.
        /// </summary>
        [UserDefined]
        public CalibrationData InputLoss { get; set; }
    }

    /// <summary>A test that needs a 34401A and a DMM driver session.</summary>
    public class DmmTest : Test
    {
        /// <summary>
        /// The resource analysis reads these attributes to list Dmm as an asset and DmmSession as a
        /// driver session. The compatible equipment entry is why a DMM of another model counts as
        /// an incorrect binding.
        /// </summary>
        [Resource(ResourceKind.Asset, "Dmm"), CompatibleEquipment("Agilent Technologies, 34401A")]
        private RangedDmm m_dmm;

        [Resource(ResourceKind.DriverSession, "DmmSession")]
        private DmmDriver m_session;
    }

    public class ResourcePlan : TestPlan
    {
        /// <summary>
        /// The sequence is added to the plan's components before T1 is added to its items, and each
        /// locator is set explicitly.
        /// </summary>
        protected override Sequence CreateSequence()
        {
            Sequence sequence = new Sequence { Locator = "TM:/ResourcePlan/Sequence" };
            Components.Add(sequence, "Sequence");
            sequence.Items.Add(new DmmTest { Locator = "TM:/ResourcePlan/T1" }, "T1");
            return sequence;
        }
    }

    /// <summary>Sends every request for "Dmm" to the spare DMM.</summary>
    public class ToSpare : CustomResourceRedirection
    {
        public AssetDescriptor Uut { get { return UnitUnderTest; } }

        protected override void Resolve(ResourceKind kind, ref string redirectedName)
        {
            // Only the name Dmm is redirected, for every resource kind; all other names pass
            // through unchanged.
            if (redirectedName == "Dmm") redirectedName = "Dmm2";
        }
    }

    /// <summary>
    /// Attaches ToSpare to the component, so name resolution for this test goes through Resolve
    /// above.
    /// </summary>
    [ResourceRedirection(typeof(ToSpare), RedirectionTarget.Component, null)]
    public class RedirectedTest : Test
    {
    }

    public class StationApp : TestApplication
    {
        protected override void InitializeChildComponents()
        {
            // Base initialization runs first, and then the plan type is registered so the
            // application can load ResourcePlan by name.
            base.InitializeChildComponents();
            CreateTestPlanInfo(typeof(ResourcePlan), "ResourcePlan", "ResourcePlan", "Resource plan", "Needs a DMM", "1.0");
        }
    }

    public class ResourceTests
    {
        private static ResourcePlan Plan(StandInHost host)
        {
            ResourcePlan plan = new ResourcePlan();
            new TmContainer(host.ServiceManager).Add(plan, "ResourcePlan");
            return plan;
        }

        private static RangedDmm Identify(StandInHost host, TestPlan plan, string model, DateTime expiration)
        {
            // Takes the first descriptor named Dmm and the asset component named acquisition name
            // plus type name: Dmm + RangedDmm = DmmRangedDmm.
            ResourceDescriptor dmm = ResourceAnalyzer.GetResources(plan).Cast<ResourceDescriptor>().First(r => r.AcquisitionName == "Dmm");
            RangedDmm asset = (RangedDmm)host.Components.GetComponent(plan, typeof(RangedDmm), ((IResourceAnalysisContainer)plan).ResourceAnalysisContainer(), "DmmRangedDmm", false);
            // Calibration is valid for the year ending at expiration, so an expiration in the past
            // makes it expired.
            ResourceAnalyzer.SetStandardProperties(plan, dmm, new ManufacturerInformation("Agilent Technologies", model, "MY1", new string[0], "1"),
                new CalibrationStatus("C1", expiration.AddYears(-1), expiration), new EnvironmentalConditions(), new EquipmentTrackingInformation(), null);
            return asset;
        }

        private static RangedDmm Bind(StandInHost host, ResourcePlan plan, string model, DateTime expiration)
        {
            // Binds the Dmm requirement of the test under T1 to station resource Station.Dmm1.
            host.ResourceNames.Bind(plan.ActiveSequence.Items["T1"].Child, "Dmm", "Station.Dmm1");
            return Identify(host, plan, model, expiration);
        }

        private static ResourceStatusInfo DmmStatus(TestPlan plan, out bool allFound)
        {
            Dictionary<string, ReadOnlyCollection<ResourceStatusInfo>> statuses;
            // Checks all resources and returns the status of Dmm; Single throws unless there is
            // exactly one status group holding exactly one Dmm entry.
            allFound = plan.CheckResources(false, out statuses);
            return statuses.Values.Single().Single(s => s.ResourceAcquisitionId == "Dmm");
        }

        [Fact]
        public void PlanListsTheResourcesItsTestsNeed()
        {
            using (StandInHost host = new StandInHost())
            {
                ResourceDescriptorCollection resources = ResourceAnalyzer.GetResources(Plan(host));
                Assert.Equal(ResourceKind.Asset, resources.Cast<ResourceDescriptor>().Single(r => r.AcquisitionName == "Dmm").ResourceKind);
                Assert.Equal(ResourceKind.DriverSession, resources.Cast<ResourceDescriptor>().Single(r => r.AcquisitionName == "DmmSession").ResourceKind);
            }
        }

        [Fact]
        public void StationCheckReportsPresenceExpiryBindingAndSupport()
        {
            using (StandInHost host = new StandInHost())
            {
                bool allFound;
                ResourcePlan plan = Plan(host);
                // Before any binding the DMM is NotBound, and after a valid binding it is Present.
                Assert.Equal(ResourceStatus.NotBound, DmmStatus(plan, out allFound).Status);

                Bind(host, plan, "34401A", DateTime.Now.AddYears(1));
                Assert.Equal(ResourceStatus.Present, DmmStatus(plan, out allFound).Status);

                // Calibration that expired yesterday makes the binding incomplete, clears allFound
                // and names ExpiredCalibration in the extra information.
                Bind(host, plan, "34401A", DateTime.Now.AddDays(-1));
                ResourceStatusInfo expired = DmmStatus(plan, out allFound);
                Assert.False(allFound);
                Assert.Equal(ResourceStatus.IncompleteBinding, expired.Status);
                Assert.Contains("ExpiredCalibration", expired.StatusAdditionalInformation);

                // A model outside the compatible equipment gives IncorrectBinding.
                Bind(host, plan, "34402A", DateTime.Now.AddYears(1));
                Assert.Equal(ResourceStatus.IncorrectBinding, DmmStatus(plan, out allFound).Status);
            }
        }

        [Fact]
        public void ApplicationsMappingHoldsForThePlansTests()
        {
            using (StandInHost host = new StandInHost())
            {
                // The construction item maps station name Station.Dmm1 to acquisition name Dmm, so
                // loading the plan binds it without calling Bind.
                TestPlan plan = new StationApp().LoadTestPlanToEdit(new TestPlanConstructionInfo("TM:/StationApp/ResourcePlan",
                    new[] { new TestPlanConstructionItem("ResourcePlan", null, new[] { new ResourceMappingData("Station.Dmm1", "Dmm") }) }, null));
                Identify(host, plan, "34401A", DateTime.Now.AddYears(1));
                bool allFound;
                Assert.Equal(ResourceStatus.Present, DmmStatus(plan, out allFound).Status);
                // The mapping covers only Dmm, so DmmSession stays unbound.
                Assert.False(host.ResourceNames.IsBound(plan.ActiveSequence.Items["T1"].Child, "DmmSession"));
            }
        }

        [Fact]
        public void ConfigurablePropertiesOfferDefaultsValuesAndValidity()
        {
            using (StandInHost host = new StandInHost())
            {
                ResourcePlan plan = Plan(host);
                RangedDmm asset = Bind(host, plan, "34401A", DateTime.Now.AddYears(1));
                ResourceDescriptor dmm = ResourceAnalyzer.GetResources(plan).Cast<ResourceDescriptor>().First(r => r.AcquisitionName == "Dmm");
                ConfigurablePropertyDescriptor range = ResourceAnalyzer.GetResourceProperties(dmm, plan).Cast<ConfigurablePropertyDescriptor>().Single(p => p.Name == "Range");
                // The default and standard values come from RangedDmm's attribute and constructor.
                Assert.Equal("Low", range.DefaultValue);
                Assert.Equal(new object[] { "Low", "High" }, range.StandardValues.Cast<object>());

                string message;
                ResourceAnalyzer.SetValue(plan, dmm, range, "High");
                Assert.Equal("High", asset.Range);
                // High differs from the default Low, so the value can be reset; Medium is not a
                // standard value and fails validation.
                Assert.True(range.CanResetValue(asset));
                Assert.True(ResourceAnalyzer.IsValid(plan, dmm, range, out message));
                ResourceAnalyzer.SetValue(plan, dmm, range, "Medium");
                Assert.False(ResourceAnalyzer.IsValid(plan, dmm, range, out message));

                ConfigurablePropertyDescriptor inputLoss = ResourceAnalyzer.GetResourceProperties(dmm, plan).Cast<ConfigurablePropertyDescriptor>().Single(p => p.Name == "InputLoss");
                // Stores the asset's InputLoss under the asset's calibration subject id and reads
                // back the same instance; after invalidation, GetData with false returns null.
                ResourceAnalyzer.SetValue(plan, dmm, inputLoss, new CalibrationData { TimeStamp = DateTime.Now.AddDays(-1) });
                host.CalibrationData.SetData(plan, asset.InputLoss, StorageFlags.None);
                CalibrationDataRequest request = new CalibrationDataRequest(host.CalibrationData.GenerateSubjectOfCalibrationId(plan, asset), "", typeof(CalibrationData));
                Assert.Same(asset.InputLoss, host.CalibrationData.GetData(plan, request));
                host.CalibrationData.InvalidateData(plan, request, StorageFlags.None);
                Assert.Null(host.CalibrationData.GetData(plan, request, false));
            }
        }

        [Fact]
        public void CustomRedirectionResolvesNamesAndToleratesMissingServices()
        {
            using (StandInHost host = new StandInHost())
            {
                RedirectedTest test = new RedirectedTest();
                new TmContainer(host.ServiceManager).Add(test, "T");
                test.Assemble();
                // Resolution through the assembled test's redirection turns Dmm into Dmm2.
                Assert.Equal("Dmm2", host.ResourceNames.Resolve(ResourceKind.Asset, test, "Dmm"));

                ToSpare redirector = new ToSpare();
                redirector.Initialize(test, test, RedirectionTarget.Component);
                // With the test environment service removed, the unit under test reads as null.
                host.ServiceManager.RemoveService(typeof(ITestEnvironmentService));
                Assert.Null(redirector.Uut);
            }
        }
    }
}
