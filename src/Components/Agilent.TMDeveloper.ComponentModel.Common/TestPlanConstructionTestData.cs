namespace Agilent.TMDeveloper.ComponentModel
{
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;
   using Agilent.TMFramework.ComponentModel;

   /// <summary>
   /// Class TestPlanConstructionTestData represents the settings of a test within a test plan construction item.
   /// This is an item in the test plan construction info that will be passed to TestExec.exe
   /// to launch the TestPlan construction wizard.
   /// </summary>
   [DataContract]
   public class TestPlanConstructionTestData : IExtensibleDataObject
   {
      /// <summary>
      /// Constructor for the TestPlanConstructionTestData class.
      /// </summary>
      /// <param name="testId">The id of the test that this object represents.</param>
      /// <param name="selected">True if the test should be initially selected in the test plan construction wizard.</param>
      /// <param name="enabled">True if the test should be enabled in the test plan construction wizard.</param>
      /// <param name="ordinal">The ordinal position of the test.</param>
      /// <param name="outcome">The outcome of the test.</param>
      public TestPlanConstructionTestData(string testId, bool? selected, bool? enabled, int? ordinal, Outcome outcome)
      {
         this.TestId = testId;
         // Null for Selected, Enabled or Ordinal carries meaning: it leaves the wizard to apply
         // its own default. These must stay nullable rather than default to false or zero, which
         // would override that choice.
         this.Selected = selected;
         this.Enabled = enabled;
         // Outcome.Unknown plays the same role for the outcome that null plays for the other
         // settings. Any other value overrides the outcome from the SequenceFile.
         this.Outcome = outcome;
         // The ordinal is not range-checked here; the wizard reads it as the test's position in
         // the plan.
         this.Ordinal = ordinal;
      }

      /// <summary>
      /// The ID of the test that these settings refer to.
      /// </summary>
      [DataMember]
      public string TestId { get; private set; }

      /// <summary>
      /// If true, the test should be enabled in the test plan construction wizard.
      /// Sending in a value of null causes the test plan construction wizard to choose its normal default value (which generally is to enable the test).
      /// </summary>
      [DataMember]
      public bool? Enabled { get; private set; }

      /// <summary>
      /// If true, the test should be selected in the test plan construction wizard.
      /// Sending in a value of null causes the test plan construction wizard to choose its normal default value (which generally is to select the test).
      /// </summary>
      [DataMember]
      public bool? Selected { get; private set; }

      /// <summary>
      /// The ordinal location of the test (its position in the test plan).
      /// Sending in a value of null causes the test plan construction wizard to choose its normal default value (which generally is the position in which it appears in the SequenceFile).
      /// </summary>
      [DataMember]
      public int? Ordinal { get; private set; }

      /// <summary>
      /// The outcome of the test.
      /// Sending in a value of Outcome.Unknown causes the test plan construction wizard to choose its normal default value (which generally is the outcome from the SequenceFile).
      /// </summary>
      [DataMember]
      public Outcome Outcome { get; private set; }

      #region IExtensibleDataObject Members

      /// <summary>
      /// This is the storage for unknown data that we receive that we don't recognize.
      /// </summary>
      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This is required by the WCF  Forward Compatability contract.")]
      ExtensionDataObject IExtensibleDataObject.ExtensionData
      {
         // This holds unknown members received from a newer sender so they survive a round trip
         // instead of being dropped.
         get;
         set;
      }

      #endregion
   }
}
