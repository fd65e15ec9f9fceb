using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// A class the holds the ResourcePropertyIdentifier information
    /// </summary>
    [DataContract]
    public class ResourcePropertyIdentifier
    {
        /// <summary>
        /// Constructor that sets the given values to ResourceAcquisitionIdentifier, PropertyName and OwnerType
        /// </summary>
        /// <param name="resourceAcquisitionIdentifier">the resource acquisition identifier value</param>
        /// <param name="propertyName">the property name value</param>
        /// <param name="ownerType">the validation type name value</param>
        public ResourcePropertyIdentifier(string resourceAcquisitionIdentifier, string propertyName, string ownerType)
        {
            ResourceAcquisitionIdentifier = resourceAcquisitionIdentifier;
            PropertyName = propertyName;
            OwnerType = ownerType;
        }

        /// <summary>
        /// Gets or sets the ResourceAcquisitionIdentifier Information
        /// </summary>
        [DataMember]
        public string ResourceAcquisitionIdentifier { get; private set; }
        
        /// <summary>
        /// Gets or sets the PropertyName Information
        /// </summary>
        [DataMember]
        public string PropertyName { get; private set; }
        
        /// <summary>
        /// Gets or sets the validation OwnerType
        /// </summary>
        [DataMember]
        public string OwnerType { get; private set; }

        /// <summary>
        /// All three fields must match exactly, using ordinal string equality, for this to return
        /// true.
        /// </summary>
        public bool Equals(ResourcePropertyIdentifier obj)
        {
            if (obj.ResourceAcquisitionIdentifier == ResourceAcquisitionIdentifier
                && obj.PropertyName == PropertyName 
                && obj.OwnerType == OwnerType)
                return true;

            return false;
        }

        public override bool Equals(object obj)
        {
            // A non-null object of another type is never equal to this one.
            return (obj is ResourcePropertyIdentifier) && (Equals((ResourcePropertyIdentifier)obj));
        }

        public override int GetHashCode()
        {
            // Equal instances always hash the same, because each field's hash is combined with
            // XOR.
            return ResourceAcquisitionIdentifier.GetHashCode() ^ PropertyName.GetHashCode() ^ OwnerType.GetHashCode();
        }

        public static bool operator ==(ResourcePropertyIdentifier lhs, ResourcePropertyIdentifier rhs)
        {
            // The static object.Equals treats two nulls as equal and one null as unequal.
            // Otherwise it calls the override above, so no null reaches the typed Equals from
            // here.
            return Equals(lhs, rhs);
        }

        public static bool operator !=(ResourcePropertyIdentifier lhs, ResourcePropertyIdentifier rhs)
        {
            // Defined through ==, so the two operators can never disagree.
            return !(lhs == rhs);
        }
    }
}
