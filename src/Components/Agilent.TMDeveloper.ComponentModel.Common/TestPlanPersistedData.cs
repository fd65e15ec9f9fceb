namespace Agilent.TMDeveloper.ComponentModel
{
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;

   /// <summary>
   /// This class provides a convenient way for the test program to send custom data to the
   /// TestExec engine that will be persisted along with the test results.
   /// </summary>
   [DataContract]
   public class TestPlanPersistedData
   {
      /// <summary>
      /// Constructor for the TestPlanPersistedData class.
      /// </summary>
      /// <param name="items">The items stored in the persisted data.</param>
      public TestPlanPersistedData(TestPlanPersistedDataItem[] items)
      {
         // Items is stored by reference without a check. A null or empty array means no custom
         // data is persisted.
         this.Items = items;
      }

      /// <summary>
      /// The items stored in the persisted data.
      /// </summary>
      [DataMember]
      public TestPlanPersistedDataItem[] Items { get; private set; }
   }
}
