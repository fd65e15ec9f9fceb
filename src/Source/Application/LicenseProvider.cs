/*
 * Answers license queries for a TestApplication by matching its Licenses list against its
 * SupportedLicenseTypes. A license is usable when its type matches, it is not expired, both
 * IsValid checks pass and ValidateContext accepts its context for the type's scope.
 * GetValidLicense returns the first such license, while ValidateLicense only reports whether one
 * exists.
 */
namespace Agilent.TMDeveloper.ComponentModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Agilent.TMFramework.ComponentModel.Utility;
    using Enumerable = System.Linq.Enumerable;

    public class LicenseProvider : ILicenseService
    {
        /// <summary>
        /// Supplies both the supported types and the license list, which are read again on every
        /// call rather than cached.
        /// </summary>
        private TestApplication m_testApplication;

        public LicenseProvider(TestApplication testApplication)
        {
            m_testApplication = testApplication;
        }

        public ReadOnlyCollection<TmLicenseType> GetLicenseTypes()
        {
            return m_testApplication.SupportedLicenseTypes.AsReadOnly();
        }

        public virtual TmLicense GetValidLicense()
        {
            // Types are tried in the order SupportedLicenseTypes lists them, so a valid license of
            // an earlier type wins even when a later type also has one.
            foreach (TmLicenseType type in GetLicenseTypes())
            {
                TmLicense license = GetValidLicense(type);
                if (license != null) return license;
            }

            return null;
        }

        public virtual TmLicense GetValidLicense(TmLicenseType licenseType)
        {
            if (licenseType == null) return null;

            if (m_testApplication.Licenses == null) return null;

            return Enumerable.FirstOrDefault(m_testApplication.Licenses, delegate(TmLicense license)
            {
                return license.LicenseType.Equals(licenseType) && !license.IsExpired &&
                    IsValid(license.LicenseKey) && IsValid(license) && ValidateContext(license.LicenseType, license.Context);
            });
        }

        public virtual bool ValidateLicense()
        {
            ReadOnlyCollection<TmLicenseType> supportedLicenseTypes = GetLicenseTypes();
            // With no supported types declared, licensing counts as satisfied, whereas
            // GetValidLicense returns null in the same case.
            if(supportedLicenseTypes == null || supportedLicenseTypes.Count == 0) return true;

            // Comparing the first matching type with null reports whether any supported type has a
            // usable license.
            return null != Enumerable.FirstOrDefault(supportedLicenseTypes,
                delegate (TmLicenseType type) { return ValidateLicense(type); });
        }

        public virtual bool ValidateLicense(TmLicenseType licenseType)
        {
            if (licenseType == null) return false;

            if (m_testApplication.Licenses == null) return false;

            return Enumerable.Any(m_testApplication.Licenses, delegate(TmLicense license)
            {
                return license.LicenseType.Equals(licenseType) && !license.IsExpired &&
                    IsValid(license.LicenseKey) && IsValid(license) && ValidateContext(license.LicenseType, license.Context);
            });
        }

        private bool ValidateContext(TmLicenseType type, TmLicenseContext context)
        {
            // Generic, Application and Model scopes only require the license to be bound by MAC
            // address or dongle; any other affinity fails.
            if (type.Scope == TmLicenseScope.Generic || type.Scope == TmLicenseScope.Application ||
                type.Scope == TmLicenseScope.Model)
            {
                return (context.LicenseAffinity == TmLicenseAffinity.MacAddress ||
                    context.LicenseAffinity == TmLicenseAffinity.Dongle);
            }

            if (type.Scope == TmLicenseScope.Uut)
            {
                // A UUT-scoped license matches only when the current unit under test is an
                // AssetDescriptor whose manufacturer information identity-equals the UUT
                // information stored in the license context.
                AssetDescriptor uut = TmDefaultServiceProvider.GetService<ITestEnvironmentService>(m_testApplication).UnitUnderTest as AssetDescriptor;
                if (uut == null) return false;

                if (uut.ManufacturerInformation == null) return false;

                return (context.UutInformation != null && context.UutInformation.IdentityEquals(uut.ManufacturerInformation));
            }

            // Any scope not handled above is rejected.
            return false;
        }

        private bool IsValid(string licenseKey)
        {
            return true;
        }

        protected virtual bool IsValid(TmLicense license)
        {
            return true;
        }
    }
}
