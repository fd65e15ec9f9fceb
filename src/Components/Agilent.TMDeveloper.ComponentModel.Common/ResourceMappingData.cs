namespace Agilent.TMDeveloper.ComponentModel
{
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;

   /// <summary>
   /// Data transfer object for the resource to acquisition mapping.
   /// </summary>
   [DataContract]
   public class ResourceMappingData : IExtensibleDataObject
   {
      /// <summary>
      /// Constructor for the ResourceMappingData.
      /// </summary>
      /// <param name="resourceId">The resource associated with the 
      /// <paramref name="acquisitionId"/>.</param>
      /// <param name="acquisitionId">The acquisition associated with the 
      /// <paramref name="resourceId"/>. If empty, it is assumed that the 
      /// <paramref name="resourceId"/> is being unmapped from any acquisition.</param>
      public ResourceMappingData(string resourceId, string acquisitionId)
      {
         this.ResourceId = resourceId;
         // An empty acquisition ID means the resource is being unmapped from any acquisition. The
         // value is stored as given and nothing here checks it.
         this.AcquisitionId = acquisitionId;
      }

      /// <summary>
      /// The ID of the resource.
      /// </summary>
      [DataMember]
      public string ResourceId { get; private set; }

      /// <summary>
      /// The ID of the acquisition.
      /// </summary>
      [DataMember]
      public string AcquisitionId { get; private set; }

      #region IExtensibleDataObject Members

      /// <summary>
      /// This is the storage for unknown data that we receive that we don't recognize.
      /// </summary>
      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This is required by the WCF  Forward Compatability contract.")]
      ExtensionDataObject IExtensibleDataObject.ExtensionData
      {
         // The data contract serializer fills this with members this type does not know. They are
         // kept and written back, so a round trip through an older reader does not drop them.
         get;
         set;
      }

      #endregion
   }
}
