/*
 * Tests the value types and their text converters: intervals, estimates in real, complex and polar
 * form, equipment and calibration data, environmental conditions, compatible-equipment rules, type
 * names, arrays, decorations, units, legacy filters, the flags editor and standard values. Most
 * checks are round trips, with a value formatted to invariant text, parsed back and compared to
 * the start. The private service classes stand in for the Windows Forms editor service, so the
 * flags editor can be driven with no user present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    /// <summary>
    /// Power-of-two values let checked items combine, so A and C give 5.
    /// </summary>
    [Flags]
    public enum Channels { None = 0, A = 1, B = 2, C = 4 }

    public class ValueTypeTests
    {
        /// <summary>
        /// Builds a descriptor named Dmm1 with the given model and options for the compatibility
        /// rules to rate.
        /// </summary>
        private static AssetDescriptor Asset(string model, params string[] options)
        {
            AssetDescriptor asset = new AssetDescriptor();
            asset.Initialize("Dmm1", new ManufacturerInformation("Agilent Technologies", model, "MY1", options, "1.0"), new EnvironmentalConditions(), new CalibrationStatus());
            return asset;
        }

        [Fact]
        public void IntervalsContainParsePrintAndRefuseReversedBounds()
        {
            // Open lower and closed upper bounds exclude 0 and include 10. The midpoint is (0 +
            // 10) / 2 = 5, and the text marks open with "(" and closed with "]".
            Interval interval = new Interval(0, 10, Interval.BoundaryType.Open, Interval.BoundaryType.Closed);
            Assert.False(interval.Contains(0));
            Assert.True(interval.Contains(10));
            Assert.Equal(5, interval.Midpoint);
            Assert.Equal("(0, 10]", interval.ToString());
            Assert.Equal(interval, Interval.Parse(interval.ToString()));

            IntervalArrayConverter arrays = new IntervalArrayConverter();
            // The array converter must round-trip a mixed list; the second interval uses the
            // two-argument form.
            Interval[] both = (Interval[])arrays.ConvertFromInvariantString(arrays.ConvertToInvariantString(new[] { interval, new Interval(1, 2) }));
            Assert.Equal(new[] { interval, new Interval(1, 2) }, both);

            // A minimum above the maximum is refused with both values in the message.
            var error = Assert.Throws<ArgumentException>(() => new Interval(5, 1));
            Assert.Equal("The interval minimum 5 is greater than its maximum 1.", error.Message);
        }

        [Fact]
        public void EstimatesConvertToTextAndBack()
        {
            EstimateConverter estimates = new EstimateConverter();
            // An estimate prints as its three numbers in parentheses, and parsing that text must
            // give an equal estimate.
            Assert.Equal("(1.5, 0.1, 10)", estimates.ConvertToInvariantString(new Estimate(1.5, 0.1, 10)));
            Assert.Equal(new Estimate(1.5, 0.1, 10), estimates.ConvertFromInvariantString("(1.5, 0.1, 10)"));

            TypeConverter complex = TypeDescriptor.GetConverter(typeof(ComplexEstimate));
            // In complex text the part after "+ i" becomes Imaginary.
            ComplexEstimate c = (ComplexEstimate)complex.ConvertFromInvariantString("(1, 0.1, 10)+ i(2, 0.2, 10)");
            Assert.Equal(new Estimate(2, 0.2, 10), c.Imaginary);
            Assert.Equal(c, complex.ConvertFromInvariantString(complex.ConvertToInvariantString(c)));

            TypeConverter polar = TypeDescriptor.GetConverter(typeof(PolarEstimate));
            // In polar text the part after "<" becomes Phase.
            PolarEstimate p = (PolarEstimate)polar.ConvertFromInvariantString("(1, 0.1, 10) <(45, 1, 10)");
            Assert.Equal(new Estimate(45, 1, 10), p.Phase);
            Assert.Equal(p, polar.ConvertFromInvariantString(polar.ConvertToInvariantString(p)));

            Estimate[] list = (Estimate[])new EstimateArrayConverter().ConvertFromInvariantString("{(1,0.1,10),(2,0.2,5)}");
            Assert.Equal(new[] { new Estimate(1, 0.1, 10), new Estimate(2, 0.2, 5) }, list);
            // An empty array must also survive formatting and parsing.
            Assert.Empty((Estimate[])new EstimateArrayConverter().ConvertFromInvariantString(new EstimateArrayConverter().ConvertToInvariantString(new Estimate[0])));

            // A lone estimate with no imaginary or phase part is rejected by both converters.
            Assert.Throws<ArgumentException>(() => complex.ConvertFromInvariantString("(1, 0.1, 10)"));
            Assert.Throws<ArgumentException>(() => polar.ConvertFromInvariantString("(1, 0.1, 10)"));
        }

        [Fact]
        public void EquipmentInformationParsesAndConverts()
        {
            // The comma-separated identification reply is split into manufacturer, model, serial
            // and firmware. The quoted option reply is split on commas into options.
            ManufacturerInformation info = ResourceAnalyzer.ParseQueryResponse("Agilent Technologies,34401A,MY41012345,11-5-2", "\"001,002\"");
            Assert.Equal("Agilent Technologies", info.Manufacturer);
            Assert.Equal("34401A", info.Model);
            Assert.Equal("MY41012345", info.Serial);
            Assert.Equal("11-5-2", info.FirmwareVersion);
            Assert.Equal(new[] { "001", "002" }, info.Options);

            // Expiration adds the interval to the start date, as the expected value shows.
            Assert.Equal(new DateTime(2024, 12, 31), new CalibrationStatus("C1", new DateTime(2024, 1, 1), TimeSpan.FromDays(365)).Expiration);

            // A condition holds a value and an allowed interval, and its text must parse back to
            // an equal condition.
            EnvironmentalCondition temperature = new EnvironmentalCondition(23, new Interval(18, 28));
            Assert.Equal(temperature, EnvironmentalCondition.Parse(temperature.ToString()));
            EnvironmentalConditions conditions = new EnvironmentalConditions(temperature, new EnvironmentalCondition(45), new EnvironmentalCondition(760), new EnvironmentalCondition(50));
            TypeConverter converter = TypeDescriptor.GetConverter(conditions);
            EnvironmentalConditions back = (EnvironmentalConditions)converter.ConvertFromInvariantString(converter.ConvertToInvariantString(conditions));
            Assert.Equal(conditions.Temperature, back.Temperature);
            Assert.Equal(conditions.LineFrequency, back.LineFrequency);

            // Non-numeric text is refused, and so is one condition's text given where the whole
            // set is expected.
            Assert.Throws<FormatException>(() => EnvironmentalCondition.Parse("warm"));
            Assert.Throws<FormatException>(() => converter.ConvertFromInvariantString("23 [18, 28]"));
        }

        [Fact]
        public void CompatibleEquipmentRatesAssets()
        {
            using (new StandInHost())
            {
                // The first rule needs the model pattern and option "001"; the "!" rule excludes a
                // model. The first asset has the option and is Complete, the second lacks it and
                // gets only Model, and the excluded model gives None although it has the option.
                CompatibleEquipments set = new CompatibleEquipments(new[] { "Agilent Technologies, 3440[12]A with 001", "!Agilent Technologies, 34402A" });
                Assert.Equal(CompatabilityMatch.Complete, set.Evaluate(Asset("34401A", "001", "002")));
                Assert.Equal(CompatabilityMatch.Model, set.Evaluate(Asset("34401A")));
                Assert.Equal(CompatabilityMatch.None, set.Evaluate(Asset("34402A", "001")));
                // A rule with no manufacturer part still yields its model.
                Assert.Equal("34401A", CompatibleEquipment.Parse("34401A with 001, 002").Model);
            }
        }

        [Fact]
        public void TypeNamesResolveAndLoadFromTheirCodebase()
        {
            // C# keyword names map to types in both directions.
            TypeTypeConverter types = new TypeTypeConverter();
            Assert.Equal(typeof(double), types.ConvertFromInvariantString("double"));
            Assert.Equal("int", types.ConvertToInvariantString(typeof(int)));

            // The assembly is copied to a fresh temporary folder. The type's assembly name is not
            // on the probing path, so loading must go through the copy's codebase URI.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string copy = Path.Combine(folder, "HostCopy.dll");
            File.Copy(typeof(FilterProvider).Assembly.Location, copy);
            TypeInformation info = new TypeInformation(typeof(FilterProvider).FullName, typeof(FilterProvider).FullName + ", NotOnTheProbingPath", new Uri(copy).AbsoluteUri);
            TypeConverter converter = TypeDescriptor.GetConverter(info);
            Assert.Equal(info, converter.ConvertFromInvariantString(converter.ConvertToInvariantString(info)));
            Type loaded = info.ResolveToType(true, true);
            Assert.Equal(typeof(FilterProvider).FullName, loaded.FullName);
        }

        [Fact]
        public void ArraysAndDecorationsConvertToTextAndBack()
        {
            // Braced lists parse to doubles, including exponent form.
            Assert.Equal(new[] { 1.5, 2, 3e3 }, new DoubleArrayConverter().ConvertFromInvariantString("{1.5, 2, 3e3}"));
            // Single or double quotes keep commas and spaces inside one item.
            Assert.Equal(new[] { "a", "b, c", " d " }, new TmStringArrayTypeConverter().ConvertFromInvariantString("{a, 'b, c', \" d \"}"));

            DecorationsTypeConverter decorations = new DecorationsTypeConverter();
            // Decorations are read as format, label and units, and print back in the same order.
            Decorations parsed = (Decorations)decorations.ConvertFromInvariantString("{F3, Voltage, V}");
            Assert.Equal("V", parsed.Units);
            Assert.Equal("F3", parsed.Format);
            Assert.Equal("Voltage", parsed.Label);
            Assert.Equal("{F3, Voltage, V}", decorations.ConvertToInvariantString(parsed));
        }

        [Fact]
        public void UnitsSplitIntoPrefixAndBaseAndRefuseOddCharacters()
        {
            UnitsConverter units = new UnitsConverter();
            SiPrefix scale;
            string baseUnits;
            // The prefix is split from the base unit and reported as a power of ten: "k" gives 3
            // and "m" gives -3.
            Assert.True(units.ParseUnits(null, "kHz", out scale, out baseUnits, false, false));
            Assert.Equal(3, scale.Value);
            Assert.Equal("Hz", baseUnits);
            Assert.True(units.ParseUnits(null, "mV", out scale, out baseUnits, false, false));
            Assert.Equal(-3, scale.Value);
            Assert.Equal("V", baseUnits);
            // "*" is not accepted in units, and the text is refused with this message.
            var error = Assert.Throws<Exception>(() => units.ConvertFromInvariantString("V*s"));
            Assert.Equal("The units value is not valid.", error.Message);
        }

        [Fact]
        public void LegacyFiltersBecomeExpressions()
        {
            bool failed;
            string why;
            // The legacy Model and Option terms become IsModel and HasOptions. The model is
            // lowercased and anchored.
            Assert.Equal("IsModel(\"^e8364b$\") && (HasOptions(\"014\"))", ModelOptionFilterConverter.MatchEquipment("Model = E8364B Option = 014", out failed, out why));
            Assert.False(failed);
            // Name becomes the asset prefix, and the "?" wildcard becomes "." in the pattern.
            Assert.Equal("DMM1.IsModel(\"^3440.a$\")", ModelOptionFilterConverter.MatchEquipment("Name = DMM1 Model = 3440?A", out failed, out why));
            // An unknown term sets the failed flag.
            ModelOptionFilterConverter.MatchEquipment("(Bogus) or (Model = E8364B)", out failed, out why);
            Assert.True(failed);
        }

        /// <summary>
        /// Instead of showing the drop-down, it checks A and C and clicks the Close button,
        /// standing in for a user.
        /// </summary>
        private class DropDownService : IWindowsFormsEditorService
        {
            public void DropDownControl(Control control)
            {
                CheckedListBox list = control.Controls.OfType<CheckedListBox>().Single();
                list.SetItemChecked(list.Items.IndexOf("A"), true);
                list.SetItemChecked(list.Items.IndexOf("C"), true);
                control.Controls.OfType<Panel>().Single().Controls.OfType<Button>().First(b => b.Text == "&Close").PerformClick();
            }

            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return DialogResult.OK; }
        }

        private class Services : IServiceProvider
        {
            /// <summary>
            /// Only the editor service is supplied; any other request gets null.
            /// </summary>
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? new DropDownService() : null; }
        }

        public class Configured
        {
            [Values(new object[] { "Low", "High" })]
            public string Range { get; set; }
        }

        [Fact]
        public void FlagsEditorAndStandardValuesOfferTheirChoices()
        {
            // Starting from None, the simulated checks give back A | C.
            object edited = new Agilent.TMFramework.ComponentModel.Utility.FlagsEnumUITypeEditor().EditValue(null, new Services(), Channels.None);
            Assert.Equal(Channels.A | Channels.C, edited);

            ValuesAttribute values = (ValuesAttribute)TypeDescriptor.GetProperties(typeof(Configured))["Range"].Attributes[typeof(ValuesAttribute)];
            // The standard values are the attribute's list, in its order.
            Assert.Equal(new object[] { "Low", "High" }, new SimpleListStandardValuesTypeConverter(values).GetStandardValues().Cast<object>());
        }
    }
}
