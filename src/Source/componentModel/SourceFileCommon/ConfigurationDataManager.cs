using Agilent.TMFramework.ComponentModel.Services.Utility;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel;

namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// Manages adapters. It provides storage for data.
    /// Typical scenarios include:
    /// programmatically storing and retrieving configuration data for components, such as instrument driver,
    /// automated data transfer (ADT) mapping, test module, and device under test (DUT) configurations. 
    /// To allow TMDeveloper to integrate correctly with the service, you must fully implement the service
    /// callback (.NET) interface and ADT operation interface. These interfaces expose methods TMDeveloper
    /// calls when integrating a component (such as a test module) into TMDeveloper. 
    /// 	
    /// There are two class groups included in the ConfigurationData service. The ConfigurationDataManager class
    /// manages the IConfigurationDataAdapter, and the ConfigurationDataAdapter classes read or save the data
    /// in a specific medium, such as the Program File directory, or app.config file.
    /// </summary>
    public partial class ConfigurationDataManager : Utility.TmServiceComponent, IConfigurationDataService
    {
        private AdapterCollection<ConfigurationDataAdapter> m_adapters;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataManager"/> class.
        /// </summary>
        public ConfigurationDataManager()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataManager"/> class.
        /// </summary>
        /// <param name="serviceContainer">The service container.</param>
        public ConfigurationDataManager(System.ComponentModel.Design.IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Services are registered below only when a container is present. The parameterless
            // constructor can leave it absent.
            m_adapters = new AdapterCollection<ConfigurationDataAdapter>(ServiceContainer);
            // Added before any other adapter, so it is the one at index 0 that DefaultSaveAdapter
            // falls back to when no name was set.
            m_adapters.Add(new InMemoryAdapter(), "InMemoryAdapter");

            if (ServiceContainer != null)
            {
                // Registered under both the interface and the concrete type, so a lookup by either
                // returns this instance.
                ServiceContainer.AddService(typeof(IConfigurationDataService), this);
                ServiceContainer.AddService(typeof(ConfigurationDataManager), this);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Agilent.TMDeveloper.ComponentModel.Component"/> and
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_adapters != null)
                {
                    // The adapter collection is released only on an explicit Dispose, not on the
                    // finalizer path.
                    m_adapters.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
