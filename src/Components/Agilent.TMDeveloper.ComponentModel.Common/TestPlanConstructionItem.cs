namespace Agilent.TMDeveloper.ComponentModel
{
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;

   /// <summary>
   /// Class TestPlanConstructionItem represents a test plan construction item.
   /// This is an item in the test plan construction info that will be passed to TestExec.exe
   /// to launch the TestPlan construction wizard.
   /// </summary>
   [DataContract]
   public class TestPlanConstructionItem : IExtensibleDataObject
   {
      /// <summary>
      /// Constructor for the TestPlanConstructionItem class.
      /// </summary>
      /// <param name="name">The name of the test.</param>
      /// <param name="testSettings">The test construction settings.</param>
      /// <param name="resourceMappings">The resource mappings.</param>
      public TestPlanConstructionItem(string name, TestPlanConstructionTestData[] testSettings, ResourceMappingData[] resourceMappings)
      {
         this.Name = name;
         // Both arrays are kept by reference, so changes the caller makes afterwards change what
         // is serialized. Null and empty arrays are passed through unchecked.
         this.TestSettings = testSettings;
         // Resource mappings with an empty acquisition ID unmap that resource rather than map it.
         this.ResourceMappings = resourceMappings;
      }

      /// <summary>
      /// The name of the test function.
      /// </summary>
      [DataMember]
      public string Name { get; private set; }

      /// <summary>
      /// The construction settings for this test.
      /// </summary>
      [DataMember]
      public TestPlanConstructionTestData[] TestSettings { get; private set; }

      /// <summary>
      /// This is the resouce mappings
      /// </summary>
      [DataMember]
      public ResourceMappingData[] ResourceMappings { get; private set; }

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
