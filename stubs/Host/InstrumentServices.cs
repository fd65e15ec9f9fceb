// Stand-ins for the test executive's instrument services (not available here): the station's driver
// sessions (which driver on which VISA address for an acquisition name), the IO they open, and the
// identities of the station's assets. The host registers what its station has; the VISA IO itself is
// the library's, over the simulated VISA.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.Host
{
    public class DriverSessionService : IDriverSessionService
    {
        private readonly Dictionary<string, DriverSessionConfiguration> m_sessions = new Dictionary<string, DriverSessionConfiguration>();

        /// <summary>Declares the driver session of an acquisition name.</summary>
        public void Configure(string acquisitionName, DriverSessionConfiguration configuration)
        {
            m_sessions[acquisitionName] = configuration;
        }

        public DriverSessionConfiguration GetSessionConfiguration(object requestor, string acquisitionName)
        {
            DriverSessionConfiguration configuration;
            return m_sessions.TryGetValue(acquisitionName, out configuration) ? configuration : null;
        }

        public object GetDriver(object requestor, string acquisitionName, Type expectedType, bool throwException)
        {
            DriverSessionConfiguration configuration = GetSessionConfiguration(requestor, acquisitionName);
            if (configuration == null && throwException)
            {
                throw new InvalidOperationException("The station has no driver session named " + acquisitionName + ".");
            }
            return configuration == null ? null : GetDriver(requestor, configuration, expectedType, throwException);
        }

        public object GetDriver(object requestor, string acquisitionName, Type expectedType)
        {
            return GetDriver(requestor, acquisitionName, expectedType, true);
        }

        public object GetDriver(object requestor, DriverSessionConfiguration sessionConfiguration, Type expectedType, bool throwException)
        {
            Type type = sessionConfiguration.DriverType == null ? expectedType : sessionConfiguration.DriverType.ResolveToType(true, throwException);
            object driver = Activator.CreateInstance(type);
            if (!expectedType.IsInstanceOfType(driver) && throwException)
            {
                throw new InvalidCastException(type + " is not a " + expectedType + ".");
            }
            return driver;
        }

        public object GetDriver(object requestor, DriverSessionConfiguration sessionConfiguration, Type expectedType)
        {
            return GetDriver(requestor, sessionConfiguration, expectedType, true);
        }
    }

    public class IOService : IIOService
    {
        private readonly IDriverSessionService m_sessions;

        public IOService(IDriverSessionService sessions)
        {
            m_sessions = sessions;
        }

        /// <summary>Opens VISA IO to the address of the acquisition's driver session.</summary>
        public JediIO GetIO(TmComponent context, string acquisitionName)
        {
            DriverSessionConfiguration configuration = m_sessions.GetSessionConfiguration(context, acquisitionName);
            if (configuration == null)
            {
                throw new InvalidOperationException("The station has no driver session named " + acquisitionName + ".");
            }
            ConnectedIO io = new ConnectedIO();
            io.Initialize(new VisaIO(configuration.VisaResourceName.ResourceName), acquisitionName, null);
            return io;
        }
    }

    /// <summary>The identities of the station's assets by name.</summary>
    public class AssetInformationService : IAssetInformationService
    {
        private class Record
        {
            public ManufacturerInformation Manufacturer;
            public EnvironmentalConditions Environment;
            public EquipmentTrackingInformation Tracking;
            public CalibrationStatus Calibration;
        }

        private readonly Dictionary<string, Record> m_assets = new Dictionary<string, Record>();

        /// <summary>Declares an asset of the station under its name.</summary>
        public void Add(string name, ManufacturerInformation manufacturer, CalibrationStatus calibration)
        {
            m_assets[name] = new Record { Manufacturer = manufacturer, Calibration = calibration, Environment = new EnvironmentalConditions(), Tracking = new EquipmentTrackingInformation() };
        }

        private Record Find(string name)
        {
            Record record;
            return m_assets.TryGetValue(name, out record) ? record : null;
        }

        public string ResolveClientResourceName(object requestor, string resourceName) { return resourceName; }
        public bool Contains(string name) { return m_assets.ContainsKey(name); }
        public ManufacturerInformation GetManufacturerInformation(string name) { return Contains(name) ? Find(name).Manufacturer : null; }
        public EnvironmentalConditions GetEnvironmentalConditions(string name) { return Contains(name) ? Find(name).Environment : null; }
        public EquipmentTrackingInformation GetTrackingInformation(string name) { return Contains(name) ? Find(name).Tracking : null; }
        public CalibrationStatus GetCalibrationStatus(string name) { return Contains(name) ? Find(name).Calibration : null; }
        public bool SetManufacturerInformation(string name, ManufacturerInformation value) { return Contains(name) && (Find(name).Manufacturer = value) != null; }
        public bool SetEnvironmentalConditions(string name, EnvironmentalConditions value) { return Contains(name) && (Find(name).Environment = value) != null; }
        public bool SetTrackingInformation(string name, EquipmentTrackingInformation value) { return Contains(name) && (Find(name).Tracking = value) != null; }
        public bool SetCalibrationStatus(string name, CalibrationStatus value) { return Contains(name) && (Find(name).Calibration = value) != null; }
    }

    /// <summary>The asset descriptors of the station by name.</summary>
    public class AssetDescriptorService : IAssetDescriptorService
    {
        private readonly Dictionary<string, object> m_assets = new Dictionary<string, object>();

        /// <summary>Declares an asset descriptor of the station under its name.</summary>
        public void Add(string name, AssetDescriptor asset)
        {
            m_assets[name] = asset;
        }

        /// <summary>The asset descriptors of the station.</summary>
        public IEnumerable<AssetDescriptor> Assets
        {
            get { return m_assets.Values.OfType<AssetDescriptor>(); }
        }

        public object GetAssetDescriptor(object requestor, string nameKey, Type expectedType, bool throwException)
        {
            object asset;
            if (!m_assets.TryGetValue(nameKey, out asset) && throwException)
            {
                throw new InvalidOperationException("The station has no asset named " + nameKey + ".");
            }
            return asset;
        }

        public object GetAssetDescriptor(object requestor, string nameKey, Type expectedType)
        {
            return GetAssetDescriptor(requestor, nameKey, expectedType, true);
        }
    }
}
