namespace Agilent.TMDeveloper.ComponentModel
{
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;
   using Agilent.TMFramework.ComponentModel;

   /// <summary>
   /// This is a class containing the information necessary to launch the TestPlan construction wizard
   /// in TestExec.exe.
   /// </summary>
   [DataContract]
   public class TestPlanConstructionInfo : IExtensibleDataObject
   {
      /// <summary>
      /// Constructor for the TestPlanConstructionInfo class.
      /// </summary>
      /// <param name="testPlanId">The Test TestPlan ID for which this construction info is being sent.</param>
      /// <param name="items">The test plan construction items.</param>
      /// <param name="sessionInfo">Information about the chosen hardware, UUT serial number, etc.</param>
      public TestPlanConstructionInfo(string testPlanId, TestPlanConstructionItem[] items, TestPlanContextInfo sessionInfo)
      {
         this.TestPlanId = testPlanId;
         // The array is stored by reference, not copied, so later changes by the caller show up
         // when it is serialized. Its entries should match the test IDs in the plan; nothing here
         // checks that.
         this.Items = items;
         // The parameter is named sessionInfo, but it is carried under the member name
         // TestPlanContextInfo. Renaming the property changes the data contract member name.
         TestPlanContextInfo = sessionInfo;
      }

      /// <summary>
      /// The test plan id for which this construction info should apply.
      /// </summary>
      [DataMember]
      public string TestPlanId { get; private set; }

      /// <summary>
      /// Collection on construction items (which should match up with the test IDs in the test plan).
      /// </summary>
      [DataMember]
      public TestPlanConstructionItem[] Items { get; private set; }

      /// <summary>
      /// Information about the chosen test hardware, UUT serial number, etc.
      /// </summary>
      [DataMember]
      public TestPlanContextInfo TestPlanContextInfo { get; private set; }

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
