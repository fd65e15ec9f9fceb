using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Represents context that the license will have an affinity
    /// for.
    /// </summary>
    [DataContract]
    public class TmLicenseContext
    {
        /// <summary>
        /// Private default ctor.
        /// </summary>
        TmLicenseContext()
        {
            // The constructor is private so instances come only from the factory methods below.
            // The unused fields default to empty values here so that Equals and GetHashCode see
            // empty strings rather than null. Deserialization does not run this constructor.
            DongleId = string.Empty;
            MacAddress = string.Empty;
            UutInformation = new ManufacturerInformation();
        }

        /// <summary>
        /// Creates an instance of <see cref="TmLicenseContext"/>
        /// for use when validating licenses that have an affinity
        /// for a Mac Address.
        /// </summary>
        /// <param name="macAddress">The Mac Address that the license
        /// has an affinity for.</param>
        /// <returns>Returns an instance of <see cref="TmLicenseContext"/>.</returns>
        public static TmLicenseContext CreateMacAddress(string macAddress)
        {
            TmLicenseContext context = new TmLicenseContext();
            // Only the Mac address is set. DongleId stays empty and UutInformation keeps its
            // default instance.
            context.MacAddress = macAddress;
            context.LicenseAffinity = TmLicenseAffinity.MacAddress;
            return context;
        }

        /// <summary>
        /// Creates an instance of <see cref="TmLicenseContext"/>
        /// for use when validating licenses that have an affinity
        /// for a dongle.
        /// </summary>
        /// <param name="dongleId">The Dongle Id of the dongle that the license
        /// has an affinity for.</param>
        /// <returns>Returns an instance of <see cref="TmLicenseContext"/>.</returns>
        public static TmLicenseContext CreateDongleContext(string dongleId)
        {
            TmLicenseContext context = new TmLicenseContext();
            // Only the dongle id is set. MacAddress stays empty and UutInformation keeps its
            // default instance.
            context.DongleId = dongleId;
            context.LicenseAffinity = TmLicenseAffinity.Dongle;
            return context;
        }

        /// <summary>
        /// Creates an instance of <see cref="TmLicenseContext"/>
        /// for use when validating licenses that have an affinity
        /// for one or more products/instruments.
        /// </summary>
        /// <param name="uutInformation">The instrument/product information that 
        /// the license has an affinity for.</param>
        /// <returns>Returns an instance of <see cref="TmLicenseContext"/>.</returns>
        public static TmLicenseContext CreateUutContext(ManufacturerInformation uutInformation)
        {
            TmLicenseContext context = new TmLicenseContext();
            // The argument is stored as given and may be null. Equality and hashing both allow for
            // null here.
            context.UutInformation = uutInformation;
            context.LicenseAffinity = TmLicenseAffinity.Instrument;
            return context;
        }

        /// <summary>
        /// Gets the license affinity that this context is valid
        /// for.
        /// </summary>
        [DataMember]
        public TmLicenseAffinity LicenseAffinity { get; private set; }

        /// <summary>
        /// Gets the UUT/instrument information.
        /// </summary>
        [DataMember]
        public ManufacturerInformation UutInformation { get; private set; }

        /// <summary>
        /// Gets the Mac Address.
        /// </summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// Gets the dongle id that the license is valid for.
        /// </summary>
        [DataMember]
        public string DongleId { get; private set; }

        /// <summary>
        /// Determines whether or not the given object
        /// is equivalent to the current object.
        /// </summary>
        /// <param name="obj">The object of interest.</param>
        /// <returns>Returns true if the objects
        /// are logically equal.</returns>
        public override bool Equals(object obj)
        {
            // The 'is' test rejects null and other types before the typed overload runs.
            if (obj is TmLicenseContext)
            {
                TmLicenseContext context = obj as TmLicenseContext;
                return Equals(context);
            }
            return false;
        }

        /// <summary>
        /// Determines whether or not the given object
        /// is equivalent to the current object.
        /// </summary>
        /// <param name="licenseContext">The object of interest.</param>
        /// <returns>Returns true if the objects
        /// are logically equal.</returns>
        public bool Equals(TmLicenseContext licenseContext)
        {
            if (licenseContext == null)
            {
                return false;
            }

            // LicenseAffinity is not compared, only the three values are. UutInformation goes
            // through object.Equals, so that type's own Equals decides. The two ids are compared
            // ignoring case, so "00-1A" equals "00-1a".
            return (object.Equals(UutInformation,licenseContext.UutInformation))
                && (string.Equals(DongleId, licenseContext.DongleId, StringComparison.OrdinalIgnoreCase))
                && (string.Equals(MacAddress, licenseContext.MacAddress, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Implements the logical equals for <see cref="TmLicenseContext" />.
        /// </summary>
        /// <param name="lhs">The left hand side.</param>
        /// <param name="rhs">The right hand side.</param>
        /// <returns>True, if they are logically equal; otherwise, false.</returns>
        public static bool operator ==(TmLicenseContext lhs, TmLicenseContext rhs)
        {
            // object.Equals deals with null on either side before calling the Equals override.
            return object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Implements the logical does not equals for <see cref="TmLicenseContext"/>.
        /// </summary>
        /// <param name="lhs">The left hand side.</param>
        /// <param name="rhs">The right hand side.</param>
        /// <returns>True, if they are logically not equal; otherwise, false.</returns>
        public static bool operator !=(TmLicenseContext lhs, TmLicenseContext rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Gets the hash code for this set.
        /// </summary>
        /// <returns>The hash code for this set.</returns>
        public override int GetHashCode()
        {
            // The ids are upper-cased before hashing so that values differing only in case, which
            // Equals treats as equal, hash alike. A null part contributes 0.
            return (UutInformation != null ? UutInformation.GetHashCode() : 0)
                ^ (DongleId != null ? DongleId.ToUpperInvariant().GetHashCode() : 0)
                ^ (MacAddress != null ? MacAddress.ToUpperInvariant().GetHashCode() : 0);
        }
    }
}
