/*
 * Serves as a base component for measurement steps and gives subclasses lazy access to site
 * services, a policy object and connection-status handling. Each service property fetches its
 * service through GetService on first read and caches it in a private field, and
 * DriverSessionService and EquipmentService share one field. ObtainResources initializes the
 * connection service with InitialConnectionState before the base class runs. UserDispose withdraws
 * this module's resource-name registrations, but only if that service was fetched earlier.
 * HandleConnectionNonExistance maps a connection module's status to a test-environment condition,
 * writes a trace entry, and throws a ConnectionException when the matching policy flag is true.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Connections;


namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// The designers and the code-DOM serializer are named by assembly-qualified strings, so the
    /// design-time assembly is resolved by name when a designer host asks for it.
    /// </summary>
    [ToolboxBitmap(typeof(MeasurementModule), "MeasurementModule.MeasurementModule.bmp")]
    [Designer("Agilent.TMDeveloper.Design.TestRootDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
        typeof(System.ComponentModel.Design.IRootDesigner))]
    [Designer("Agilent.TMDeveloper.Design.TmComponentDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
        typeof(System.ComponentModel.Design.IDesigner))]
    [DesignerSerializerAttribute("Agilent.TMDeveloper.Design.TestRootDesignerSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
     typeof(TypeCodeDomSerializer))]
    [ Agilent.TMFramework.ComponentModel.TmComponentCategory("MeasurementModule")]
    public class MeasurementModule : Agilent.TMFramework.ComponentModel.TmComponent
    {
        // Reference to the services used by this Module;
        private IAssetDescriptorService m_assetDescriptorService;
        private ICalibrationDataService m_calibrationDataService;
        private IComponentService m_componentService;
        private IConnectionService m_connectionService;
        /// <summary>
        /// EquipmentService and DriverSessionService both fill this one field, so whichever
        /// property is read first supplies the cached instance for the other.
        /// </summary>
        private IDriverSessionService m_DriverSessionService;
        private IResourceNameService m_resourceNameService;
        private ISubmoduleService m_submoduleService;
        private ITestEnvironmentService m_testEnvironmentService;
        private ITmDataService m_tmDataService;

        /// <summary>
        /// Stays null until Policies is first read, which fills it through the overridable
        /// CreatePolicies; later reads reuse the same object.
        /// </summary>
        private Agilent.TMDeveloper.ComponentModel.Utility.PolicyData m_Policies = null;

        #region Construction and destruction
        /// <summary>
        /// Constructs a MeasurementModule with the default name.
        /// </summary>
        public MeasurementModule(System.ComponentModel.IContainer container)
            : base(container)
        {
            // A relative locator produced by the base constructor is turned into a rooted one by
            // prefixing LocatorRoot; a locator that is already rooted is left unchanged.
            if (LocatorManipulator.IsRelativeLocator(this.Locator))
                Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, this.Locator);
        }

        /// <summary>
        /// Does the same locator rooting as the container constructor, so both construction paths
        /// end with a rooted Locator.
        /// </summary>
        public MeasurementModule()
            : base()
        {
            if (LocatorManipulator.IsRelativeLocator(this.Locator))
                Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, this.Locator);
        }
        #endregion

        #region Public methods and properties

        /// <summary>
        /// Starts as an empty string, and the setter keeps it non-null, so ObtainResources never
        /// passes null from here.
        /// </summary>
        private string m_initialConnectionState = string.Empty;

        /// <summary>
        /// Gets or sets the state to which to initialize the connection system on Setup
        /// </summary>     
        [DefaultValue("")]
        [Description("The state of the connection system that the Test should initialize the connection system to on Setup")]
        protected string InitialConnectionState
        {
            get
            {
                return m_initialConnectionState;
            }
            set
            {
                // Null is stored as an empty string, so the getter returns "" and not null after a
                // null assignment.
                if(value == null)
                    value = string.Empty;
                m_initialConnectionState = value;
            }
        }

        /// <summary>
        /// The connection system is initialized to the requested state before base.ObtainResources
        /// runs, so any work the base class does next already sees that state.
        /// </summary>
        protected override void ObtainResources()
        {
            // The null test and the call each read ConnectionService, so the pause check in its
            // getter runs twice here; with no connection service on the site, initialization is
            // skipped.
            if (this.ConnectionService != null)
                ConnectionService.Initialize(this, InitialConnectionState);
            base.ObtainResources();
        }

        /// <summary>
        /// Gets a reference to the AssetDescriptionService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish), Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false)]
        protected IAssetDescriptorService AssetDescriptorService
        {
            get
            {
                // A null result from GetService is not cached, so each later read asks the site
                // again until a service is found.
                if (this.m_assetDescriptorService == null)
                    this.m_assetDescriptorService = (IAssetDescriptorService)this.GetService(typeof(IAssetDescriptorService));
                return this.m_assetDescriptorService;
            }
        }
        
        /// <summary>
        /// Gets a reference to the TestEnvironmentService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected ITestEnvironmentService TestEnvironmentService
        {
            get
            {
                if (this.m_testEnvironmentService == null)
                    this.m_testEnvironmentService = (ITestEnvironmentService)this.GetService(typeof(ITestEnvironmentService));
                return this.m_testEnvironmentService;
            }
        }

        /// <summary>
        /// Gets a reference to the ComponentService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected IComponentService ComponentService
        {
            get
            {
                if (this.m_componentService == null)
                    this.m_componentService = (IComponentService)this.GetService(typeof(IComponentService));
                return this.m_componentService;
            }
        }

        /// <summary>
        /// Gets a reference to the ConnectionService for this Module's Site.
        /// </summary>
        /// <remarks>
        /// This property will pause execution until all submodules that can provide the ConnectionService have been started.
        /// </remarks>
        [Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected IConnectionService ConnectionService
        {
            get
            {
                // The pause check runs on every read, even when the service is already cached, so
                // each access can block until the providing submodules have started.
                this.PauseService.Check(this);
                if (this.m_connectionService == null)
                    this.m_connectionService = (IConnectionService)this.GetService(typeof(IConnectionService));
                return this.m_connectionService;
            }
        }

        /// <summary>
        /// Gets a reference to the CalibrationDataService for this Module's Site.
        /// </summary>
        [Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected ICalibrationDataService CalibrationDataService
        {
            get
            {
                if (this.m_calibrationDataService == null)
                    this.m_calibrationDataService = (ICalibrationDataService)this.GetService(typeof(ICalibrationDataService));
                return this.m_calibrationDataService;
            }
        }

        /// <summary>
        /// Gets a reference to the EquipmentService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Obsolete("DriverSessionService has replaced this property."), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected IDriverSessionService EquipmentService
        {
            get
            {
                // Obsolete alias that reads and fills the same m_DriverSessionService field as
                // DriverSessionService, so both return the same instance.
                if (this.m_DriverSessionService == null)
                    this.m_DriverSessionService = (IDriverSessionService)this.GetService(typeof(IDriverSessionService));
                return this.m_DriverSessionService;
            }
        }

        /// <summary>
        /// Gets a reference to the DriverSessionService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected IDriverSessionService DriverSessionService
        {
            get
            {
                if (this.m_DriverSessionService == null)
                    this.m_DriverSessionService = (IDriverSessionService)this.GetService(typeof(IDriverSessionService));
                return this.m_DriverSessionService;
            }
        }

        /// <summary>
        /// Gets a reference to the ResourceNameService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected IResourceNameService ResourceNameService
        {
            get
            {
                if (this.m_resourceNameService == null)
                    this.m_resourceNameService = (IResourceNameService)this.GetService(typeof(IResourceNameService));
                return this.m_resourceNameService;
            }
        }

        /// <summary>
        /// Gets a reference to the TmDataService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected ITmDataService TmDataService
        {
            get
            {
                if (this.m_tmDataService == null)
                    this.m_tmDataService = (ITmDataService)this.GetService(typeof(ITmDataService));
                return this.m_tmDataService;
            }
        }

        /// <summary>
        /// Gets a reference to the SubmoduleService for this Module's Site.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected ISubmoduleService SubmoduleService
        {
            get
            {
                if (this.m_submoduleService == null)
                    this.m_submoduleService = (ISubmoduleService)this.GetService(typeof(ISubmoduleService));
                return this.m_submoduleService;
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Withdraws this module's Asset, Connection, DriverSession and DrivingData names before
        /// base disposal runs.
        /// </summary>
        protected override void UserDispose()
        {
            // The field is tested and the property is not read, so no registrations are removed if
            // ResourceNameService was never read; reading the property here would fetch the
            // service only to clean up.
            if (this.m_resourceNameService != null)
            {
                this.m_resourceNameService.Remove(this, ResourceKind.Asset);
                this.m_resourceNameService.Remove(this, ResourceKind.Connection);
                this.m_resourceNameService.Remove(this, ResourceKind.DriverSession);
                this.m_resourceNameService.Remove(this, ResourceKind.DrivingData);
            }
            // Base disposal runs last, after the name-service entries are removed while this
            // module is still intact.
            base.UserDispose();
        }
        #endregion

        #region Policies

        /// <summary>
        /// Gets the policy data for this Module.
        /// </summary>
        [ Agilent.TMFramework.ComponentModel.RuntimeBrowsable(false), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        protected PolicyData Policies
        {
            get
            {
                // The policy object is built once, on first access, and reused for the lifetime of
                // the module.
                if (this.m_Policies == null)
                    this.m_Policies = this.CreatePolicies();
                // Inside this class PolicyData means the nested type, so the cast exposes the
                // Throw* flags; an override of CreatePolicies must return that nested type or a
                // subclass of it, or this yields null.
                return this.m_Policies as PolicyData;
            }
        }

        /// <summary>
        /// Creates the policy data object.
        /// </summary>
        /// <returns>Returns the policy data for this resource.</returns>
        protected virtual Agilent.TMDeveloper.ComponentModel.Utility.PolicyData CreatePolicies()
        {
            // Subclasses can override this factory to return a derived policy class with extra
            // flags, so long as it derives from the nested PolicyData.
            return new MeasurementModule.PolicyData(this);
        }

        /// <summary>
        /// Hides the inherited static method so that callers can list this module's policy
        /// descriptors without an instance; a temporary PolicyData is built with the service
        /// provider as its owner.
        /// </summary>
        public static new PropertyDescriptorCollection GetAllPolicies(IServiceProvider sp)
        {
            return PolicyData.GetAllPolicies(new PolicyData(sp));
        }

        /// <summary>
        /// Adds typed, read-only boolean flags on top of the base policy store; each one reads its
        /// value by name through GetPolicy.
        /// </summary>
        protected class PolicyData : Agilent.TMDeveloper.ComponentModel.Utility.PolicyData
        {
            public PolicyData(object owner)
                : base(owner)
            { }

            [
                DefaultValue(true),
                Description("Determines whether an Invalid StateTransition should throw an exception or not.")
            ]
            public bool ThrowOnInvalidTransition
            {
                // The unboxing cast needs the stored policy value to be a boolean; a null or
                // non-boolean value throws InvalidCastException or NullReferenceException here.
                get { return (bool)this.GetPolicy("ThrowOnInvalidTransition"); }
            }

            [
                DefaultValue(false),
                Description("Determines whether an Invalid StateTransition should throw an exception or not.")
            ]
            public bool ThrowOnIgnoredConnection
            {
                // Defaults to false, so an Ignored connection only sets the condition and writes a
                // trace unless this policy is turned on.
                get { return (bool)this.GetPolicy("ThrowOnIgnoredConnection"); }
            }

            [
                DefaultValue(false),
                Description("Determines whether an Invalid StateTransition should throw an exception or not.")
            ]
            public bool ThrowOnConnectedConnection
            {
                // Defaults to false, so a connection that is Connected but not validated does not
                // throw by default.
                get { return (bool)this.GetPolicy("ThrowOnConnectedConnection"); }
            }

            [
                DefaultValue(true),
                Description("Determines whether an Invalid StateTransition should throw an exception or not.")
            ]
            public bool ThrowOnRequestedConnection
            {
                // Defaults to true, as do ThrowOnUnknownConnection and ThrowOnFailedConnection, so
                // those statuses throw unless the policy is turned off.
                get { return (bool)this.GetPolicy("ThrowOnRequestedConnection"); }
            }

            [
                DefaultValue(true),
                Description("Determines whether an Invalid StateTransition should throw an exception or not.")
            ]
            public bool ThrowOnUnknownConnection
            {
                get { return (bool)this.GetPolicy("ThrowOnUnknownConnection"); }
            }

            [
                DefaultValue(true),
                Description("Determines whether an Invalid StateTransition should throw an exception or not.")
            ]
            public bool ThrowOnFailedConnection
            {
                get { return (bool)this.GetPolicy("ThrowOnFailedConnection"); }
            }
        }
        #endregion

        /// <summary>
        /// Called for a required connection that is not in a usable state; it reports the state
        /// through conditions and tracing and throws only when the matching policy allows it.
        /// </summary>
        protected virtual void HandleConnectionNonExistance(IConnection connection)
        {
            // Any IConnection that is not a ConnectionModule has no Status to read, so the method
            // returns without setting a condition, tracing or throwing.
            ConnectionModule conMod = connection as ConnectionModule;
            if (null == conMod)
                return; // We do not know how to talk to this connection. ignore it..

            // Set the conditions if the required connection does not exist.
            if (conMod.Status == ConnectionStatus.Ignored)
            {
                // The condition is set and the trace written before the policy test, so both
                // remain in place even when the ConnectionException is thrown.
                this.TestEnvironmentService.Conditions.SetCondition("ConnectionIgnored", true);
                // The TmTraceEntry is built on every call, but it is written only when the
                // connection switch is at Info level; both this module's and the connection's Site
                // must be non-null for the Name reads.
                System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.ConnectionSwitch.TraceInfo, 
                    new TmTraceEntry(this, TmTraceSwitch.ConnectionSwitch, TmTraceLevel.Info, "A measurement was performed in {0} when the required connection {1} was Ignored.", this.Site.Name, conMod.Site.Name));
                // With the default policy value of false, an Ignored connection does not throw.
                if (this.Policies.ThrowOnIgnoredConnection == true)
                    throw new ConnectionException(string.Format("A measurement was performed in {0} when the required connection {1} was Ignored.", this.Site.Name, conMod.Site.Name));
            }
            if (conMod.Status == ConnectionStatus.Failed)
            {
                this.TestEnvironmentService.Conditions.SetCondition("ConnectionFailed", true);
                System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.ConnectionSwitch.TraceInfo,
                    new TmTraceEntry(this, TmTraceSwitch.ConnectionSwitch, TmTraceLevel.Info, "A measurement was performed in {0} when the required connection {1} has Failed the Connection check.", this.Site.Name, conMod.Site.Name));
                // With the default policy value of true, a Failed connection throws after
                // ConnectionFailed is set.
                if (this.Policies.ThrowOnFailedConnection == true)
                    throw new ConnectionException(string.Format("A measurement was performed in {0} when the required connection {1} has Failed the Connection check.", this.Site.Name, conMod.Site.Name));
            }
            if (conMod.Status == ConnectionStatus.Requested)
            {
                // Requested, Connected and UnKnown all set the same ConnectionNotCompleted
                // condition and differ only in their message and their controlling policy.
                this.TestEnvironmentService.Conditions.SetCondition("ConnectionNotCompleted", true);
                System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.ConnectionSwitch.TraceInfo,
                    new TmTraceEntry(this, TmTraceSwitch.ConnectionSwitch, TmTraceLevel.Info, "A measurement was performed in {0} when the required connection {1} was only Requested and not coneected yet.", this.Site.Name, conMod.Site.Name));
                if (this.Policies.ThrowOnRequestedConnection == true)
                    throw new ConnectionException(string.Format("A measurement was performed in {0} when the required connection {1} was only Requested and not coneected yet.", this.Site.Name, conMod.Site.Name));
            }
            // A connection that was made but never validated sets ConnectionNotCompleted; it
            // throws only if ThrowOnConnectedConnection has been switched on.
            if (conMod.Status == ConnectionStatus.Connected)
            {
                this.TestEnvironmentService.Conditions.SetCondition("ConnectionNotCompleted", true);
                System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.ConnectionSwitch.TraceInfo, 
                    new TmTraceEntry(this, TmTraceSwitch.ConnectionSwitch, TmTraceLevel.Info, "A measurement was performed in {0} when the required connection {1} was connected but not validated.", this.Site.Name, conMod.Site.Name));
                if (this.Policies.ThrowOnConnectedConnection == true)
                    throw new ConnectionException(string.Format("A measurement was performed in {0} when the required connection {1} was connection but not validated.", this.Site.Name, conMod.Site.Name));
            }
            // UnKnown is reported as a connection that was never used, and by default it throws
            // after ConnectionNotCompleted is set.
            if (conMod.Status == ConnectionStatus.UnKnown)
            {
                this.TestEnvironmentService.Conditions.SetCondition("ConnectionNotCompleted", true);
                System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.ConnectionSwitch.TraceInfo,
                    new TmTraceEntry(this, TmTraceSwitch.ConnectionSwitch, TmTraceLevel.Info, "A measurement was performed in {0} when the required connection {1} was never used.", this.Site.Name, conMod.Site.Name));
                if (this.Policies.ThrowOnUnknownConnection == true)
                    throw new ConnectionException(string.Format("A measurement was performed in {0} when the required connection {1} was never used.", this.Site.Name, conMod.Site.Name));
            }
        }
    }
}
