namespace Agilent.TMDeveloper.ComponentModel
{
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;

   /// <summary>
   /// This class provides a convenient way for the test program to send custom data to the
   /// TestExec engine that will be persisted along with the test results.
   /// </summary>
   [DataContract]
   public class TestPlanPersistedDataItem
   {
      /// <summary>
      /// Constructor for the TestPlanPersistedDataItem class.
      /// </summary>
      /// <param name="name">The name of the item being stored.</param>
      /// <param name="value">The value being stored. This must contain only
      /// ASCII chars 32 to 126 and must be less than 500 chars in length.</param>
      public TestPlanPersistedDataItem(string name, string value)
      {
         this.Name = name;
         // The value must contain only ASCII characters 32 to 126 and be under 500 characters, so
         // a 500-character value is already too long. Nothing here enforces either rule, so the
         // caller must.
         this.Value = value;
      }

      /// <summary>
      /// The name of the Item to be persisted.
      /// </summary>
      [DataMember]
      public string Name { get; private set; }

      /// <summary>
      /// The value of the item to be persisted.
      /// This must contain only ASCII chars 32 to 126 and must be less than 500 chars in length.
      /// </summary>
      [DataMember]
      public string Value { get; private set; }
   }
}
