// Stand-in for the test executive's driver analysis service (not available here): the executive analyses
// instrument driver types (here the library's JEDI drivers) for what a station configures on them; this
// stand-in offers the VISA address of each driver session and keeps the values set.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.Host
{
    public class DriverAnalysisService : IDriverAnalysisService
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        private static string Key(ResourceDescriptor resource, Type driverType, string property)
        {
            return resource.AcquisitionName + "|" + driverType.FullName + "|" + property;
        }

        public bool IsDriverTypeSupported(object requestor, Type driverType)
        {
            return typeof(JediDriver).IsAssignableFrom(driverType);
        }

        public IEnumerable<ConfigurablePropertyDescriptor> GetConfigurableProperties(object requestor, ResourceDescriptor resource, Type driverType)
        {
            PropertyDescriptor address = TypeDescriptor.GetProperties(typeof(DriverSessionConfiguration))[DriverSessionConfiguration.VisaResourceNamePropertyName];
            object value;
            m_values.TryGetValue(Key(resource, driverType, address.Name), out value);
            yield return new ConfigurablePropertyDescriptor(address, value ?? new VisaAddress(), new VisaAddress(), false, null, null, typeof(DriverSessionConfiguration).FullName, driverType);
        }

        public void ClearProperties(object requestor, ResourceDescriptor resource, Type driverType)
        {
            m_values.Remove(Key(resource, driverType, DriverSessionConfiguration.VisaResourceNamePropertyName));
        }

        public object GetValue(object requestor, ResourceDescriptor resource, Type driverType, ConfigurablePropertyDescriptor property)
        {
            object value;
            return m_values.TryGetValue(Key(resource, driverType, property.Name), out value) ? value : property.DefaultValue;
        }

        public void SetValue(object component, ResourceDescriptor resource, Type type, ConfigurablePropertyDescriptor propertyDescriptor, object value)
        {
            m_values[Key(resource, type, propertyDescriptor.Name)] = value is string ? new VisaAddress((string)value) : value;
        }

        public object SerializeConfiguration(object requestor, ResourceDescriptor resource, Type driverType)
        {
            object value;
            return m_values.TryGetValue(Key(resource, driverType, DriverSessionConfiguration.VisaResourceNamePropertyName), out value) ? value.ToString() : string.Empty;
        }
    }
}
