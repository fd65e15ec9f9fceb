/*
 * Checks the judgment machinery behind tolerance limits. The guardband rules place acceptance
 * limits, and a service lists and configures the judgment schemes. Linear and logarithmic
 * tolerance limits run inside a plan, and a custom limit is built on the protected comparison
 * helpers. Limits run under a host and are added to a HostPlan before Assemble and Check, and the
 * tests read the published records back from the host's results.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    /// <summary>A plan that only hosts components, as the limits' parent.</summary>
    public class HostPlan : TestPlan
    {
        /// <summary>
        /// Adds the component to the plan's container and returns it with its static type, so a
        /// test can create, add and keep a limit in one expression.
        /// </summary>
        public T Add<T>(T component, string name) where T : IComponent
        {
            Components.Add(component, name);
            return component;
        }
    }

    public class RangeLimit : Limit
    {
        /// <summary>
        /// Supplies the outcome for UserCheck and must be set before Check runs.
        /// </summary>
        public Func<Outcome> Rule;
        protected override void UserCheck() { SetOutcome(Rule()); }
        protected override void UserPublishResults() { }
        /// <summary>
        /// Static wrappers that expose the protected comparison helpers to tests.
        /// </summary>
        public static Outcome TwoSided(TwoSidedComparisonType type, object result, object min, object max) { return DoTwoSidedComparison(type, result, min, max); }
        public static Outcome SingleSided(SingleSidedComparisonType type, object result, object value) { return DoSingleSidedComparison(type, result, value); }
    }

    public class LimitTests
    {
        /// <summary>
        /// Tolerance limits are fixed at 0 and 10; k feeds both coverage factors and u is the
        /// standard uncertainty, both null when omitted.
        /// </summary>
        private static JudgmentData Data(double result, double? k = null, double? u = null)
        {
            return new JudgmentData { UpperToleranceLimit = 10, LowerToleranceLimit = 0, Result = result, AcceptanceLimitCoverageFactor = k, NinetyFivePercentCoverageFactor = k, StandardUncertainty = u };
        }

        [Fact]
        public void GuardbandRulesMoveTheAcceptanceLimits()
        {
            using (new StandInHost())
            {
                // With zero guardband the acceptance limits equal the tolerance limits, so 5 is
                // accepted.
                JudgmentResult zero = new ZeroGuardbandJudgment(StandardsCompliance.ZeroGuardband).PerformTwoSidedJudgment(Data(5));
                Assert.True(zero.Accepted);
                Assert.Equal(10, zero.UpperAcceptanceLimit);
                Assert.Equal(0, zero.LowerAcceptanceLimit);

                ExpandedUncertaintyGuardbandJudgment expanded = new ExpandedUncertaintyGuardbandJudgment(StandardsCompliance.Expanded);
                // Expanded uncertainty k*u = 2*0.5 = 1 pulls each acceptance limit inward by 1, to
                // 9 and 1, so 9.5 is rejected although it is inside tolerance.
                JudgmentResult guarded = expanded.PerformTwoSidedJudgment(Data(9.5, 2, 0.5));
                Assert.False(guarded.Accepted);
                Assert.Equal(9, guarded.UpperAcceptanceLimit);
                Assert.Equal(1, guarded.LowerAcceptanceLimit);

                ManagedRiskGuardbandJudgment risk = new ManagedRiskGuardbandJudgment(StandardsCompliance.ManagedRisk);
                // Worked values: with k = 2 and u = 2, both acceptance limits move inward by
                // 1.6227. With u = 0.5 the upper one stays at 10.
                JudgmentResult managed = risk.PerformTwoSidedJudgment(Data(5, 2, 2));
                Assert.Equal(8.3773, managed.UpperAcceptanceLimit.Value, 4);
                Assert.Equal(1.6227, managed.LowerAcceptanceLimit.Value, 4);
                Assert.Equal(10, risk.PerformTwoSidedJudgment(Data(5, 2, 0.5)).UpperAcceptanceLimit.Value, 9);

                // A NaN standard uncertainty is refused with a judgment argument exception.
                Assert.Throws<JudgmentArgumentException>(() => expanded.PerformTwoSidedJudgment(Data(5, 2, double.NaN)));
            }
        }

        [Fact]
        public void JudgmentServiceOffersTheSchemesAndRefusesAConfigurationWithoutOverall()
        {
            using (new StandInHost())
            {
                JudgmentProvider provider = new JudgmentProvider();
                // The provider lists the five schemes in this order, Overall first.
                Assert.Equal(new[] { "Overall", "Commercial", "ZeroGuardband", "ExpandedUncertainty", "ManagedRisk" },
                    provider.GetJudgmentComponents(null).Select(j => j.JudgmentName));
                Judgment[] withoutOverall = provider.GetJudgmentComponents(null).Where(j => j.JudgmentName != "Overall").ToArray();
                // Configure refuses a set of judgments that lacks Overall.
                Assert.Throws<ArgumentException>(() => provider.Configure(withoutOverall, provider.StandardsComplianceSet));

                StandardsConverter converter = new StandardsConverter();
                // Converting a standard to a string and back keeps its description and whether it
                // reports indeterminate.
                StandardsCompliance back = (StandardsCompliance)converter.ConvertFromInvariantString(converter.ConvertToInvariantString(StandardsCompliance.ManagedRisk));
                Assert.Equal(StandardsCompliance.ManagedRisk.Description, back.Description);
                Assert.Equal(StandardsCompliance.ManagedRisk.ReportsIndeterminate, back.ReportsIndeterminate);
            }
        }

        [Fact]
        public void ToleranceLimitsJudgeWithEveryScheme()
        {
            using (StandInHost host = new StandInHost())
            {
                HostPlan plan = new HostPlan();
                // Each limit is added to the plan, then assembled, then checked, in that order.
                TwoSidedToleranceLimit limit = plan.Add(new TwoSidedToleranceLimit { UpperToleranceLimit = 10, LowerToleranceLimit = 0, Result = 5 }, "Limit");
                limit.Assemble();
                limit.Check();
                Assert.Equal(PrimaryOutcome.Pass, limit.Outcome.PrimaryOutcome);
                // The check attaches four supplemental outcomes alongside the primary one, and the
                // record holds the result as the double 5.0.
                Assert.Equal(4, limit.Outcome.SupplementalOutcomes.Count());
                Assert.Contains(host.Results.RecordsOf(limit), r => Equals(r["Result"], 5.0));

                // Same expanded-uncertainty numbers as above: 9.5 lies inside tolerance but beyond
                // the acceptance limit 9, so the secondary outcome is Indeterminate.
                TwoSidedToleranceLimit edge = plan.Add(new TwoSidedToleranceLimit { UpperToleranceLimit = 10, LowerToleranceLimit = 0, Result = 9.5,
                    NinetyFivePercentCoverageFactor = 2, AcceptanceLimitCoverageFactor = 2, StandardUncertainty = 0.5 }, "Edge");
                edge.Assemble();
                edge.Check();
                Assert.Equal("Indeterminate", edge.Outcome.SecondaryOutcome);

                // 11 exceeds the upper limit 10 and fails; below, 1 is above the lower limit 0 and
                // passes.
                OneSidedUpperToleranceLimit upper = plan.Add(new OneSidedUpperToleranceLimit { UpperToleranceLimit = 10, Result = 11 }, "Upper");
                upper.Assemble();
                upper.Check();
                Assert.Equal(PrimaryOutcome.Fail, upper.Outcome.PrimaryOutcome);

                OneSidedLowerToleranceLimit lower = plan.Add(new OneSidedLowerToleranceLimit { LowerToleranceLimit = 0, Result = 1 }, "Lower");
                lower.Assemble();
                lower.Check();
                Assert.Equal(PrimaryOutcome.Pass, lower.Outcome.PrimaryOutcome);
            }
        }

        [Fact]
        public void LogarithmicLimitsJudgeLinearResults()
        {
            using (StandInHost host = new StandInHost())
            {
                HostPlan plan = new HostPlan();
                // WattsToDbm converts 0.005 W to 10*log10(5 mW) = 6.99 dBm, which lies inside 0 to
                // 10, and the record holds the converted value.
                TwoSidedLogToleranceLimit limit = plan.Add(new TwoSidedLogToleranceLimit { ResultConversionMethod = ResultConversionMethod.WattsToDbm,
                    LogarithmicUpperLimit = 10, LogarithmicLowerLimit = 0, LinearResult = 0.005 }, "Power");
                limit.Assemble();
                limit.Check();
                Assert.Equal(PrimaryOutcome.Pass, limit.Outcome.PrimaryOutcome);
                Assert.Contains(host.Results.RecordsOf(limit), r => r["Result"] is double && Math.Abs((double)r["Result"] - 6.99) < 0.01);

                // 6.99 dBm is above an upper limit of 0 dBm, so this limit fails, while the lower
                // limit of 0 below passes.
                OneSidedUpperLogToleranceLimit upper = plan.Add(new OneSidedUpperLogToleranceLimit { ResultConversionMethod = ResultConversionMethod.WattsToDbm,
                    LogarithmicUpperLimit = 0, LinearResult = 0.005 }, "Upper");
                upper.Assemble();
                upper.Check();
                Assert.Equal(PrimaryOutcome.Fail, upper.Outcome.PrimaryOutcome);

                OneSidedLowerLogToleranceLimit lower = plan.Add(new OneSidedLowerLogToleranceLimit { ResultConversionMethod = ResultConversionMethod.WattsToDbm,
                    LogarithmicLowerLimit = 0, LinearResult = 0.005 }, "Lower");
                lower.Assemble();
                lower.Check();
                Assert.Equal(PrimaryOutcome.Pass, lower.Outcome.PrimaryOutcome);

                // With no conversion the linear result is compared directly: 12 exceeds 10, and
                // the record keeps 12.0 unchanged.
                TwoSidedLogToleranceLimit linear = plan.Add(new TwoSidedLogToleranceLimit { ResultConversionMethod = ResultConversionMethod.None,
                    LogarithmicUpperLimit = 10, LogarithmicLowerLimit = 0, LinearResult = 12 }, "Linear");
                linear.Assemble();
                linear.Check();
                Assert.Equal(PrimaryOutcome.Fail, linear.Outcome.PrimaryOutcome);
                Assert.Contains(host.Results.RecordsOf(linear), r => Equals(r["Result"], 12.0));

                // With no conversion, -1 is compared directly with the lower limit 0 and fails.
                OneSidedLowerLogToleranceLimit linearLower = plan.Add(new OneSidedLowerLogToleranceLimit { ResultConversionMethod = ResultConversionMethod.None,
                    LogarithmicLowerLimit = 0, LinearResult = -1 }, "LinearLower");
                linearLower.Assemble();
                linearLower.Check();
                Assert.Equal(PrimaryOutcome.Fail, linearLower.Outcome.PrimaryOutcome);
            }
        }

        [Fact]
        public void CustomLimitsCompareAndRefuseUnsupportedResults()
        {
            using (new StandInHost())
            {
                // Inclusive passes 5 within 0 to 10, and 3 is not less than 2.5. An int -1 against
                // an unsigned 0 is not greater or equal, so mixed numeric types still compare by
                // value.
                Assert.Equal(Outcome.Pass, RangeLimit.TwoSided(TwoSidedComparisonType.Inclusive, 5, 0, 10));
                Assert.Equal(Outcome.Fail, RangeLimit.SingleSided(SingleSidedComparisonType.LessThan, 3, 2.5));
                Assert.Equal(Outcome.Fail, RangeLimit.SingleSided(SingleSidedComparisonType.GreaterThanOrEqual, -1, 0u));

                // With AddToResults false, Check runs without the limit being added to any plan
                // and returns the outcome the rule gives.
                RangeLimit limit = new RangeLimit { AddToResults = false, Rule = () => RangeLimit.TwoSided(TwoSidedComparisonType.Inclusive, 5, 0, 10) };
                Assert.Equal(Outcome.Pass, limit.Check());

                // A result type the comparison cannot handle throws a test exception whose message
                // names the type.
                var error = Assert.Throws<TestException>(() => RangeLimit.TwoSided(TwoSidedComparisonType.Inclusive, new object(), 0, 10));
                Assert.Equal("The result type System.Object is not supported.", error.Message);
            }
        }
    }
}
