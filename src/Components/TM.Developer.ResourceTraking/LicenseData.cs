namespace Agilent.TMDeveloper.ComponentModel
{
    using System.Runtime.Serialization;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Cryptography;
    using Agilent.TMDeveloper.ComponentModel.Utility;

    /// <summary>
    /// This class is used to pass our license data back to TestExec.
    /// </summary>
    [DataContract]
    public class LicenseData
    {
        /// <summary>
        /// Constructor for the LicenseData class. 
        /// </summary>
        public LicenseData()
        {
        }
    }
}
