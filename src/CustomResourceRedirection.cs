using System;
using System.Collections;
using System.Diagnostics;
using Agilent.TMFramework.ComponentModel.Services.Utility;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// A service that may implement redirection of resources used by a component when performing
    /// runtime operations. This class is typically implemented by a component author who wishes to
    /// allow a user to redirect the resources acquired by a component to alternate hardware.
    /// </summary>
    public abstract class CustomResourceRedirection : TmServiceComponent
    {
        #region Private Members
        private bool m_Initialized;
        private object m_Owner;
        private object m_Requestor;
        private bool m_ResourceAnalysisInProgress;

        // lazily initialized list of ResourceDescriptor objects 
        private ArrayList m_Resources;

        private RedirectionTarget m_Target;
        #endregion

        #region Public Methods
        /// <summary>
        /// Initialize the redirection service with the owner, the requestor and the redirection target.
        /// </summary>
        /// <param name="owner">
        /// For local redirection, this will be the component that is using the CustomResourceRedirection service.
        /// For global redirection, this will be the component upon which global redirection has been established.
        /// </param>
        /// <param name="requestor">
        /// The owner of the redirection service that is, or on behalf of which the subordinate redirection service will be used.
        /// </param>
        /// <param name="target">
        /// The target of the redirection. This typically would be the unit under test associated with the run.
        /// </param>
        public void Initialize(object owner, object requestor, RedirectionTarget target)
        {
            // Initialization is one-shot: a second call throws even with identical arguments, so
            // owner, requestor and target cannot be swapped on a live instance.
            if (m_Initialized)
            {
                throw new ApplicationException("Attempt to re-initialize CustomResourceRedirection object.");
            }
            m_Owner = owner;
            m_Requestor = requestor;
            m_Target = target;
            // Clears the re-entry flag so that the first ResolveName call after initialization
            // always reaches Resolve.
            m_ResourceAnalysisInProgress = false;
            m_Initialized = true;
        }

        /// <summary>
        /// The method that the requestor will use to resolve resource kind and acquisition names
        /// at run time. 
        /// </summary>
        /// <param name="kind">
        /// One of the Agilent.ECAL.TestManagement.Interfaces.Integration.ResourceKind values.
        /// </param>
        /// <param name="acquisitionName">
        /// The acquisition name as it appears on the requestor. For local redirection, it will
        /// be the acquisition name of the resource as it appears in the requestor's RSD file.
        /// For global redirection, it may be a value of the AcquisitionName attribute of the 
        /// component's IResourceUsageAttribute.
        /// </param>
        /// <returns>
        /// The redirected resource name. Return null if the acquisition name may be ignored.
        /// </returns>
        public string ResolveName(ResourceKind kind, string acquisitionName)
        {
            // Don't allow re-entry
            if (m_ResourceAnalysisInProgress)
            {
                // If Resolve, or anything it calls, asks this same instance to resolve again, the
                // nested call gets the name back unchanged instead of recursing.
                return acquisitionName;
            }
            string redirectedName;
            try
            {
                // The flag is set before Resolve runs and cleared in the finally block. If Resolve
                // throws, later calls still redirect instead of all being treated as re-entrant.
                m_ResourceAnalysisInProgress = true;

                // Default behavior is to simply return the acquisition name
                redirectedName = acquisitionName;
                // Resolve starts from the acquisition name, so leaving redirectedName untouched
                // means no redirection. Setting it to null tells the requestor to ignore the
                // acquisition name.
                this.Resolve(kind, ref redirectedName);
            }
            finally
            {
                m_ResourceAnalysisInProgress = false;
            }
            return redirectedName;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Instantiate requested service type
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        protected override object GetService(Type service)
        {
            // Services come from the requestor's context, not the owner's. After Dispose the
            // requestor is null.
            return Agilent.TMFramework.ComponentModel.Utility.TmDefaultServiceProvider.GetService(Requestor, service);
        }

        /// <summary>
        /// Called to resolve a (ResourceKind, acquisitionName) pair to a redirected name.
        /// </summary>
        /// <param name="kind">
        /// A value from the Agilent.ECAL.TestManagement.Interfaces.Integration.ResourceKind enumeration.</param>
        /// <param name="redirectedName">
        /// On entry, the requested acquisition name of the resource; on return, the redirected
        /// acquisition name of the resource.
        /// </param>
        /// <remarks>
        /// If the acquisition name is to be acquired without redirection, leave redirectedName unchanged.
        /// </remarks>
        protected abstract void Resolve(ResourceKind kind, ref string redirectedName);

        /// <summary>
        /// Called to resolve a (ResourceKind, acquisitionName) pair to a redirected name and resource compatible info
        /// </summary>
        /// <param name="kind">
        /// A value from the Agilent.ECAL.TestManagement.Interfaces.Integration.ResourceKind enumeration.</param>
        /// <param name="redirectedName">
        /// On entry, the requested acquisition name of the resource; on return, the redirected
        /// acquisition name of the resource.
        /// </param>
        /// <param name="resourceCompatibleInfo">
        /// The compatible equipments of the redirected resource, which can be modified when custom redirection is designed with different requirements.
        /// It can change the original resource's compatible equipments in RSD file.
        /// </param>
        /// <remarks>
        /// If the acquisition name is to be acquired without redirection, leave redirectedName unchanged.
        /// </remarks>
        protected virtual void Resolve(ResourceKind kind, ref string redirectedName, ref ResourceCompatibleInfo resourceCompatibleInfo)
        {

        }

        /// <summary>
        /// Find the resource descriptor of the requestor matching the given resource kind and acquisition name.
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="acquisitionName"></param>
        /// <returns>The matching descriptor, or null if there is none.</returns>
        protected ResourceDescriptor GetResourceDescriptor(ResourceKind kind, string acquisitionName)
        {
            // The table is rebuilt on every call from the cached resource list.
            string key;
            Hashtable descriptors = new Hashtable();
            foreach (ResourceDescriptor descriptor in Resources)
            {
                // The key joins the kind's string form and the acquisition name with an
                // underscore, so a name "Dmm" gives "{kind}_Dmm".
                key = MakeKey(descriptor.ResourceKind, descriptor.AcquisitionName);
                // The first descriptor seen for a key wins; later duplicates are never returned.
                if (!descriptors.Contains(key))
                {
                    descriptors[key] = descriptor;
                }
                else if (descriptor.AcquisitionName.Equals(acquisitionName))
                {
                    // A warning is traced only for a duplicate whose acquisition name equals the
                    // requested one. Duplicates of other names are dropped silently.
                    string ownerLocator = LocatorManipulator.ToLocator(Owner);
                    // The locator can be null, so it is replaced with an empty string before being
                    // put into the message.
                    ownerLocator = ownerLocator ?? string.Empty;
                    string message = string.Format(
                        "The requested resource kind, {0}, with acquisitionName, {1}, matches multiple resources in the component, {2}.",
                        kind, acquisitionName, ownerLocator);
                    // The check avoids building the trace entry when warnings are switched off.
                    if (TmTraceSwitch.DataSwitch.TraceWarning)
                    {
                        Trace.Write(new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Warning, message));
                    }
                }
            }
            key = MakeKey(kind, acquisitionName);
            // A key that is not in the Hashtable yields null, which is the documented "no match"
            // result.
            return descriptors[key] as ResourceDescriptor;
        }
        #endregion

        #region Private Methods
        private static string MakeKey(ResourceKind kind, string acquisitionName)
        {
            return string.Format("{0}_{1}", kind, acquisitionName);
        }
        #endregion

        #region Properties
        public object Owner
        {
            get
            {
                return m_Owner;
            }
        }

        public object Requestor
        {
            get
            {
                return m_Requestor;
            }
        }

        /// <summary>
        /// The target is generally the UUT
        /// </summary>
        public RedirectionTarget Target
        {
            get
            {
                return m_Target;
            }
        }

        public string OwnerLocator
        {
            get { return LocatorManipulator.ToLocator(Owner); }
        }

        public string RequestorLocator
        {
            get { return LocatorManipulator.ToLocator(Requestor); }
        }

        protected AssetDescriptor UnitUnderTest
        {
            get
            {
                // Returns null when no test environment service is available, or when its unit
                // under test is not an AssetDescriptor.
                ITestEnvironmentService tes = GetService(
                    typeof (ITestEnvironmentService)) as ITestEnvironmentService;
                if (tes == null)
                {
                    return null;
                }
                return tes.UnitUnderTest as AssetDescriptor;
            }
        }

        private ArrayList Resources
        {
            get
            {
                // The requestor's resources are analyzed once per instance. Later changes to the
                // requestor are not reflected.
                if (m_Resources == null)
                {
                    m_Resources = new ArrayList();
                    ResourceDescriptorCollection descriptors = ResourceAnalyzer.GetResources(Requestor);
                    foreach (ResourceDescriptor descriptor in descriptors)
                    {
                        m_Resources.Add(descriptor);
                    }
                }
                return m_Resources;
            }
        }
        #endregion

        #region Protected Methods
        protected override void Dispose(bool disposing)
        {
            // Dropping the references lets the owner and requestor be collected. Afterwards the
            // locator properties and GetService see null.
            m_Owner = null;
            m_Requestor = null;
            base.Dispose(disposing);
        }
        #endregion
    }
}
