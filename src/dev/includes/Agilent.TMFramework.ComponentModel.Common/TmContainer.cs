/*
 * Hosts components in a container whose sites resolve services through the container first and
 * then through an optional outer service provider given at construction. CreateSite gives each
 * added component a nested Site, and Site.GetService passes every request except ISite on to the
 * container's GetService. A site's DesignMode is true when AnalysisMode is set; otherwise it
 * follows the design mode of the outer provider's site.
 */
using Agilent.TMFramework.ComponentModel.Utility;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
namespace Agilent.TMFramework.ComponentModel
{
    //! TmContainer extends .NET's standard Container class
    /*!    See the .NET Framework documentation on 
           <a href="http://msdn.microsoft.com/library/en-us/cpref/html/frlrfSystemComponentModelContainerClassTopic.asp">System.ComponentModel.Container</a>
           and <a href="http://msdn.microsoft.com/library/en-us/cpref/html/frlrfsystemcomponentmodelisitetopic.asp">System.ComponentModel.ISite</a> for details on
           how to use Container's and Site's. */
    public class TmContainer : Container
    {
        #region Private Variables
        /// <summary>
        /// Outer provider used as the last source of services and as the origin of ParentSite. It
        /// is null after the parameterless constructor, and then DesignMode depends only on
        /// AnalysisMode.
        /// </summary>
        private readonly IServiceProvider m_serviceProvider;
        #endregion

        #region Constructors
        public TmContainer() { }

        public TmContainer(IServiceProvider serviceProvider)
        {
            m_serviceProvider = serviceProvider;
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Returns the provider itself when it is an ISite, else the Site of the provider when it
        /// is an IComponent, otherwise null (including when no provider was given).
        /// </summary>
        private ISite ParentSite
        {
            get
            {
                ISite parentSite = null;
                if (m_serviceProvider is ISite)
                {
                    ISite site = (ISite)m_serviceProvider;
                    parentSite = site;
                }
                else if (m_serviceProvider is IComponent)
                {
                    IComponent component = (IComponent)m_serviceProvider;
                    parentSite = component.Site;
                }

                return parentSite;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// When true, every site of this container reports DesignMode as true whatever the outer
        /// provider says.
        /// </summary>
        public bool AnalysisMode { get; set; }
        #endregion

        #region Overrides of Container
        //! This function is the connection between the IComponent being added and the "System.ComponentModel.ISite":http://msdn.microsoft.com/library/en-us/cpref/html/frlrfsystemcomponentmodelisitemembers.asp object.
        /*! TmContainer's implementation of this function makes sure 
         * the Site being added is a TmContainer Site. */
        protected override ISite CreateSite(IComponent component, string name)
        {
            return new Site(component, this, name);
        }
        //! Returns services that this container host provides
        protected override object GetService(Type serviceType)
        {
            // Whatever the base Container resolves (it answers IContainer with this container)
            // takes precedence over the outer provider.
            object service = base.GetService(serviceType);
            if (service != null)
            {
                return service;
            }

            // These three designer services are never forwarded to the outer provider, so
            // contained components get null for them even if that provider offers them.
            if ((serviceType == typeof(IDictionaryService)) || (serviceType == typeof(IExtenderListService))
                || (serviceType == typeof(IComponentChangeService)))
            {
                return null;
            }

            if (m_serviceProvider != null)
                return m_serviceProvider.GetService(serviceType);

            return null;
        }
        #endregion

        #region Private Nested Site Class
        private class Site : ISite, IServiceProvider
        {
            #region Private Member Data
            private readonly IComponent m_component;
            private readonly TmContainer m_container;
            private string m_name;
            #endregion
            #region Constructor
            internal Site(IComponent component, TmContainer container, string name)
            {
                m_component = component;
                m_container = container;
                m_name = name;
            }
            #endregion

            #region Implementation of IServiceProvider
            public object GetService(Type service)
            {
                // A null type yields null without asking the container, and ISite yields this
                // site, so a component can reach its own site through a service lookup.
                if (service == null)
                {
                    return null;
                }
                if (service == typeof(ISite))
                {
                    return this;
                }
                return m_container.GetService(service);
            }
            #endregion

            #region Implementation of ISite
            public IComponent Component
            {
                get
                {
                    return m_component;
                }
            }

            public IContainer Container
            {
                get
                {
                    return m_container;
                }
            }

            public bool DesignMode
            {
                get
                {

                    if (m_container != null)
                    {
                        // AnalysisMode is checked before the parent site, and with neither set nor
                        // a parent site the answer falls through to false.
                        if (m_container.AnalysisMode)
                            return true;
                        else
                        {
                            if (m_container.ParentSite != null)
                            {
                                return m_container.ParentSite.DesignMode;
                            }
                        }
                            
                    }
                    return false;
                }
            }

            public string Name
            {
                get
                {
                    return m_name;
                }
                set
                {
                    // The value is stored only when it differs from the current name, or when
                    // either of them is null; no check against the names of other sites is made.
                    if ((value == null) || (m_name == null) ||
                        (!value.Equals(m_name)))
                    {
                        m_name = value;
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
