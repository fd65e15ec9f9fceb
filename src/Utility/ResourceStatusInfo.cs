using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// A class there holds the Resource status information
    /// </summary>
    [DataContract]
    public class ResourceStatusInfo
    {
        /// <summary>
        /// Constructor that sets the given values to ResourceAcquisitionId, Status and StatusAdditionalInformation 
        /// </summary>
        /// <param name="resourceAcquisitionId">the resource acquisition identifier value</param>
        /// <param name="status">the resource status value</param>
        /// <param name="statusAdditionalInformation">the resource status additional information value</param>
        public ResourceStatusInfo(string resourceAcquisitionId, ResourceStatus status, string[] statusAdditionalInformation)
        {
            // DataContractSerializer fills DataMember properties through their private setters, so
            // deserialized instances skip this constructor.
            ResourceAcquisitionId = resourceAcquisitionId;
            Status = status;
            // The array reference is stored as given, not copied. Later changes by the caller show
            // up in this instance.
            StatusAdditionalInformation = statusAdditionalInformation;
        }
        
        /// <summary>
        /// Gets or sets the ResourceAcquisitionId Information
        /// </summary>
        [DataMember]
        public string ResourceAcquisitionId { get; private set; }
        
        /// <summary>
        /// Gets or sets the Status Information
        /// </summary>
        [DataMember]
        public ResourceStatus Status { get; private set; }
        
        /// <summary>
        /// Gets or sets the StatusAdditionalInformation Information
        /// </summary>
        [DataMember]
        public string[] StatusAdditionalInformation { get; private set; }

        /// <summary>
        /// Returns the string message of the calibration expiration
        /// </summary>
        /// <param name="calibrationType">the calibration type</param>
        /// <param name="expiration">the expired date</param>
        /// <returns>the string message of the calibration expiration</returns>
        public static string GetExpiredCalibrationInformation(string calibrationType, DateTime expiration)
        {
            // The date uses the long date pattern of the current culture, so the text varies with
            // the machine's locale.
            return string.Format("Calibration {0} of the Resource has been Expired since {1}", 
                string.IsNullOrEmpty(calibrationType) ? calibrationType : " " + calibrationType, 
                expiration.ToLongDateString());
        }

        /// <summary>
        /// Returns the string message of the property error information
        /// </summary>
        /// <param name="propertyName">the property name</param>
        /// <param name="ownerType">the type of the property owner</param>
        /// <param name="propertyErrorInformation">the error information</param>
        /// <returns>the string message of the property error</returns>
        public static string GetPropertyErrorInformation(string propertyName, string ownerType, string propertyErrorInformation)
        {
            // For example, ("Range", "Meter", "out of bounds") gives "Property Range defined in
            // Meter has following Error : out of bounds". A null argument is formatted as an empty
            // string.
            return string.Format("Property {0} defined in {1} has following Error : {2}", propertyName, ownerType, propertyErrorInformation);
        }
    }
}
