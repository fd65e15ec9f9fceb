// The start of the program. It plays the test executive's part: it builds the stand-in host, then loads
// and runs the small test application below the way an executive would.
using System;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.Example
{
    /// <summary>The frequencies a test measures at.</summary>
    public class FrequencyPoints : DrivingData
    {
        public FrequencyPoints()
        {
            Columns.Add("Frequency", typeof(double));
            // Each row's value is in hertz: 1e9 and 2e9, labelled 1 GHz and 2 GHz.
            AddRow("1 GHz", new object[] { 1e9 });
            AddRow("2 GHz", new object[] { 2e9 });
        }
    }

    /// <summary>Measures a loss at each frequency and judges it against 0 to 10 dB.</summary>
    public class LossTest : Test
    {
        private readonly FrequencyPoints m_points = new FrequencyPoints();
        /// <summary>
        /// A measurement passes when it lies between 0 and 10 dB, judged on the Result set for each
        /// row below.
        /// </summary>
        private readonly TwoSidedToleranceLimit m_limit = new TwoSidedToleranceLimit { UpperToleranceLimit = 10, LowerToleranceLimit = 0 };

        public LossTest()
        {
            // Adds the limit to the test's components under the name "Limit".
            Components.Add(m_limit, "Limit");
        }

        /// <summary>Loss in dB per GHz of the simulated path.</summary>
        public double LossPerGigahertz { get; set; }

        protected override void UserRun()
        {
            base.UserRun();
            // Worked example: with LossPerGigahertz 2 the two rows give 2 dB and 4 dB, both inside
            // the limit, while with 6 they give 6 dB and 12 dB, and 12 dB is above the upper limit
            // of 10.
            SetOutcome(LoopDrivingData(m_points, (row, index) =>
            {
                // Dividing the frequency by 1e9 turns hertz into gigahertz, so the per-gigahertz
                // rate yields dB.
                m_limit.Result = LossPerGigahertz * (double)row["Frequency"] / 1e9;
                // Check must follow the assignment of Result, so that Outcome is the judgement of
                // this row.
                m_limit.Check();
                return m_limit.Outcome;
            }));
        }
    }

    /// <summary>The plan: an insertion loss test that passes and a cable test that fails.</summary>
    public class LossPlan : TestPlan
    {
        protected override Sequence CreateSequence()
        {
            Sequence sequence = new Sequence { Locator = "TM:/ExampleApp/LossPlan/Sequence" };
            Components.Add(sequence, "Sequence");
            // Each test's locator extends the plan locator "TM:/ExampleApp/LossPlan" that Main
            // loads, and its site name is the second argument, which Main prints with its outcome.
            sequence.Items.Add(new LossTest { Locator = "TM:/ExampleApp/LossPlan/InsertionLoss", LossPerGigahertz = 2 }, "InsertionLoss");
            sequence.Items.Add(new LossTest { Locator = "TM:/ExampleApp/LossPlan/CableLoss", LossPerGigahertz = 6 }, "CableLoss");
            return sequence;
        }
    }

    public class ExampleApp : TestApplication
    {
        protected override void InitializeChildComponents()
        {
            base.InitializeChildComponents();
            // Calls the base first, then registers the LossPlan type with its names and
            // description so that ListTestPlans can report it.
            CreateTestPlanInfo(typeof(LossPlan), "LossPlan", "Loss", "Loss plan", "Insertion and cable loss", "1.0");
        }
    }

    public static class Program
    {
        public static int Main()
        {
            // The host is disposed at the end of this block, after the plan has been closed.
            using (StandInHost host = new StandInHost())
            {
                ExampleApp application = new ExampleApp();
                foreach (TestPlanInfo plan in application.ListTestPlans())
                {
                    Console.WriteLine("Test plan: {0} ({1})", plan.Identifier, plan.LongName);
                }

                TestPlanConstructionInfo construction = new TestPlanConstructionInfo("TM:/ExampleApp/LossPlan", null, null);
                try
                {
                    // A refused load throws InvalidLicenseException, which is reported here so
                    // that the program still goes on to load the plan for editing.
                    application.LoadTestPlan(construction);
                    Console.WriteLine("Loaded for run.");
                }
                catch (InvalidLicenseException e)
                {
                    Console.WriteLine("Load for run refused: {0}: {1}", e.GetType().Name, e.Message);
                }

                // Loads the same plan again for editing and runs its active sequence directly.
                TestPlan edited = application.LoadTestPlanToEdit(construction);
                Sequence sequence = edited.ActiveSequence;
                sequence.Run();
                foreach (Sequence.SequenceItem item in sequence.Items)
                {
                    // Each child is cast to ITmExecutable to read its outcome and is shown under
                    // its site name, InsertionLoss or CableLoss.
                    Console.WriteLine("{0}: {1}", item.Child.Site.Name, ((ITmExecutable)item.Child).Outcome);
                }
                Console.WriteLine("{0}: {1}", edited.Site.Name, sequence.Outcome);
                application.CloseTestPlan();
            }
            // The exit code is 0 whatever outcomes were printed above.
            return 0;
        }
    }
}
