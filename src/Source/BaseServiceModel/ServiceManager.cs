using System;
using System.ComponentModel;

using Agilent.TMFramework.ComponentModel.Services.Data;
using System.Configuration;
using System.ComponentModel.Design;
using Agilent.TMFramework.ComponentModel.Services.Utility;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Properties;
using System.Diagnostics;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// <para>
    /// BaseServiceManager 
    /// - is a Component.
    /// - has Services, which can be used by the instruments, the controls and the components.
    /// 
    /// Consider the scenario in which you want to give a company name for all instruments in a program. 
    /// You can do this by instantiating a new Service and add it to your serviceManager.  
    /// </para>
    /// </summary>
    [ToolboxItem(true)]
    [DesignerCategory("Code")]
    public class BaseServiceManager : Component, ITmServiceManager, IServiceContainer
    {

        #region Class Members

        /// <summary>
        /// Local <see cref="ServiceContainer"/> instance.
        /// </summary>
        private ServiceContainer m_serviceContainer;

        /// <summary>
        /// To keep track of any parent object.
        /// </summary>
        private readonly IServiceProvider m_parentProvider;

        #endregion

        #region Properties

        /// <summary>
        /// Provides a mechanism for storing and retrieving both shared and internal services.
        /// The ServiceContainer provides the storage and enumeration mechanism for all services.
        /// <para>
        /// You must use this member instead of directly accessing the ServiceManager Services container.
        /// It guarantees initialization and enures proper object tree.
        /// </para>
        /// </summary>
        [Browsable(false)]
        public ServiceContainer ServiceContainer
        {
            // Created on first use. With a parent provider, lookups this container cannot answer
            // continue to the parent.
            get
            {
                if (m_serviceContainer == null)
                {
                    if (m_parentProvider == null)
                        m_serviceContainer = new ServiceContainer();
                    else
                        m_serviceContainer = new ServiceContainer(m_parentProvider);
                }
                return m_serviceContainer;
            }
        }

        /// <summary>
        /// True by default: services are built on the first GetService request instead of in the
        /// constructor.
        /// </summary>
        private bool m_delayServiceCreation = true;
        /// <summary>
        /// Specifies whether the services are created as soon as the instance of the ServiceManager is
        /// created or when the first call to GetService() is made.
        /// </summary>
        [DefaultValue(true)]
        public bool DelayServiceCreation
        {
            get { return m_delayServiceCreation; }
            set { m_delayServiceCreation = value; }
        }



        /// <summary>
        /// ConfigurationDataManager that is, by default, attached to the current service manager.
        /// By using the ConfigurationDataManager, instruments can persist their current state.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [TypeConverterAttribute(typeof(FrameworkItemTypeConverter))]
        public virtual ConfigurationDataManager ConfigurationDataManager
        {
            // Goes through GetService, so with delayed creation the first read may trigger
            // CreateService.
            get { return (ConfigurationDataManager)GetService(typeof(ConfigurationDataManager)); }
        }

        /// <summary>
        /// This is the adapter that connects the ConfigurationDataManager service to the application .config file.
        /// The ConfigurationDataManager can work with multiple adapters, 
        /// this connection to the application .config file will be the most common.
        /// </summary>
        [TypeConverterAttribute(typeof(FrameworkItemTypeConverter))]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public virtual ConfigurationDataAppConfigFileAdapter ConfigurationDataAppConfigFileAdapter
        {
            // The key must match the one CreateService uses for the app-config adapter. Returns
            // null if that adapter is missing or of another type.
            get { return ConfigurationDataManager.Adapters["AppConfigAdapter"] as ConfigurationDataAppConfigFileAdapter; }
        }

        #endregion

        #region Constructors


        /// <summary>
        /// Constructs a ServiceManager object that's reference by the specified container. The container manages the lifetime of this service manager.
        /// </summary>
        /// <param name="container">Container of this service</param>
        public BaseServiceManager(IContainer container)
        {
            // Added to the container first, so the manager is sited before services are connected.
            container.Add(this);
            InitializeComponent();
            ConnectServiceComponents();
            MakeDefault();
        }

        /// <summary>
        /// Constructs a ServiceManager object.
        /// </summary>
        public BaseServiceManager()
        {
            InitializeComponent();
            ConnectServiceComponents();
            MakeDefault();
        }

        /// <summary>
        /// Constructs the <see cref="BaseServiceManager"/>.
        /// </summary>
        /// <param name="parentProvider"><see cref="IServiceProvider"/> of a parent.</param>
        /// <param name="delayInitialization"><b>true</b> to delay initializing <see cref="BaseServiceManager"/>; otherwise, <b>false</b>.</param>
        public BaseServiceManager(IServiceProvider parentProvider, bool delayInitialization)
        {
            // m_parentProvider must be set before anything reads ServiceContainer, because the
            // container is chained to the parent only when it is first created.
            // DelayServiceCreation must also be set before ConnectServiceComponents, which reads
            // it.
            m_parentProvider = parentProvider;
            DelayServiceCreation = delayInitialization;
            InitializeComponent();
            ConnectServiceComponents();
            MakeDefault();
        }

        /// <summary>
        /// Add this <see cref="BaseServiceManager"/> as global registry for <see cref="IServiceProvider"/> implementation.
        /// </summary>
        protected virtual void MakeDefault()
        {
            // The first manager constructed becomes the global default. Later ones never replace
            // it while it is set.
            if (!TmDefaultServiceProvider.HasDefaultServiceProvider)
            {
                TmDefaultServiceProvider.DefaultServiceProvider = this;
            }
        }

        /// <summary>
        /// Removes this <see cref="BaseServiceManager"/> from the global registry of <see cref="IServiceProvider"/> implementation.
        /// </summary>
        protected virtual void RemoveDefault()
        {
            // Cleared only when this instance is the registered default, so disposing another
            // manager leaves the default in place.
            if (TmDefaultServiceProvider.HasDefaultServiceProvider)
            {
                if (ReferenceEquals(TmDefaultServiceProvider.DefaultServiceProvider, this))
                    TmDefaultServiceProvider.DefaultServiceProvider = null;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Value indicating whether managed resources should be released; when set, this manager is removed from the global registry.</param>
        protected override void Dispose(bool disposing)
        {
              // Only explicit disposal unregisters the global default. base.Dispose then takes the
              // manager out of its container.
              if (disposing)
            {
                RemoveDefault();
            }  
            base.Dispose(disposing);        
        }
            #endregion

        #region Public Methods

        /// <summary>
        /// Main and one of the most popular way to get a service.
        /// 
        /// 
        /// You call this method when you want to use a service in a given object types.
        /// Even with GetService you need to call typeof() method on the desired service and it is checked at run-time and not at compile-time.
        /// 
        /// 
        /// If the service does not exist, null is returned. 
        /// </summary>
        /// <param name="serviceType">Type of service object to retrieve. This must be a Type reference to the base object type or an implemented interface of the service object.</param>
        /// <returns>An object that implements the requested service, or null if the serviceType does not exist.</returns>
        public virtual object GetService(Type serviceType)
        {
            // Both interfaces are answered by the manager itself rather than by its container, so
            // callers get the manager's own AddService and RemoveService.
            if (serviceType == typeof(ITmServiceManager))
                return this;

            if (serviceType == typeof(IServiceContainer))
                return this;

            object result = ServiceContainer.GetService(serviceType);

            if (result == null && DelayServiceCreation)
            {
                // The return value of CreateService is not stored here. The second lookup finds
                // the service only if creating it registered it in this container.
                CreateService(serviceType);
                result = ServiceContainer.GetService(serviceType);
            }

            // Finally asks the site, which is null when the manager is not in a container.
            if (result == null)
                result = base.GetService(serviceType);

            return result;
        }


        #endregion

        #region Helper Methods

        /// <summary>
        /// Creates the services embedded within the ServiceManager right away when service creation is not delayed.
        /// 
        /// </summary>
        protected virtual void ConnectServiceComponents()
        {
            // With delay off, the configuration manager is built during construction. An exception
            // there is traced, not thrown.
            if (!DelayServiceCreation)
            {
                CreateService(typeof(ConfigurationDataManager));
            }
        }

        /// <summary>
        /// This function assigns services to service manager.
        /// It will also attach the services to adapters as well.
        /// </summary>
        /// <param name="type"> Type is the type for the data service that needs to be added. Each service can inherit from a base class to have multiple services or it can inherit from specific interfaces to accommodate various functions.
        /// All these data services then should be attached to adapters to connect to the physical device or file that stores the data.
        /// </param>
        protected virtual object CreateService(Type type)
        {
            try
            {
                // Both the concrete type and its interface get a new ConfigurationDataManager
                // carrying one adapter named "AppConfigAdapter", the name the
                // ConfigurationDataAppConfigFileAdapter property looks up.
                if (type == typeof(ConfigurationDataManager) || type == typeof(IConfigurationDataService))
                {
                    return new ConfigurationDataManager(this)
                    {
                        Adapters = { { new ConfigurationDataAppConfigFileAdapter(), "AppConfigAdapter" } }
                    };
                }
            }
            catch (Exception e)
            {
                // Creation failures are only traced. The caller gets null, and GetService then
                // falls back to the site.
                System.Diagnostics.Trace.WriteLine("Configuration Data service Creation error. Error : " + e);
            }

            // Any other type gets null.
            return null;
        }

        #endregion
        #region Implementation of IServiceContainer
        /// <summary>
        /// Removes the service object or objects from the service container.
        /// </summary>
        public void RemoveService(Type serviceType , bool promote)
        {
            ServiceContainer.RemoveService(serviceType, promote);
        }
        /// <summary>
        /// Removes the service of specified type from the container.
        /// </summary>
        /// <param name="serviceType"> The type to remove.</param>
        public void RemoveService(Type serviceType)
        {
            ServiceContainer.RemoveService(serviceType);
        }

        /// <summary>
        /// Adds a service object to the service container with the specified service type.
        /// </summary>
        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            ServiceContainer.AddService(serviceType, callback, promote);
        }

        /// <summary>
        /// Adds the specified service to the service container.
        /// </summary>
        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            ServiceContainer.AddService(serviceType, callback);
        }

        /// <summary>
        /// Adds the specified service to the service container, and optionally promotes the service to parent service containers.
        /// </summary>
        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            ServiceContainer.AddService(serviceType, serviceInstance, promote);
        }

        /// <summary>
        /// Adds the specified service to the service container.
        /// </summary>
        public void AddService(Type serviceType, object serviceInstance)
        {
            ServiceContainer.AddService(serviceType, serviceInstance);
        }



        #endregion

        #region InitializeComponent() - Autogenerated Code


        private void InitializeComponent()
        {
        }
        #endregion

        /// <summary>
        /// Shows items by their runtime type name, for example "ConfigurationDataManager", while
        /// still letting them expand in a property grid.
        /// </summary>
        protected class FrameworkItemTypeConverter : ExpandableObjectConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return value.GetType().Name;
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }
        }

    }
}
