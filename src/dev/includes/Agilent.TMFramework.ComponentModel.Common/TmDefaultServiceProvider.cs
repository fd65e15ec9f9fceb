/*
 * Supplies a process-wide fallback service provider and static helpers that look up a service for
 * a component along a fixed chain. The default provider is created on first access by loading a
 * type from its assembly-qualified name, unless one was assigned first. The component overloads
 * try the component itself, its site, the site's ITmServiceManager and then the default provider,
 * returning the first non-null result.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace Agilent.TMFramework.ComponentModel.Utility
{
    public abstract class TmDefaultServiceProvider
    {
        private const string m_DefaultServiceManagerTypeName = "Agilent.TMDeveloper.ComponentModel.StandardServiceManager, Agilent.TMAdapters.Standard, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9";
        
        private static IServiceProvider m_DefaultServiceProvider;
        public static IServiceProvider DefaultServiceProvider
        {
            get
            {
                if (m_DefaultServiceProvider == null)
                {
                    // Passing true for throwOnError makes a missing or unloadable type raise an
                    // exception here instead of leaving the field null.
                    Type defaultServiceProviderType = Type.GetType(m_DefaultServiceManagerTypeName, true);
                    m_DefaultServiceProvider = (IServiceProvider)Activator.CreateInstance(defaultServiceProviderType);
                }

                return m_DefaultServiceProvider;
            }
            set
            {
                m_DefaultServiceProvider = value;
            }
        }
        /// <summary>
        /// Only reports whether a provider already exists; unlike DefaultServiceProvider it never
        /// triggers the lazy creation.
        /// </summary>
        public static bool HasDefaultServiceProvider
        {
            get
            {
                return m_DefaultServiceProvider != null;
            }
        }

        public static object GetService(Type serviceType)
        {
            IServiceProvider serviceProvider = DefaultServiceProvider;
            if (serviceProvider == null)
            {
                return null;
            }
            else
            {
                return serviceProvider.GetService(serviceType);
            }
        }

        public static T GetService<T>()
        {
            // The untyped result is cast to T, so a missing service gives null when T is a
            // reference type.
            return (T)GetService(typeof(T));
        }

        public static object GetService(object component, Type serviceType)
        {
            return GetService(component, serviceType, true);
        }

        /// <summary>
        /// With useComponentChain false, only step 1 is skipped; the site, service-manager and
        /// default-provider steps still run.
        /// </summary>
        public static object GetService(object component, Type serviceType, bool useComponentChain)
        {
            object resultObj = null;

            // 1. look up serivce directly on component
            if (useComponentChain && component is IServiceProvider)
            {
                resultObj = ((IServiceProvider)component).GetService(serviceType);
            }

            if (resultObj != null)
            {
                return resultObj;
            }

            // 2. look up on component's site's default service container
            if (component is IComponent && ((IComponent)component).Site != null)
            {
                resultObj = ((IComponent)component).Site.GetService(serviceType);
            }

            if (resultObj != null)
            {
                return resultObj;
            }

            // 3. look up on components site's service manager
            if (component is IComponent && ((IComponent)component).Site != null)
            {
                // The service manager is itself obtained from the site, so it goes through the
                // same site lookup as step 2.
                ITmServiceManager serviceManager = (ITmServiceManager)((IComponent)component).Site.GetService(typeof(ITmServiceManager));
                if (serviceManager != null)
                {
                    resultObj = serviceManager.GetService(serviceType);
                }
            }

            if (resultObj != null)
            {
                return resultObj;
            }

            // 4. Use default service provider
            return GetService(serviceType);
        }

        public static T GetService<T>(object component)
        {
            return (T)GetService(component, typeof(T));
        }
        
    }
}
