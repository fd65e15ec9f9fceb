namespace Agilent.TMDeveloper.ComponentModel
{
   using System;
   using System.Runtime.Serialization;

   /// <summary>
   /// This is a data transfer object containing additional data about the test plan context.
   /// This object is contained in the TestPlanConstructionInfo passed to the test plan construction wizard.
   /// </summary>
   [DataContract]
   public class TestPlanContextInfo
   {
      /// <summary>
      /// Constructor for the TestPlanContextInfo class.
      /// </summary>
      /// <param name="uutManufacturerInformation">The current UUT Manufacturer Information.</param>
      /// <param name="previousUutManufacturerInformation">The previous UUT Manufacturer Information.</param>
      /// <param name="station">The current station.</param>
      /// <param name="previousStation">The previous station.</param>
      /// <param name="process">The current process.</param>
      /// <param name="previousProcess">The previous process.</param>
      /// <param name="previousTestApplicationName">The name of the previous test application selected by the user.
      /// This value will be an empty string (or null) if there has been no such application selected.</param>
      /// <param name="previousTestPlanName">The name of the previous test plan selected by the user.
      /// This value will be an empty string (or null) if there has been no such test plan selected.</param>
      /// <param name="customSessionData">Custom data that will be persisted along with the test session.
      /// If null or empty, no custom data will be persisted.</param>
      /// <param name="licenseData">The license data.</param>
      public TestPlanContextInfo(
                       ManufacturerInformation uutManufacturerInformation,
                       ManufacturerInformation previousUutManufacturerInformation,
                       string station,
                       String previousStation,
                       string process,
                       string previousProcess,
                       string previousTestApplicationName,
                       string previousTestPlanName,
                       TestPlanPersistedData customSessionData,
                       LicenseData licenseData)
      {
         // Every argument is stored unchanged and none is checked for null. Unlike the other
         // contract types in this group, this class does not implement IExtensibleDataObject, so
         // members it does not know are dropped on deserialization.
         this.UutManufacturerInformation = uutManufacturerInformation;
         this.PreviousUutManufacturerInformation = previousUutManufacturerInformation;
         this.Station = station;
         this.PreviousStation = previousStation;
         this.Process = process;
         this.PreviousProcess = previousProcess;
         // For the previous application and test plan names, empty and null both mean nothing was
         // chosen before, and consumers must treat the two alike.
         this.PreviousTestApplicationName = previousTestApplicationName;
         this.PreviousTestPlanName = previousTestPlanName;
         // The customSessionData parameter is stored in the TestPlanPersistedData property, which
         // gives the member its contract name. Null or empty means no custom data is persisted
         // with the session.
         this.TestPlanPersistedData = customSessionData;
         // LicenseData declares no data members, so it serializes as an empty element; only its
         // presence or absence travels.
         this.LicenseData = licenseData;
      }

      /// <summary>
      /// The current UUT Manufacturer.
      /// </summary>
      [DataMember]
      public ManufacturerInformation UutManufacturerInformation { get; private set; }

      /// <summary>
      /// The previous UUT Manufacturer.
      /// </summary>
      [DataMember]
      public ManufacturerInformation PreviousUutManufacturerInformation { get; private set; }

      /// <summary>
      /// The current station.
      /// </summary>
      [DataMember]
      public string Station { get; private set; }

      /// <summary>
      /// The previous station.
      /// </summary>
      [DataMember]
      public string PreviousStation { get; private set; }

      /// <summary>
      /// The current process.
      /// </summary>
      [DataMember]
      public string Process { get; private set; }

      /// <summary>
      /// The previous process.
      /// </summary>
      [DataMember]
      public string PreviousProcess { get; private set; }

      /// <summary>
      /// The name of the previous test application selected by the user.
      /// This value will be an empty string (or null) if there has been no such application selected.
      /// </summary>
      [DataMember]
      public string PreviousTestApplicationName { get; private set; }

      /// <summary>
      /// The name of the previous test plan selected by the user.
      /// This value will be an empty string (or null) if there has been no such test plan selected.
      /// </summary>
      [DataMember]
      public string PreviousTestPlanName { get; private set; }

      /// <summary>
      /// Gets the test plan persisted data.
      /// </summary>
      [DataMember]
      public TestPlanPersistedData TestPlanPersistedData { get; private set; }

      /// <summary>
      /// Gets the license data.
      /// </summary>
      [DataMember]
      public LicenseData LicenseData { get; private set; }
   }
}
