using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    /// <summary>
    /// An asset type with nothing of its own; the unit-under-test resource below names it, so the
    /// component service creates a component of this type for that resource.
    /// </summary>
    public class UutAsset : AssetDescriptor
    {
    }

    /// <summary>An application of one plan, as a test application developer writes it.</summary>
    public class BenchApp : TestApplication
    {
        /// <summary>
        /// Registers one plan type under the name Plan and a variant Quick built from its own
        /// construction item, in which T1 is given false and T2 a 0; the first test expects the
        /// variant to be listed as Plan_Quick and to load with T2 ahead of T1 and T1 unselected.
        /// </summary>
        protected override void InitializeChildComponents()
        {
            base.InitializeChildComponents();
            CreateTestPlanInfo(typeof(TwoTestPlan), "Plan", "Plan", "Two test plan", "Runs T1 and T2", "1.0");
            SetVariantTestPlanConstructionItem(CreateTestPlanVariantInfo("Plan", "Quick", "Quick", "T2 first, without T1"), new TestPlanConstructionItem("Quick",
                new[] { new TestPlanConstructionTestData("T1", false, null, null, null), new TestPlanConstructionTestData("T2", null, null, 0, null) }, null));
        }

        /// <summary>
        /// SetUut and Licensing give the tests access to the base class's UutResourceDescriptor and
        /// LicenseServiceProvider.
        /// </summary>
        public void SetUut(ResourceDescriptor uut) { UutResourceDescriptor = uut; }
        public ILicenseService Licensing { get { return LicenseServiceProvider; } }
    }

    public class ApplicationTests
    {
        /// <summary>
        /// Builds construction data for TM:/BenchApp/Plan with one item named Plan holding the
        /// given test settings; with no arguments that item's settings array is empty.
        /// </summary>
        private static TestPlanConstructionInfo Construction(params TestPlanConstructionTestData[] tests)
        {
            return new TestPlanConstructionInfo("TM:/BenchApp/Plan", new[] { new TestPlanConstructionItem("Plan", tests, null) }, null);
        }

        [Fact]
        public void ApplicationListsItsPlansAndRefusesUnknownOnes()
        {
            using (new StandInHost())
            {
                BenchApp app = new BenchApp();
                // A variant's identifier is the plan's identifier with an underscore and the
                // variant name appended, so Plan and Quick give Plan_Quick, and it is listed after
                // the plan.
                Assert.Equal(new[] { "TM:/BenchApp/Plan", "TM:/BenchApp/Plan_Quick" }, app.ListTestPlans().Select(p => p.Identifier));
                // Loading to edit needs no licence, unlike LoadTestPlan and Run below; with null
                // test data the variant's own construction item sets the order and selection.
                Sequence quick = app.LoadTestPlanToEdit(new TestPlanConstructionInfo("TM:/BenchApp/Plan_Quick", null, null)).ActiveSequence;
                Assert.Equal(new[] { "T2", "T1" }, quick.Items.Select(i => i.Child.Site.Name));
                Assert.False(quick.Items["T1"].Selected);
                // An unknown name under the application's prefix fails with some exception, while
                // an identifier without the TM:/BenchApp/ prefix fails with
                // ComponentNotFoundException specifically.
                Assert.ThrowsAny<Exception>(() => app.GetTestPlanInfo("TM:/BenchApp/Nothing"));
                Assert.Throws<ComponentNotFoundException>(() => app.LoadTestPlanToEdit(new TestPlanConstructionInfo("Plan", null, null)));
            }
        }

        [Fact]
        public void LoadingForRunNeedsALicence()
        {
            using (new StandInHost())
            {
                // No licences were set on this application, so loading for a run is refused with
                // InvalidLicenseException.
                Assert.Throws<InvalidLicenseException>(() => new BenchApp().LoadTestPlan(Construction()));
            }
        }

        [Fact]
        public void PlanLoadedToEditIsConfiguredButCannotRunWithoutALicence()
        {
            using (StandInHost host = new StandInHost())
            {
                // The condition is set before the plan loads; the assertion below expects loading
                // to raise the IO monitor trace switch to Debug because of it.
                host.Environment.Conditions.SetCondition("TracingEnabled", true);
                BenchApp app = new BenchApp();
                // T1 is given false, and T2 a 0 and a preset Pass outcome; the assertions expect
                // T2 first, T1 unselected and T2's status in the host's status service already
                // Pass.
                TestPlan plan = app.LoadTestPlanToEdit(Construction(
                    new TestPlanConstructionTestData("T1", false, null, null, null),
                    new TestPlanConstructionTestData("T2", null, null, 0, Outcome.Pass)));
                Assert.Equal(TmTraceLevel.Debug, TmTraceSwitch.IOMonitorSwitch.Level);
                Sequence sequence = plan.ActiveSequence;
                Assert.Equal(new[] { "T2", "T1" }, sequence.Items.Select(i => i.Child.Site.Name));
                Assert.False(sequence.Items["T1"].Selected);
                Assert.Equal(Outcome.Pass, host.Statuses.GetStatus(null, sequence.Items["T2"].StatusId));

                // Flush turns the loaded plan back into construction data, and T1's unselected
                // state must survive that round trip.
                TestPlanConstructionItem flushed = ((ITestApplicationConfigurationService)app).Flush(plan);
                Assert.Equal(false, flushed.TestSettings.Single(t => t.TestId == "T1").Selected);

                // Run is refused for want of a licence before any test executes, so the call
                // counts of both tests sum to 0.
                Assert.Throws<InvalidLicenseException>(() => plan.Run());
                Assert.Equal(0, sequence.Items.Sum(i => ((SweepTest)i.Child).Calls));

                // Closing the plan detaches it from its container, which leaves Site null.
                app.CloseTestPlan();
                Assert.Null(plan.Site);
            }
        }

        [Fact]
        public void LicencesAreCheckedForExpiryAndRefusedWhenUnreadable()
        {
            using (new StandInHost())
            {
                BenchApp app = new BenchApp();
                // An unreadable licence string throws, and afterwards the licence service reports
                // no valid licence.
                Assert.ThrowsAny<Exception>(() => app.SetLicenses("not an encrypted licence list"));
                Assert.False(app.Licensing.ValidateLicense());
                Assert.Null(app.Licensing.GetValidLicense());

                // The expiry is one day before now, so IsExpired is true; encrypting a one-item
                // list and decrypting it must give back one licence equal to it.
                TmLicense expired = new TmLicense(TmLicenseType.TmeAppsBundle, TmLicenseContext.CreateMacAddress("00:11:22:33:44:55"), "K", "3.20", DateTime.Now.AddDays(-1));
                Assert.True(expired.IsExpired);
                Assert.Equal(expired, TmLicense.Decrypt(TmLicense.Encrypt(new ReadOnlyCollection<TmLicense>(new[] { expired }))).Single());
            }
        }

        [Fact]
        public void ExamplePrintsTheRefusalThenTheOutcomes()
        {
            // Console output goes to a StringWriter so Main's lines can be compared; the finally
            // block restores the previous writer even when Main throws, so later output is not
            // captured here.
            System.IO.StringWriter output = new System.IO.StringWriter();
            System.IO.TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, Agilent.TMDeveloper.Example.Program.Main());
            }
            finally
            {
                Console.SetOut(console);
            }
            // Main must print the plan, a refused load whose exception message is empty, then
            // three outcomes; Trim drops the final newline so Split returns no trailing empty
            // line.
            Assert.Equal(new[] { "Test plan: TM:/ExampleApp/LossPlan (Loss plan)", "Load for run refused: InvalidLicenseException: ",
                "InsertionLoss: Pass", "CableLoss: Fail", "LossPlan: Fail" }, output.ToString().Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void UnitUnderTestChangesGoToItsAsset()
        {
            using (StandInHost host = new StandInHost())
            {
                BenchApp app = new BenchApp();
                // An asset-kind resource typed UutAsset; after SetUut the component service
                // creates that asset in the application's resource analysis container, and it
                // starts with serial US1, option B7J and firmware A.01.
                ResourceDescriptor uutResource = new ResourceDescriptor("TM:/BenchApp", "Uut", "Uut", ResourceKind.Asset, "", false, typeof(UutAsset), new CompatibleEquipments());
                app.SetUut(uutResource);
                UutAsset uut = (UutAsset)host.Components.GetComponent(app, typeof(UutAsset), ((IResourceAnalysisContainer)app).ResourceAnalysisContainer(), "UutUutAsset", false);
                uut.Initialize("Uut", new ManufacturerInformation("Agilent Technologies", "E4440A", "US1", new[] { "B7J" }, "A.01"), new EnvironmentalConditions(), new CalibrationStatus());
                // The changer is expected to act on the environment's unit under test, so the
                // asset is set there before any change.
                host.Environment.UnitUnderTest = uut;

                // While changes are allowed, each setter reaches the asset and no UI message is
                // recorded.
                app.UutDetectPropertyChanger.SetSerial("US2");
                app.UutDetectPropertyChanger.SetOptions(Options.Parse("1DS"));
                app.UutDetectPropertyChanger.SetFirmwareVersion("A.02");
                Assert.Equal("US2", uut.Serial);
                Assert.Contains("1DS", uut.ManufacturerInformation.Options);
                Assert.Equal("A.02", uut.FirmwareVersion);
                Assert.Empty(host.UI.Messages);

                host.Environment.Conditions.SetCondition("SerialNumberChangeAllowed", false);
                app.UutDetectPropertyChanger.SetSerial("US3");
                Assert.Contains(host.UI.Messages, m => m.StartsWith("Cannot Change Serial Number: "));
            }
        }
    }
}
