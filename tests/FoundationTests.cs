/*
 * Checks the foundation utilities one fact at a time: outcomes, RF unit conversions, engineering
 * formatting, locators, option lists, messages read from resources and VISA resource names. These
 * tests need no host or instrument, and they share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMFramework.ComponentModel.Services.Data;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    public class FoundationTests
    {
        [Fact]
        public void OutcomesAccumulateAndConvertWithTheirSupplementalOutcomes()
        {
            // Accumulating a failing outcome into a passing one gives Fail, so the worse outcome
            // wins.
            Assert.Equal(Outcome.Fail, Outcome.Pass.Accumulate(Outcome.Fail));

            OutcomeConverter converter = new OutcomeConverter();
            // The string holds semicolon-separated name:outcome pairs; the Overall entry becomes
            // the primary outcome and each other name, here Spec1, becomes a supplemental outcome.
            Outcome outcome = (Outcome)converter.ConvertFromInvariantString("Overall:Fail;Spec1:Pass");
            Assert.Equal(PrimaryOutcome.Fail, outcome.PrimaryOutcome);
            Assert.Equal(PrimaryOutcome.Pass, outcome.SupplementalOutcomes["Spec1"].PrimaryOutcome);
            // Round trip: converting to a string and back must give an outcome equal to the parsed
            // one, supplementals included.
            Assert.Equal(outcome, converter.ConvertFromInvariantString(converter.ConvertToInvariantString(outcome)));

            // The integer value follows the primary outcome only, so attaching a passing Spec1
            // does not change the cast result.
            Assert.Equal((int)Outcome.Fail, (int)new Outcome(PrimaryOutcome.Fail, null, new Dictionary<string, Outcome> { { "Spec1", Outcome.Pass } }));
            Assert.Empty(new Outcome(new Dictionary<string, Outcome>()).SupplementalOutcomes);
        }

        [Fact]
        public void RfMathsConvertsPowerAndReflection()
        {
            // Worked values: 10 dBm is 10 mW, that is 0.01 W, and a reflection coefficient of 0.2
            // gives VSWR (1 + 0.2) / (1 - 0.2) = 1.5.
            Assert.Equal(10, TmMath.ConvertVoltsToDbm(1), 6);
            Assert.Equal(0.01, TmMath.ConvertDbmToWatts(10), 9);
            Assert.Equal(1.5, TmMath.ConvertReflectionCoefficientToVswr(0.2), 9);
        }

        [Fact]
        public void EngineeringFormatWritesSiPrefixes()
        {
            // A4 asks for four significant digits with an SI prefix: 12345 becomes 12.35 with k,
            // and 0.012345 becomes 12.35 with m.
            Assert.Equal("12.35 k", string.Format(EngineeringFormatter.Default, "{0:A4}", 12345));
            Assert.Equal("12.35 m", string.Format(EngineeringFormatter.Default, "{0:A4}", 0.012345));
        }

        [Fact]
        public void LocatorsCombineAndSplit()
        {
            Assert.Equal("TM:/MyPlan", LocatorManipulator.CombineLocators("TM:", "MyPlan"));
            Assert.Equal(5, LocatorManipulator.SplitHierarchies("tm:/MyPlan/tests[2]/Dmm").Count());
        }

        [Fact]
        public void OptionsParseMergeAndCompareWithoutOrder()
        {
            // Both comma and semicolon separate options, spaces are dropped and the repeated OPT1
            // is kept once; equality then ignores order.
            Options options = Options.Parse("OPT1, OPT2;OPT1");
            Assert.Equal("OPT1,OPT2", options.ToString());
            Assert.True(options.ContainsAll(Options.Parse("OPT2")));
            Assert.False(Options.Parse("OPT1").ContainsAll(options));
            Assert.True(options.Equals(Options.Parse("OPT2,OPT1")));
        }

        [Fact]
        public void MessagesComeFromTheEmbeddedResources()
        {
            ConfigurationDataManager manager = new ConfigurationDataManager();
            // No adapter is registered under this name, so GetData throws, and the resource-based
            // message must include the name.
            var error = Assert.Throws<ConfigurationDataAdapterNotSetException>(() => manager.GetData(null, "k", typeof(string), "NoSuchAdapter"));
            Assert.Contains("NoSuchAdapter", error.Message);
            Assert.False(string.IsNullOrEmpty(TmLicenseType.AgilentInternal.Description));
        }

        [Fact]
        public void VisaAddressesParseBuildAndRefuseBadNames()
        {
            VisaAddress gpib = new VisaAddress("GPIB0::5::3::INSTR");
            Assert.Equal(VisaAddressType.Gpib, gpib.InterfaceType);
            Assert.Equal(VisaResourceType.Instr, gpib.ResourceType);
            Assert.Equal(5, gpib.Gpib.PrimaryAddress);
            Assert.Equal(3, gpib.Gpib.SecondaryAddress);

            Assert.Equal(5025, new VisaAddress("TCPIP0::localhost::5025::SOCKET").Tcpip.Port);
            Assert.Equal(new VisaAddress("GPIB0::22::INSTR"), VisaAddress.CreateGpibAddress(0, 22, null));
            // GPIB primary addresses run from 0 to 30, so 40 is refused as a malformed resource
            // name.
            Assert.Throws<VisaResourceNameFormatException>(() => new VisaAddress("GPIB0::40::INSTR"));

            // Parsing ignores case and treats a missing board number as board 0, and the hash
            // agrees, since the HashSet lookup succeeds.
            Assert.Contains(new VisaAddress("gpib::22::instr"), new HashSet<VisaAddress> { VisaAddress.CreateGpibAddress(0, 22, null) });
            Assert.Equal(string.Empty, new VisaAddress(string.Empty).ToString());
            Assert.Equal("ASRL1::INSTR", VisaAddress.CreateAslrAddress(1).ResourceName);
            Assert.NotEqual(VisaAddress.CreateVxiAddress(0, 1), VisaAddress.CreateVxiAddress(0, 2));
        }
    }
}
