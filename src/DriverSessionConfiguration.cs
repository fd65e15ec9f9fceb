using System;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Describes the instrument driver to open on a VISA address for an acquisition.
    /// </summary>
    [TypeConverter(typeof(SessionConfigurationConverter))]
    [Serializable]
    public class DriverSessionConfiguration
    {
        /// <summary>
        /// The name of the property that holds the VISA address.
        /// </summary>
        public const string VisaResourceNamePropertyName = "VisaResourceName";

        /// <summary>
        /// Creates the configuration.
        /// </summary>
        /// <param name="description">A description of the session.</param>
        /// <param name="visaResourceName">The VISA address of the instrument.</param>
        /// <param name="driverType">The type of the driver.</param>
        public DriverSessionConfiguration(string description, string visaResourceName, TypeInformation driverType)
        {
            Description = description;
            // A null address stays null rather than being wrapped; any other string becomes a
            // VisaAddress. The property's name must keep matching VisaResourceNamePropertyName,
            // which holds it as text.
            VisaResourceName = visaResourceName == null ? null : new VisaAddress(visaResourceName);
            DriverType = driverType;
        }

        /// <summary>Gets or sets the description of the session.</summary>
        public string Description { get; set; }

        /// <summary>Gets or sets the VISA address of the instrument.</summary>
        public VisaAddress VisaResourceName { get; set; }

        /// <summary>Gets or sets the type of the driver.</summary>
        public TypeInformation DriverType { get; set; }
    }
}
