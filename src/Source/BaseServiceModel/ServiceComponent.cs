using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Agilent.TMFramework.ComponentModel.Services.Data;
using Agilent.TMFramework.ComponentModel.Utility;
using System.ComponentModel.Design.Serialization;

namespace Agilent.TMFramework.ComponentModel.Services.Utility
{
    /// <summary>
    /// Base for framework components that resolve services through an optional local container,
    /// then their site, then the global default provider.
    /// </summary>
    [DesignerCategory("Code")]
    public class TmServiceComponent : Component
    {
        /// <summary>
        /// Local <see cref="IServiceContainer"/> instance.
        /// </summary>
        private readonly IServiceContainer m_serviceContainer;

        /// <summary>
        /// Use this to construct a Service Component
        /// </summary>
        public TmServiceComponent()
        { }

        /// <summary>
        /// Constructs a new <see cref="TmServiceComponent"/> instance.
        /// </summary>
        /// <param name="serviceContainer">Associated <see cref="IServiceContainer"/> instance.</param>
        public TmServiceComponent(IServiceContainer serviceContainer)
        {
            m_serviceContainer = serviceContainer;
        }

        /// <summary>
        /// Gets local <see cref="IServiceContainer"/> instance.
        /// </summary>
        protected IServiceContainer ServiceContainer
        {
            get
            {
                return m_serviceContainer;
            }
        }



        /// <summary>
        /// Returns an object that represents a ServiceManager service. This assumes the service is in the Container.
        /// <para>
        /// Call this when the service container is not local and can not be accessed directly through ServicesContianer.
        /// </para>
        /// </summary>
        /// <param name="serviceType">Type of service to retrieve.</param>
        /// <returns>The requested service object.</returns>
        protected override object GetService(Type serviceType)
        {
            // Try the ServiceContainer, which is not ours.
            object result = null;
            // Lookup order is the local container, the site, the site's ITmServiceManager, then
            // TmDefaultServiceProvider. The first non-null result wins.
            if (m_serviceContainer != null)
            {
                result = m_serviceContainer.GetService(serviceType);
            }

            if( result!=null)
            {
                return result;
            }

            if (Site != null)
            {
                result = Site.GetService(serviceType);
                if (result != null)
                {
                    return result;
                }

                // Reached when the site has no such service itself but can hand out a service
                // manager that might.
                ITmServiceManager serviceManager = Site.GetService(typeof(ITmServiceManager)) as ITmServiceManager;

                if (serviceManager != null)
                {
                    result = serviceManager.GetService(serviceType);
                }

                if (result != null)
                {
                    return result;
                }

            }
           
            
            // Last resort, used for unsited components and for services that nothing nearer
            // provides.
            return TmDefaultServiceProvider.GetService(serviceType);
        }

        /// <summary>
        ///  This method can be used to get a service on an external object.
        ///  Check if the object is service provider, if it doesn't do so it is a component
        ///  Check the component's site to determine if it has a site.
        ///  Try and return the service from the site's service provider, if the site doesn't support
        ///  try the service site's service manager, if the site supports ITmServiceManager
        /// </summary>
        /// <param name="component"> Object to Get service from</param>
        /// <param name="serviceType"> Type of the service needed</param>
        /// <returns> A service object</returns>
        protected object GetService( object component , Type serviceType)
        {
            // Tries the other object first: as a provider, then through its site, then through the
            // site's service manager. Only if all of these miss does it fall back to this
            // component's own lookup.
            object obj2 = null;

            if (component is IServiceProvider)
            {
                obj2 = ((IServiceProvider)component).GetService(serviceType);
            }
            if(obj2 != null)
            {
                return obj2;
            }

            if (component is IComponent)
            {
                IComponent comp = component as IComponent;
                if (comp.Site != null )
                {
                    obj2 = comp.Site.GetService(serviceType);
                }

                if (obj2 != null)
                {
                    return obj2;
                }


                if (comp.Site != null)
                {
                    ITmServiceManager serviceManager = (ITmServiceManager)comp.Site.GetService(typeof(ITmServiceManager));
                    if(serviceManager!=null)
                        obj2 = serviceManager.GetService(serviceType);
                }

                

            }

            if (obj2 != null)
            {
                return obj2;
            }

            return GetService(serviceType);
        }



        /// <summary>
        /// Returns a policy from the service provider, if the service provider does not exist or does not support the  
        /// IConfigurationDataService interface, a default value is returned.
        /// </summary>
        /// <param name="component">Object that owns a policy field.</param>
        /// <param name="policyName">Policy variable name.</param>
        /// <param name="defaultValue">Default value to use if unable to retrieve the service object.</param>
        /// <returns>Policy value or the default value if unable to retrieve the service object.</returns>
        protected Object GetPolicy(Object component, string policyName, Object defaultValue)
        {
            IConfigurationDataService adapter = null;
            // A component that is itself the configuration service answers its own policies
            // without a lookup.
            if (component is IConfigurationDataService)
            {
                adapter = (IConfigurationDataService)component;
            }
            else
            {
                adapter = TmDefaultServiceProvider.GetService<IConfigurationDataService>(component);
            }
   
            // Without a configuration service, the default is returned unchanged.
            if (adapter == null)
            {
                return defaultValue;
            }
            return adapter.GetData(component, policyName, defaultValue);
        }
    }

    /// <summary>
    ///  This abstract class is the root for implementing the behavior within the services. 
    /// </summary>
    [DesignerCategory("Code")]
    [DesignerSerializer(typeof(AdapterSerializer), typeof(CodeDomSerializer))]
    public abstract class ServiceAdapter : TmServiceComponent
    {       
        /// <summary>
        /// Constructs a new <see cref="ServiceAdapter"/>. This reference should be in the <see cref="ServiceContainer"/>.
        /// </summary>
        protected ServiceAdapter()
        {
        }

        /// <summary>
        /// Constructs a new <see cref="ServiceAdapter"/>. This reference should <b>NOT</b> be in the <see cref="ServiceContainer"/>.
        /// </summary>
        /// <param name="serviceContainer">Local <see cref="ServiceContainer"/>.</param>
        protected ServiceAdapter(IServiceContainer serviceContainer)
            :base(serviceContainer)
        { }
        #region Class Members
        /// <summary>
        /// Name to be used of the Adapter
        /// </summary>
        
        String m_name = "Default";
        /// <summary>
        /// Name to create the adapter with
        /// </summary>
        [DefaultValue("Default")]
        [ReadOnly(true)]
        public string AdapterName
        {
            // Once the adapter is sited, its name lives on the site. m_name only holds the name
            // set before siting, "Default" unless changed. AdapterCollection.Add reads this
            // property, so a second unrenamed adapter gets a generated name.
            get
            {
                if (Site != null)
                    return Site.Name;
                return m_name;
            }

            set
            {
                if (Site == null)
                {
                    m_name = value;
                    return;
                }
                
                Site.Name = value;
            }
        }


        #endregion


    }

}
