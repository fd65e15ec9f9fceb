using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Properties;
using System.Globalization;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Defines the TME TestApplication component - the executable portion of a Test Application Product (developed using TME).
    /// <para>TME framework and controls use this component to communicate with the test executive.</para>
    /// <para>For an introduction to TME and extending it, see the five minute <see href="..\..\Extending_TME2_-_Five_Minute_User_Guide.mht">user guide</see> or the more comprehensive <see href="..\..\Extending_TME2_-_Self-Guided_Primer.mht">self-guided primer</see>.</para>
    /// </summary>
    [Designer("Agilent.TMDeveloper.Design.TestApplicationRootDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IRootDesigner))]
    [TmComponentCategory("TestApplication")]
    [ToolboxBitmap(typeof(TestApplication), "TestApplication.TestApplication.bmp")]
    [Designer("Agilent.TMDeveloper.Design.TmComponentDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
    [ToolboxItemFilter("Agilent.TMDeveloper.ComponentModel.ITmComponent")]
    [Generator("Agilent.TMDeveloper.Design.TestApplicationGenerator, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    public class TestApplication : TmComponent, ITestApplicationConfigurationService, IServiceProvider, ICustomResourceDescriptor, IResourceAnalysisContainer
    {
        #region Members
        /// <summary>
        /// Created on first read of RunInfoService. The Locator setter keeps its root field path
        /// current, and UserDispose disposes it.
        /// </summary>
        private RunInfoProvider m_RunInfoProvider;
        private ITestApplicationConfigurationService m_testApplicationConfigurationService; // Do not use directly, use property
        /// <summary>
        /// Filled by SetVariantTestPlanConstructionItem. Both load methods look up every
        /// TestPlanInfo on the chain from a plan to its bases here.
        /// </summary>
        private readonly Dictionary<TestPlanInfo, TestPlanConstructionItem> m_testPlanConfigurations =
            new Dictionary<TestPlanInfo, TestPlanConstructionItem>(); // Mapping of TestPlans to Construction Settings
        private readonly TestPlanInfoCollection m_testPlanInfoCollection = new TestPlanInfoCollection();
        /// <summary>
        /// Holds whichever plan was loaded last, in run-time or edit mode. CloseTestPlan acts only
        /// on the plan held here.
        /// </summary>
        private TestPlan m_testPlan;
        private IContainer m_editModeContainer; // Do not use directly, use property
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of TestApplication
        /// </summary>
        public TestApplication()
            : base()
        {
            // Both constructors run the same initialization, so the locator is absolute and the
            // helpers and license defaults exist whichever constructor is used.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of TestApplication with the specified container.
        /// </summary>
        /// <param name="container">An IContainer that represents the container for the component.</param>
        public TestApplication(IContainer container)
            : base(container)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes the component during construction
        /// </summary>
        private void Initialize()
        {
            // Ensure that we have an absolute locator
            if (LocatorManipulator.IsRelativeLocator(Locator))
                Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, Locator);
        
            // Set up resource analysis override handlers
            UutResourceDescriptorPropertyOverride = new UutResourceDescriptorPropertyOverrideHelper();
            // The helper keeps this application so its UUT methods can reach the environment and
            // UI services through it.
            UutDetectPropertyChanger = new UutDetectPropertyChangeHelper(this);

        	// Setup default license provider
			LicenseServiceProvider = new LicenseProvider(this);
        	// AddInstrumentLicenseSupport inserts its types relative to AgilentPartner and
        	// TmeAppsBundle, so this order decides where they land.
        	SupportedLicenseTypes = new List<TmLicenseType> { TmLicenseType.AgilentInternal, TmLicenseType.AgilentPartner, TmLicenseType.TmeAppsBundle };
        }
        #endregion

        #region Services
        /// <summary>
        /// Package the RunInfoService to shadow the Test Data Log DataFilter and DataOutput properties
        /// Place this component decoration after the Service property it represents.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected IRunInfoService RunInfoService
        {
            get
            {
                // Wraps the provider from base.GetService rather than this.GetService. The
                // override below answers IRunInfoService with this property, so calling it here
                // would recurse.
                if (m_RunInfoProvider == null)
                    m_RunInfoProvider = new RunInfoProvider(
                        this,
                        Locator,
                        (IRunInfoService)base.GetService(typeof(IRunInfoService)));

                return m_RunInfoProvider;
            }
        }

        /// <summary>
        /// Gets or sets the field path to the root of this object (eg "/MyTestPlan/MyTestGroup/MyTest/TestData.Parameter")
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string Locator
        {
            get => base.Locator;
            set
            {
                // The base is set first, and the provider then reads Locator back from the base,
                // so it gets the value exactly as stored.
                base.Locator = value;

                // A provider not created yet picks up the current Locator when it is first built.
                if (m_RunInfoProvider != null)
                    m_RunInfoProvider.RootFieldPath = Locator;
            }
        }

        /// <summary>
        /// Gets the Title of the TestApplication
        /// </summary>
        public string Title { get; protected set; }

        /// <summary>
        /// Gets the ITestEnvironmentService
        /// </summary>
        protected ITestEnvironmentService TestEnvironmentService => GetService<ITestEnvironmentService>();

        #region Uut Resource Descriptor
        /// <summary>
        /// Gets the Resource Descriptor for the UUT
        /// </summary>
        public ResourceDescriptor UutResourceDescriptor { get; protected set; }

        ResourceDescriptorCollection ICustomResourceDescriptor.GetResources()
        {
            return new ResourceDescriptorCollection(new ResourceDescriptor[] 
            {
                UutResourceDescriptor
            });
        }

        bool ICustomResourceDescriptor.CheckResources(object rootComponent, out ReadOnlyCollection<ResourceStatusInfo> resourceStatuses)
        {
            return ResourceAnalyzer.CheckResources(rootComponent, this, out resourceStatuses);
        }

        ComponentCollection ICustomResourceDescriptor.GetChildComponents()
        {
            // Child components are created on demand, so this call works before anything else has
            // built them.
            if (!ChildComponentsCreated)
                CreateChildComponents();

            return Components.Components;
        }

        bool ICustomResourceDescriptor.GetPropertyDefaultValueOverride(Utility.ResourcePropertyIdentifier resourcePropertyIdentifier, out object defaultValue)
        {
            // Overrides are keyed by UUT acquisition, property name and owner type. A miss reports
            // no override and a null default.
            if (UutResourceDescriptorPropertyOverride.m_defaultValues.ContainsKey(resourcePropertyIdentifier))
            {
                defaultValue = UutResourceDescriptorPropertyOverride.m_defaultValues[resourcePropertyIdentifier];
                return true;
            }
            defaultValue = null;
            return false;
        }

        bool ICustomResourceDescriptor.GetPropertyStandardValuesOverride(Utility.ResourcePropertyIdentifier resourcePropertyIdentifier, out TypeConverter.StandardValuesCollection standardValues, out bool isStandardValuesExclusive)
        {
            if (UutResourceDescriptorPropertyOverride.m_standardValues.ContainsKey(resourcePropertyIdentifier))
            {
                // Each call builds a new StandardValuesCollection from the stored ValuesAttribute.
                standardValues = new TypeConverter.StandardValuesCollection(UutResourceDescriptorPropertyOverride.m_standardValues[resourcePropertyIdentifier].Values);
                isStandardValuesExclusive = UutResourceDescriptorPropertyOverride.m_standardValues[resourcePropertyIdentifier].IsExclusive;
                return true;
            }
            standardValues = null;
            isStandardValuesExclusive = false;
            return false;
        }

        bool ICustomResourceDescriptor.GetPropertyRuntimeBrowsableOverride(Utility.ResourcePropertyIdentifier resourcePropertyIdentifier, out bool runtimeBrowsable)
        {
            // RuntimeBrowsable is a base TmComponent property with an attribute, so its not overridable
            runtimeBrowsable = true;
            // Always reports no override; the out value is set only because C# requires it.
            return false;
        }

        bool ICustomResourceDescriptor.GetPropertyEditorOverride(Utility.ResourcePropertyIdentifier resourcePropertyIdentifier, out object editor)
        {
            if (UutResourceDescriptorPropertyOverride.m_editors.ContainsKey(resourcePropertyIdentifier))
            {
                editor = UutResourceDescriptorPropertyOverride.m_editors[resourcePropertyIdentifier];
                return true;
            }
            editor = null;
            return false;
        }

        List<ResourcePropertyIdentifier> ICustomResourceDescriptor.GetLinkedProperties(ResourcePropertyIdentifier resourcePropertyIdentifier)
        {
            // Returns the first linked list containing the identifier, or null when none does.
            return UutResourceDescriptorPropertyOverride.m_linkedProperties.Find(delegate(List<ResourcePropertyIdentifier> properties) { return properties.Contains(resourcePropertyIdentifier); });
        }

        /// <summary>
        /// A helper class for overriding the default UUT resources
        /// </summary>
        protected UutResourceDescriptorPropertyOverrideHelper UutResourceDescriptorPropertyOverride { get; private set; }

        /// <summary>
        /// Helper class for managing the resource descriptor with an acquisition and property identifier.
        /// </summary>
        protected class UutResourceDescriptorPropertyOverrideHelper
        {
            /// <summary>
            /// Every Set and Add method writes these with Dictionary.Add. Registering the same
            /// property and owner type twice in one map throws ArgumentException.
            /// </summary>
            internal readonly Dictionary<ResourcePropertyIdentifier, object> m_defaultValues = new Dictionary<ResourcePropertyIdentifier, object>();
            internal readonly Dictionary<ResourcePropertyIdentifier, object> m_editors = new Dictionary<ResourcePropertyIdentifier, object>();
            internal readonly List<List<ResourcePropertyIdentifier>> m_linkedProperties = new List<List<ResourcePropertyIdentifier>>();
            internal readonly Dictionary<ResourcePropertyIdentifier, ValuesAttribute> m_standardValues = new Dictionary<ResourcePropertyIdentifier, ValuesAttribute>();

            /// <summary>
            /// Only this assembly constructs the helper, so derived applications receive the single
            /// instance created in Initialize.
            /// </summary>
            internal UutResourceDescriptorPropertyOverrideHelper()
            {
            }

            /// <summary>
            /// Sets the standard values of the UutResourceDescriptor for an specific
            /// property, from an array of values.
            /// </summary>
            /// <param name="uutPropertyName">The name of the resource property.</param>
            /// <param name="ownerType">The name of the resource property's owner type.</param>
            /// <param name="values">The array of standard values to be added.</param>
            /// <param name="isExclusive">A value indicating whether the standard values list is exclusive or not.</param>
            public void SetStandardValues(String uutPropertyName, String ownerType, String[] values, Boolean isExclusive)
            {
                // Keys always use the UUT acquisition identifier, so these overrides apply only to
                // UUT resource properties.
                m_standardValues.Add
                (
                    new ResourcePropertyIdentifier
                    (
                        Utility.ResourceAnalyzer.UutAcquisitionIdentifier, 
                        uutPropertyName, 
                        ownerType
                    ),
                    new ValuesAttribute(values) { IsExclusive = isExclusive }
                );
            }

            /// <summary>
            /// Sets the standard values of the UutResourceDescriptor for an specific
            /// property, from a ValuesAttribute.
            /// </summary>
            /// <param name="uutPropertyName">The name of the resource property.</param>
            /// <param name="ownerType">The name of the resource property's owner type.</param>
            /// <param name="values">The standard values to be added.</param>
            public void SetStandardValues(String uutPropertyName, String ownerType, ValuesAttribute values)
            {
                m_standardValues.Add
                (
                    new ResourcePropertyIdentifier
                    (
                        Utility.ResourceAnalyzer.UutAcquisitionIdentifier, 
                        uutPropertyName, 
                        ownerType
                    ),
                    values
                );
            }

            /// <summary>
            /// Sets the standard values of the UutResourceDescriptor for an specific
            /// property, using the return value of a function.
            /// Exclusive values are not supported using this method. If exclusive values
            /// are needed, create your own ValuesAttribute object, and set its Exclusive
            /// property to true, then call the SetStandardValues(String, String, ValuesAttribute)
            /// overload.
            /// </summary>
            /// <param name="uutPropertyName">The name of the resource property.</param>
            /// <param name="ownerType">The name of the resource property's owner type.</param>
            /// <param name="typeConverterFunction">The function which will return a ValuesAttribute.</param>
            public void SetStandardValues(String uutPropertyName, String ownerType, Func<ValuesAttribute> typeConverterFunction)
            {
                // The function runs once, here, at registration. Later lookups return that result
                // and never call it again.
                m_standardValues.Add
                (
                    new ResourcePropertyIdentifier
                    (
                        Utility.ResourceAnalyzer.UutAcquisitionIdentifier,
                        uutPropertyName,
                        ownerType
                    ),
                    typeConverterFunction()
                );

            }

            /// <summary>
            /// Sets the editor of the UutResourceDescriptor for the specified resource property.
            /// </summary>
            /// <param name="uutPropertyName">The name of the resource property.</param>
            /// <param name="ownerType">The name of the resource property's owner type.</param>
            /// <param name="editor">An instance of a class which represents the editor of the resource property.</param>
            public void SetEditor(String uutPropertyName, String ownerType, Object editor)
            {
                m_editors.Add
                (
                    new ResourcePropertyIdentifier
                    (
                        Utility.ResourceAnalyzer.UutAcquisitionIdentifier, 
                        uutPropertyName, 
                        ownerType
                    ),
                    editor
                );
            }

            /// <summary>
            /// Sets the default value of the UutResourceDescriptor for the specified property.
            /// </summary>
            /// <param name="uutPropertyName">The name of the resource property.</param>
            /// <param name="ownerType">The name of the resource property's owner type.</param>
            /// <param name="defaultValue">The specified resource property default value.</param>
            public void SetDefaultValue(String uutPropertyName, String ownerType, Object defaultValue)
            {
                m_defaultValues.Add
                (
                    new ResourcePropertyIdentifier
                    (
                        Utility.ResourceAnalyzer.UutAcquisitionIdentifier, 
                        uutPropertyName, 
                        ownerType
                    ),
                    defaultValue
                );
            }

            /// <summary>
            /// Sets the default value of the UutResourceDescriptor for the specified property,
            /// using the return value of a function.
            /// </summary>
            /// <param name="uutPropertyName">The name of the resource property.</param>
            /// <param name="ownerType">The name of the resource property's owner type.</param>
            /// <param name="defaultValueFunction">The function which will return the default value.</param>
            public void SetDefaultValue(String uutPropertyName, String ownerType, Func<Object> defaultValueFunction)
            {
                // The function is evaluated now, not when a default value is requested, so later
                // changes to its inputs are not seen.
                m_defaultValues.Add
                (
                    new ResourcePropertyIdentifier
                    (
                        Utility.ResourceAnalyzer.UutAcquisitionIdentifier, 
                        uutPropertyName, 
                        ownerType
                    ),
                    defaultValueFunction()
                );

            }

            /// <summary>
            /// Adds a list of linked properties to the UutResourceDescriptor.
            /// </summary>
            /// <param name="uutPropertyName">The name of the resource property.</param>
            /// <param name="ownerType">The name of the resource property's owner type.</param>
            /// <param name="linkedPropertyName">The name of a linked resource property.</param>
            /// <param name="linkedOwnerType">The name of the linked resource property's owner type.</param>
            /// <remarks>Today, building a list of linked properties is supported through
            /// the addition of two separate linked properties. Either the PropertyName or
            /// the OwnerType of either property can exist in a single list. Subsequent
            /// linked property additions will seek a list containing non-equal PropertyNames 
            /// and OwnerTypes. If a unique list is found, that list is added to and becomes
            /// the list of linked properties. If one is not found a new list of linked 
            /// properties will be created containing the two supplied properties and inserted
            /// into the linked properties list.</remarks>
            public void AddLinkedProperties(String uutPropertyName, String ownerType, String linkedPropertyName, String linkedOwnerType)
            {
                ResourcePropertyIdentifier resourcePropertyIdentifier = new ResourcePropertyIdentifier(Utility.ResourceAnalyzer.UutAcquisitionIdentifier, uutPropertyName, ownerType);
                ResourcePropertyIdentifier linkedResource = new ResourcePropertyIdentifier(Utility.ResourceAnalyzer.UutAcquisitionIdentifier, linkedPropertyName, linkedOwnerType);

                // Append the linked resource to propertyId list if it exists...
                List<ResourcePropertyIdentifier> properties;
                // The primary property's list is tried first, then the linked property's. Only
                // when neither exists is a new list made. For example, (A,B) then (B,C) gives one
                // list [A,B,C]. Repeating (A,B) appends B again.
                properties = m_linkedProperties.Find(delegate(List<ResourcePropertyIdentifier> list) { return list.Contains(resourcePropertyIdentifier); });
                if (properties != null)
                {
                    properties.Add(linkedResource);
                    return;
                }

                // Otherwise, append the resource property id to the linked resource property list if it exists...
                properties = m_linkedProperties.Find(delegate(List<ResourcePropertyIdentifier> list) { return list.Contains(linkedResource); });
                if (properties != null)
                {
                    properties.Add(resourcePropertyIdentifier);
                    return;
                }

                // Otherwise, create a new list, add both resources and insert the new list
                // to the linked properties list.
                properties = new List<ResourcePropertyIdentifier>() { resourcePropertyIdentifier, linkedResource };
                m_linkedProperties.Add(properties);
            }
        }
        #endregion

        /// <summary>
        /// Outside callers reach the same protected override, so they see the same shadowed
        /// services as derived classes.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }
        #endregion

        #region TestPlan Configuration
        void ITestApplicationConfigurationService.ConfigureTestPlan(TestPlan testPlan, TestPlanConstructionInfo constructionInfo)
        {
            // When this application is the configuration service, configuring and initializing a
            // plan both run the same virtual ConfigureTestPlan.
            ConfigureTestPlan(testPlan, constructionInfo);
        }

        void ITestApplicationConfigurationService.InitializeTestPlan(TestPlan testPlan, TestPlanConstructionInfo constructionInfo)
        {
            ConfigureTestPlan(testPlan, constructionInfo);
        }

        TestPlanConstructionItem ITestApplicationConfigurationService.Flush(TestPlan testPlan)
        {
            // The inverse of ConfigureTestPlan: the selection, enabled state and order of the plan's tests as they are now
            Sequence.SequenceItemCollection items = testPlan.ActiveSequence.Items;
            // Each test's ordinal is its current index, so replaying this item restores the
            // present order. IndexOf inside Select makes this quadratic in the number of tests.
            TestPlanConstructionTestData[] testSettings = items.Select(item => new TestPlanConstructionTestData(
                item.Child.Site.Name, item.Selected, item.RuntimeEnableOverride, items.IndexOf(item), null)).ToArray();
            return new TestPlanConstructionItem(testPlan.Site.Name, testSettings, null);
        }

        /// <summary>
        /// Gets the reference to the configurator used by this application
        /// </summary>
        protected ITestApplicationConfigurationService TestApplicationConfigurationService
        {
            get
            {
                // Resolved once and cached, falling back to this application when no service is
                // found. A service that appears later is not used.
                if (m_testApplicationConfigurationService == null)
                    m_testApplicationConfigurationService = GetService<ITestApplicationConfigurationService>() ?? this;
                return m_testApplicationConfigurationService;
            }
        }

        /// <summary>
        /// Gets the TestPlanInfoCollection containing available sequences for execution and analysis
        /// </summary>
        private TestPlanInfoCollection TestPlans
        {
            get
            {
                // Reading this always forces child component creation before returning the
                // collection.
                if (!ChildComponentsCreated)
                    CreateChildComponents(); // Create them now

                return m_testPlanInfoCollection;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Retrieves information about a test plan given its identifier
        /// </summary>
        /// <param name="testPlanIdentifier">The test plan id for which to get data.</param>
        /// <returns>The specified TestPlanInfo.</returns>
        public TestPlanInfo GetTestPlanInfo(string testPlanIdentifier)
        {
            return TestPlans[testPlanIdentifier];
        }

        /// <summary>
        /// Gets a ReadOnlyCollection containing TestPlanData for all available test plans
        /// </summary>
        public ReadOnlyCollection<TestPlanInfo> ListTestPlans()
        {
            // ReadOnlyCollection wraps the live collection rather than copying it, so plans added
            // later show through.
            return new ReadOnlyCollection<TestPlanInfo>(TestPlans);
        }

        /// <summary>
        /// Loads the test plan based on the TestPlanCofigurationInformation
        /// </summary>
        /// <param name="testPlanConstructionInfo">Information describing how to construct the TestPlan.</param>
        /// <returns>A reference to the run-time TestPlan.</returns>
        public TestPlan LoadTestPlan(TestPlanConstructionInfo testPlanConstructionInfo)
        {
            // Initialize tracing for execution
            InitializeTracing();

			// Verify the license
			Boolean licenseValid = LicenseServiceProvider.ValidateLicense();
			// The license is checked before the context, state or results service are touched, so
			// a failed check leaves them unchanged.
			if (!licenseValid)
				throw new InvalidLicenseException();

            // ValidateTestPlanLoad verifies and initializes the TestPlanContext
            ValidateTestPlanLoad(testPlanConstructionInfo, false);

            // The Running transition comes before the run info provider and the results service
            // are opened for this run.
            TransitionTo(TmComponentState.Running);

            // Only a provider already created by reading RunInfoService is initialized here.
            if (m_RunInfoProvider != null)
                m_RunInfoProvider.Initialize();

            IResultsService resultsService = GetService<IResultsService>();
            // Results are opened only when a results service is available; otherwise loading
            // continues without one.
            if (resultsService != null)
                resultsService.Open(this, String.Empty, null, null);

            // The component is named with the last segment of the plan's locator, while the full
            // identifier is used for the lookup.
            string localLocator = LocatorManipulator.GetFinalValue(testPlanConstructionInfo.TestPlanId);
            TestPlanInfo currentTestPlanInfo;

            /* Determine base test plan constructors */
            if (!TestPlans.Contains(testPlanConstructionInfo.TestPlanId))
                throw new ComponentNotFoundException(String.Format(Resources.Culture, Resources.ExceptionTestPlanIdNotDefinedInApplication, testPlanConstructionInfo.TestPlanId, ReportingName));

            currentTestPlanInfo = TestPlans[testPlanConstructionInfo.TestPlanId];

            // Construct the TestPlan 
            m_testPlan = (TestPlan)GetService<IComponentService>().CreateComponent
                (
                this,
                currentTestPlanInfo.Type,
                Components,
                localLocator
                );

            // Map TestPlanData to TestPlan
            m_testPlan.ReportingName = currentTestPlanInfo.LongName;

            // Build up test plan construction item for currentTestPlanInfo using base test plan info
            var itemsToConfigure = new List<TestPlanConstructionItem>();

            // Create list of construction items by going up the TestPlanInfo hierarchy
            while (currentTestPlanInfo != null)
            {
                // Walks from the requested plan up through its bases, collecting only the infos
                // that have a stored configuration.
                if (m_testPlanConfigurations.ContainsKey(currentTestPlanInfo))
                    itemsToConfigure.Add(m_testPlanConfigurations[currentTestPlanInfo]);

                currentTestPlanInfo = currentTestPlanInfo.BaseTestPlanInfo;
            }

            // Configure the TestPlan with base construction items first
            if (itemsToConfigure.Count > 0)
            {
                // Reversed so the root base is applied first and the most derived last. For
                // variant V of base B, [V, B] becomes [B, V].
                itemsToConfigure.Reverse();

                // The base items are wrapped under the requested plan id and its context, so
                // ConfigureTestPlan sees the same context as the final call.
                TestPlanConstructionInfo constructionInfo = new TestPlanConstructionInfo(
                    testPlanConstructionInfo.TestPlanId,
                    itemsToConfigure.ToArray(),
                    testPlanConstructionInfo.TestPlanContextInfo);

                // Invoke the client plugin code to configure the test plan
                TestApplicationConfigurationService.ConfigureTestPlan(m_testPlan, constructionInfo);

                // Here, after configuring the base TestPlan with all the TestPlanConstructionInfo, 
                // reset the rDesigned ordinals and allow the dervived testplan TestPlanConstructionInfo
                // to define any new ordinal settings.
                m_testPlan.ActiveSequence.ResetrDesignedOrdinals();
            }

            // Use this construction item to configure the test plan
            TestApplicationConfigurationService.ConfigureTestPlan(m_testPlan, testPlanConstructionInfo);

            // Close the TestPlan for further configuration
            m_testPlan.IsOpenForSetup = false;

            // All configuration is complete, run-time has been acquired
            return m_testPlan;
        }

        /// <summary>
        /// Loads a test plan based on the TestPlanCofigurationInformation
        /// </summary>
        /// <param name="testPlanConstructionInfo">Information describing how to construct the TestPlan.</param>
        /// <returns>A reference to TestPlan loaded in design-time mode.</returns>
        public TestPlan LoadTestPlanToEdit(TestPlanConstructionInfo testPlanConstructionInfo)
        {
            // Initialize tracing for execution
            InitializeTracing();

            // The only check made here is for the Design-Time Integrity of the client plugin.
            // ValidateTestPlanLoad verifies and initializes the TestPlanContext
            ValidateTestPlanLoad(testPlanConstructionInfo, true);

            // As in LoadTestPlan, this uses the final locator segment for the name and the full
            // identifier for the lookup.
            string localLocator = LocatorManipulator.GetFinalValue(testPlanConstructionInfo.TestPlanId);
            TestPlanInfo currentTestPlanInfo;
            if (!TestPlans.Contains(testPlanConstructionInfo.TestPlanId))
                throw new ComponentNotFoundException(String.Format(Resources.Culture, Resources.ExceptionTestPlanIdNotDefinedInApplication, testPlanConstructionInfo.TestPlanId, ReportingName));
            else
                currentTestPlanInfo = TestPlans[testPlanConstructionInfo.TestPlanId];

            // Construct the TestPlan object to be returned from this method.
            m_testPlan = (TestPlan)GetService<IComponentService>().CreateComponent(
                this,
                currentTestPlanInfo.Type,
                EditModeContainer,
                localLocator);

            // This is a Design-Time test plan if loaded to edit.
            m_testPlan.ReportingName = currentTestPlanInfo.LongName;
            // In edit mode the plan is opened for setup before configuration and left open.
            // LoadTestPlan closes it after configuring instead.
            m_testPlan.IsOpenForSetup = true;

            // Build up test plan construction item for currentTestPlanInfo using base test plan info
            List<TestPlanConstructionItem> itemsToConfigure = new List<TestPlanConstructionItem>();

            // Create list of construction items by going up the TestPlanInfo hierarchy
            while (currentTestPlanInfo != null)
            {
                // Same base-first collection as in LoadTestPlan, so edit and run-time plans start
                // from the same base settings.
                if (m_testPlanConfigurations.ContainsKey(currentTestPlanInfo))
                    itemsToConfigure.Add(m_testPlanConfigurations[currentTestPlanInfo]);

                currentTestPlanInfo = currentTestPlanInfo.BaseTestPlanInfo;
            }

            // Configure the TestPlan with base construction items first
            if (itemsToConfigure.Count > 0)
            {
                // The root base must come first here too, so derived settings override base ones.
                itemsToConfigure.Reverse();

                TestPlanConstructionInfo constructionInfo = new TestPlanConstructionInfo(
                    testPlanConstructionInfo.TestPlanId,
                    itemsToConfigure.ToArray(),
                    testPlanConstructionInfo.TestPlanContextInfo);

                // Invoke the client plugin code to configure the test plan
                TestApplicationConfigurationService.ConfigureTestPlan(m_testPlan, constructionInfo);

                // Here, after configuring the base TestPlan with all the TestPlanConstructionInfo, 
                // reset the rDesigned ordinals and allow the dervived testplan TestPlanConstructionInfo
                // to define any new ordinal settings.
                m_testPlan.ActiveSequence.ResetrDesignedOrdinals();
            }

            // Invoke the client plugin code to configure the test plan
            TestApplicationConfigurationService.InitializeTestPlan(m_testPlan, testPlanConstructionInfo);

            // All configuration is complete, design-time has been acquired
            return m_testPlan;
        }

        /// <summary>
        /// Closes the Test Plan.
        /// </summary>
        public void CloseTestPlan()
        {
            // The plan may sit in either container depending on how it was loaded, so it is
            // removed from both before disposal.
            if (m_testPlan != null)
            {
                // Remove the a design-time test plan, if it exists, from the components just in case.
                EditModeContainer.Remove(m_testPlan);

                // Remove the run-time test plan, if it exists from the components container just in case
                Components.Remove(m_testPlan);

                // Dispose the test plan.
                m_testPlan.Dispose();
            }

            // Release for garbage collection.
            m_testPlan = null;
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// Cleanup
        /// </summary>
        protected override void UserDispose()
        {
            // Dispose the test plan design-time container - this disposes of any design-time resources/instruments
            EditModeContainer.Dispose();

            // Dispose of the run info provider
            if (m_RunInfoProvider != null)
            {
                // Cleared so a later read of RunInfoService builds a new provider instead of
                // returning a disposed one.
                m_RunInfoProvider.Dispose();
                m_RunInfoProvider = null;
            }

            // The base cleanup runs last, after the containers and provider this class owns are
            // released.
            base.UserDispose();
        }

        /// <summary>
        /// Executes just before the LoadTestPlan method so that an object can do any initialization it needs to before
        /// the primary TestApplication.LoadTestPlan(TestPlanConstructionInfo) method is called.
        /// </summary>
        protected virtual void InitializeTracing()
        {
            // A missing condition yields the null default and turns tracing off. A value that is
            // not a Boolean throws InvalidCastException at the cast.
            Boolean? tracingEnabled = (Boolean?)TestEnvironmentService.Conditions
                .GetCondition("TracingEnabled", null);

            // Only a true condition selects Debug; false and missing both give Off.
            TmTraceSwitch.IOMonitorSwitch.Level = tracingEnabled.HasValue && tracingEnabled.Value ? TmTraceLevel.Debug : TmTraceLevel.Off;
        }
        #endregion

        #region UUT set/change and detection
		/// <summary>
        /// Gets the helper class for changing and detecting UUTs
        /// </summary>
        public UutDetectPropertyChangeHelper UutDetectPropertyChanger { get; private set; }
    
        /// <summary>
        /// This class provides public access to the implementation logic 
        /// for changing and detecting UUTs. These methods isolate the 
        /// clients of the framework from the complexities of integrating 
        /// with the instrument.
        /// </summary>
        public class UutDetectPropertyChangeHelper
        {
            private TestApplication m_testApplication;

            internal UutDetectPropertyChangeHelper(TestApplication testApplication)
            {
                m_testApplication = testApplication;
            }

            /// <summary>
            /// Obtains an AssetDescriptor representing the Unit Under Test
            /// </summary>
            public AssetDescriptor GetUut()
            {
				// Yields null when the environment's UUT is not an AssetDescriptor. The setters
				// below dereference the result without a check.
				return m_testApplication.GetService<ITestEnvironmentService>().UnitUnderTest as AssetDescriptor;
            }

            /// <summary>
            /// Changes the UUT Serial without affecting any other properties.
            /// </summary>
            /// <param name="serial">New serial to set.</param>
			public void SetSerial(String serial)
			{
                // The single-argument form always applies the change-allowed check.
                SetSerial(serial, true);
			}

            /// <summary>
            /// Changes the UUT Serial without affecting any other properties.
            /// </summary>
            /// <param name="serial">New serial to set.</param>
            /// <param name="checkIfChangeAllowed">
            /// A boolean value indicating whether changing the Serial Number
            /// is allowed.
            /// </param>
            public void SetSerial(String serial, bool checkIfChangeAllowed)
            {
                AssetDescriptor uut = GetUut(); // Get UUT.
                if (checkIfChangeAllowed)
                {
					// The default of true allows the change when the condition is not set.
					Boolean serialNumberChangeAllowed = (Boolean)m_testApplication.GetService<ITestEnvironmentService>().Conditions
						.GetCondition("SerialNumberChangeAllowed", true);
					
                    // A blocked change only shows a message. The serial is still applied below.
                    if ((!serialNumberChangeAllowed) &&
						(uut.ManufacturerInformation.Serial != String.Empty) &&
                        (serial != uut.ManufacturerInformation.Serial))
                    {
                        string templateMessage = "TME has detected that Test Run data already exists for Model: {0}, and Serial: {1}. " + Environment.NewLine + "If you wish to change the Serial Number to {2}, Please create a new Order." + Environment.NewLine + "Click OK to continue...";

						// Invariant culture keeps the message format independent of the user's
						// locale.
						CultureInfo cultureInfo = CultureInfo.InvariantCulture;
                        string errMsg = String.Format(
                            cultureInfo,
							templateMessage,
                            uut.ManufacturerInformation.Model,
                            uut.ManufacturerInformation.Serial,
                            serial);
                        
                        m_testApplication.GetService<IUIService>().ShowMessage(m_testApplication, errMsg, "Cannot Change Serial Number");
                    }
                }

                // Set the Resource Descriptor to reflect the serial change
                ResourceAnalyzer.SetStandardProperties(
                    m_testApplication,
                    m_testApplication.UutResourceDescriptor,
                    uut.ManufacturerInformation.SetSerial(serial),
                    uut.CalibrationStatus,
                    uut.EnvironmentalConditions,
                    uut.TrackingInformation,
                    String.Empty);
            }

            /// <summary>
            /// Sets the Options of the UUT
            /// </summary>
            /// <param name="options">Identifies the Options of the UUT</param>
            /// <remarks>This client imposes the following logic on the 
            /// provided set of options.
            /// 1. If undetected options exist those are added to the argument options.
            /// 2. Then the resulting options are set to the Manufacturing Information
            /// 3. The result is an options set representing the combination of 
            /// detected options acquired from the string specified in this call and
            /// the undetected options in the environment.
            /// 
            /// All of the above logic is implemented in the TestApplication class
            /// and is used by SetUutAsset as well as this client.</remarks>
            public void SetOptions(Options options)
            {
                AssetDescriptor uut = GetUut();

                // Undetected options come first, then the supplied ones. Duplicates between the
                // two are kept.
                List<String> allOptions = new List<string>(uut.GetUndetectedOptions());
                allOptions.AddRange(options);

                ResourceAnalyzer.SetOptions(
                    m_testApplication,
                    m_testApplication.UutResourceDescriptor,
                    new Options(allOptions));
            }

            /// <summary>
            /// Sets the Firmware of the UUT
            /// </summary>
            /// <param name="firmwareVersion">Identifies the Firmware of the UUT</param>
            public void SetFirmwareVersion(String firmwareVersion)
            {
                AssetDescriptor uut = GetUut();
                // Only the firmware version is replaced; manufacturer, model, serial and options
                // come from the current UUT.
                ManufacturerInformation manufacturerInformation = new ManufacturerInformation(
                    uut.Manufacturer,
                    uut.Model,
                    uut.Serial,
                    uut.Options,
                    firmwareVersion);
                // Each setter passes the UUT's current values for every other part, so one call
                // changes one property.
                ResourceAnalyzer.SetStandardProperties(
                    m_testApplication,
                    m_testApplication.UutResourceDescriptor,
                    manufacturerInformation,
                    uut.CalibrationStatus,
                    uut.EnvironmentalConditions,
                    uut.TrackingInformation,
                    String.Empty);
            }

            /// <summary>
            /// Sets the Tracking Information of the UUT
            /// </summary>
            /// <param name="trackingInformation">Identifies the Tracking Information of the UUT</param>
            public void SetTrackingInformation(String trackingInformation)
            {
                AssetDescriptor uut = GetUut();
                ResourceAnalyzer.SetStandardProperties(
                    m_testApplication,
                    m_testApplication.UutResourceDescriptor,
                    uut.ManufacturerInformation,
                    uut.CalibrationStatus,
                    uut.EnvironmentalConditions,
                    new EquipmentTrackingInformation(trackingInformation),
                    String.Empty);
            }

            /// <summary>
            /// Sets the IOAddress of the UUT
            /// </summary>
            /// <param name="ioAddress">Identifies the IOAddress of the UUT</param>
            public void SetIOAddress(VisaAddress ioAddress)
            {
                // ioAddress must not be null, since ToString is called on it.
                AssetDescriptor uut = GetUut();
                ResourceAnalyzer.SetStandardProperties(
                    m_testApplication,
                    m_testApplication.UutResourceDescriptor,
                    uut.ManufacturerInformation,
                    uut.CalibrationStatus,
                    uut.EnvironmentalConditions,
                    uut.TrackingInformation,
                    ioAddress.ToString());
            }

            /// <summary>
            /// Sets the specified undetetable option.
            /// </summary>
            /// <param name="undetectablePropertyDescriptor">The specified undetectable option PropertyDescriptor.</param>
            /// <param name="value">The new undetectable option value.</param>
            public void SetUndetectableOption(PropertyDescriptor undetectablePropertyDescriptor, Boolean value)
            {
                // Get the UUT
                AssetDescriptor uut = GetUut();
                // Verify that the property exists on the asset descriptor.
                System.Reflection.PropertyInfo propInfo = uut.GetType().GetProperty(undetectablePropertyDescriptor.Name);
                // The property is found by descriptor name with public lookup; a name not on the
                // UUT's type is ignored without error. The value is passed as a Boolean, so the
                // property must accept one.
                if (propInfo != null)
                    propInfo.SetValue(uut, value, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, null, CultureInfo.InvariantCulture);
            }
        }
		#endregion

        #region Test Plan Utilities
        /// <summary>
        /// Gets the container holding test plans loaded for editing.
        /// </summary>
        protected IContainer EditModeContainer
        {
            get
            {
                // Created on first use in analysis mode. CloseTestPlan and UserDispose create it
                // if no plan was ever loaded for editing.
                if (m_editModeContainer == null)
                    m_editModeContainer = new TmContainer(this) { AnalysisMode = true };

                return m_editModeContainer;
            }
        }

        #region TestPlan Validation during Load

        /// <summary>
        /// Validates context (in the analyze-time test situation) necessary to load the test plan.
        /// This method is not usually overridden so that clients cannot exclude the context validation.
        /// </summary>
        /// <param name="testPlanConstructionInfo">Information describing how to construct the TestPlan.</param>
        /// <param name="loadForEdit">Indicates whether to load the test plan in edit mode.</param>
        protected virtual void ValidateTestPlanLoad(TestPlanConstructionInfo testPlanConstructionInfo, bool loadForEdit)
        {
            // Overrides that do not call this base method skip writing the test plan context into
            // the environment conditions.
            InitializeTestPlanContext(testPlanConstructionInfo);
        }

        private void InitializeTestPlanContext(TestPlanConstructionInfo testPlanConstructionInformation)
        {
            ITestEnvironmentService testEnv = TestEnvironmentService;

            // Without an environment service or context info nothing is written, and conditions
            // from an earlier load stay as they were.
            if (testEnv != null && testPlanConstructionInformation.TestPlanContextInfo != null)
            {
                testEnv.Conditions.SetCondition("Process", testPlanConstructionInformation.TestPlanContextInfo.Process);
                testEnv.Conditions.SetCondition("UutManufacturerInformation", testPlanConstructionInformation.TestPlanContextInfo.UutManufacturerInformation);
                testEnv.Conditions.SetCondition("PreviousTestApplicationName", testPlanConstructionInformation.TestPlanContextInfo.PreviousTestApplicationName);
                testEnv.Conditions.SetCondition("PreviousTestPlanName", testPlanConstructionInformation.TestPlanContextInfo.PreviousTestPlanName);
                testEnv.Conditions.SetCondition("PreviousStation", testPlanConstructionInformation.TestPlanContextInfo.PreviousStation);
                testEnv.Conditions.SetCondition("PreviousUutManufacturerInformation", testPlanConstructionInformation.TestPlanContextInfo.PreviousUutManufacturerInformation);
                testEnv.Conditions.SetCondition("PreviousProcess", testPlanConstructionInformation.TestPlanContextInfo.PreviousProcess);
            }
        }
        #endregion

        #region TestPlans and TestPlan Variations
        /// <summary>
        /// Makes a TestPlan available as specified in a test plan data dictionary
        /// </summary>
        /// <param name="testPlanType">Test plan type to operate on.</param>
        /// <param name="identifier">The identifier of the test plan.</param>
        /// <param name="name">The name of the test plan.</param>
        /// <param name="longName">The full name of the test plan.</param>
        /// <param name="description">The description of the test plan</param>
        /// <param name="version">The version of the test plan</param>
        /// <returns>An object representing the test plan</returns>
        protected TestPlanInfo CreateTestPlanInfo(Type testPlanType, string identifier, string name, string longName, string description, string version)
        {
            // The identifier becomes absolute under this application's locator, which is the key
            // that CreateTestPlanVariantInfo and lookups use.
            string fullLocator = LocatorManipulator.CombineLocators(Locator, identifier);
            // UUT resources are analysed once at registration, not at load time.
            TestPlanInfo tpd = new TestPlanInfo(fullLocator, name, longName, testPlanType, description, version, ResourceAnalyzer.AnalyzeUut(fullLocator, testPlanType));
            // The collection receives the info with no duplicate check in this method.
            m_testPlanInfoCollection.Add(tpd);
            return tpd;
        }

        /// <summary>
        /// Makes a TestPlan available as specified in a test plan data dictionary for a self-managed resource analysis case.
        /// </summary>
        /// <param name="testPlanType">Test plan type to operate on.</param>
        /// <param name="identifier">The identifier of the test plan.</param>
        /// <param name="name">The name of the test plan.</param>
        /// <param name="longName">The full name of the test plan.</param>
        /// <param name="description">The description of the test plan</param>
        /// <param name="version">The version of the test plan</param>
        /// <param name="uut">UUT for this test plan</param>
        /// <returns>An object representing the test plan</returns>
        protected TestPlanInfo CreateTestPlanInfo(Type testPlanType, string identifier, string name, string longName, string description, string version, ResourceDescriptor uut)
        {
            string fullLocator = LocatorManipulator.CombineLocators(Locator, identifier);
            // The supplied descriptor replaces the analysis done by the other overload.
            TestPlanInfo tpd = new TestPlanInfo(fullLocator, name, longName, testPlanType, description, version, uut);
            m_testPlanInfoCollection.Add(tpd);
            return tpd;
        }

        /// <summary>
        /// Makes a variant test plan
        /// </summary>
        /// <param name="baseIdentifier">The base test plan Identifier from which to derive the variant information</param>
        /// <param name="variantIdentifier">The identifier for the current variation</param>
        /// <param name="variationName">The name of the current variation</param>
        /// <param name="variationDescription">The description of the current variation</param>
        /// <returns>An object representing the test plan</returns>
        protected TestPlanInfo CreateTestPlanVariantInfo(string baseIdentifier, string variantIdentifier, string variationName, string variationDescription)
        {
            string baselocator = LocatorManipulator.CombineLocators(Locator, baseIdentifier);
            // First throws InvalidOperationException when the base was not registered, so a base
            // plan must be created before its variants.
            TestPlanInfo baseTestPlanData = m_testPlanInfoCollection.First(testPlan => testPlan.Identifier == baselocator);
            // For base "Full" and variant "Fast" the variant locator ends in "Full_Fast".
            string variantLocator = LocatorManipulator.CombineLocators(Locator, String.Format("{0}_{1}", baseIdentifier, variantIdentifier));
            TestPlanInfo variantTestPlanData = new TestPlanInfo(variantLocator, variationName, baseTestPlanData);

            m_testPlanInfoCollection.Add(variantTestPlanData);

            // Return the created test plan data
            return variantTestPlanData;
        }

        /// <summary>
        /// Sets the specified variation of the TestPlan with the specified
        /// configuration.
        /// </summary>
        protected void SetVariantTestPlanConstructionItem(TestPlanInfo variantTestPlanInfo, TestPlanConstructionItem constructionItem)
        {
            // If a variant is already added to the TestPlan collection, override the TestPlanConstructionSettings
            if (m_testPlanConfigurations.ContainsKey(variantTestPlanInfo))
                m_testPlanConfigurations[variantTestPlanInfo] = constructionItem;
            else
                m_testPlanConfigurations.Add(variantTestPlanInfo, constructionItem);
        }
        #endregion

        #region TestPlan Configuration
        /// <summary>
        /// This method is exposed to the clients so that they have the chance to override the 
        /// TestApplication.ConfigureTestPlan method and implement custom logic.
        /// </summary>
        /// <param name="testPlan">Test plan to configure.</param>
        /// <param name="constructionInfo">Information describing how to configure a test plan.</param>
        protected virtual void ConfigureTestPlan(TestPlan testPlan, TestPlanConstructionInfo constructionInfo)
        {
            // A construction info with no items applies nothing.
            if (constructionInfo.Items == null) return;

            // This works on m_testPlan, not the testPlan parameter, so it relies on the load
            // methods assigning m_testPlan before calling it.
            Sequence activeSequence = m_testPlan.ActiveSequence;

            foreach (TestPlanConstructionItem constructionItem in constructionInfo.Items)
            {
                // Configure the test plan based on the construction item.

                // Apply test case settings: select, force fail, force pass, ordinal and enabledstate
                if (constructionItem.TestSettings != null)
                {
                    // Ordered by target ordinal, with unordered settings last as int.MaxValue.
                    // Moves then fill positions from the front, and OrderBy keeps the input order
                    // for equal ordinals.
                    foreach (TestPlanConstructionTestData settings in constructionItem.TestSettings.OrderBy(td => !td.Ordinal.HasValue ? int.MaxValue : td.Ordinal))
                    {
                        // The null check skips settings whose test is not in the active sequence.
                        Sequence.SequenceItem testCase = activeSequence.Items[settings.TestId];
                        if (testCase != null)
                        {
                            if (settings.Selected != null)
                                testCase.Selected = settings.Selected.Value;

                            if (settings.Outcome != null)
                            {
                                ITestStatusService statusService = GetService<ITestStatusService>();
                                statusService.SetStatus(this, testCase.StatusId, settings.Outcome);
                            }

                            if (settings.Enabled != null)
                                testCase.RuntimeEnableOverride = new bool?(settings.Enabled.Value);

                            if (settings.Ordinal != null && activeSequence != null)
                            {
                                // Moves the test from its current index to the requested one; the
                                // other tests shift to make room.
                                int currentOrdinal = activeSequence.Items.IndexOf(testCase);
                                activeSequence.Items.ReArrange(currentOrdinal, settings.Ordinal.Value);
                            }
                        }
                    }
                }

                if (constructionItem.ResourceMappings != null)
                {
                    // Apply the resource mappings given the test plan construction information
                    foreach (ResourceMappingData rm in constructionItem.ResourceMappings)
                    {
                        IResourceNameService resService = GetService<IResourceNameService>();
                        resService.Bind(m_testPlan, rm.AcquisitionId, rm.ResourceId);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets services like ITestApplicationConfigurationService and ILicenseService
        /// </summary>
        /// <param name="serviceType">Type of service as requested</param>
        /// <returns>Service requested or null</returns>
        protected override object GetService(Type serviceType)
        {
            // These three services are answered here before the base provider, so they override
            // anything the base holds.
            if (serviceType == typeof(ITestApplicationConfigurationService)) return this;
            // RunInfoService wraps the base provider's IRunInfoService.
            if (serviceType == typeof(IRunInfoService)) return RunInfoService;	// Used to shadow RunInfoService providers
            if (serviceType == typeof(ILicenseService)) return LicenseServiceProvider;

            return base.GetService(serviceType);
        }

    	/// <summary>
        /// Gets the instance of the LicenseProvider to use for license level validation
        /// </summary>
        protected ILicenseService LicenseServiceProvider { get; set; }

        /// <summary>
        /// Gets the list of license types supported by this application.
        /// </summary>
        protected internal List<TmLicenseType> SupportedLicenseTypes { get; set; }

        /// <summary>
        /// Adds the standard and commercial instrument license types to the supported license types.
        /// </summary>
        protected void AddInstrumentLicenseSupport()
        {
            // Insert at the same index puts StandardInstrument before CommercialInstrument. The
            // default list becomes [AgilentInternal, AgilentPartner, StandardInstrument,
            // CommercialInstrument, TmeAppsBundle].
            int partnerLicenceIndex = SupportedLicenseTypes.IndexOf(TmLicenseType.AgilentPartner);
            if (partnerLicenceIndex >= 0)
            {
                SupportedLicenseTypes.Insert(partnerLicenceIndex + 1, TmLicenseType.CommercialInstrument);
                SupportedLicenseTypes.Insert(partnerLicenceIndex + 1, TmLicenseType.StandardInstrument);
                return;
            }

            // Without AgilentPartner, the two instrument types go just before TmeAppsBundle, in
            // the same order.
            int appsBundleIndex = SupportedLicenseTypes.IndexOf(TmLicenseType.TmeAppsBundle);
            if (appsBundleIndex >= 0)
            {
                SupportedLicenseTypes.Insert(appsBundleIndex, TmLicenseType.CommercialInstrument);
                SupportedLicenseTypes.Insert(appsBundleIndex, TmLicenseType.StandardInstrument);
                return;
            }

            // With neither anchor present, they are appended at the end.
            SupportedLicenseTypes.Add(TmLicenseType.StandardInstrument);
            SupportedLicenseTypes.Add(TmLicenseType.CommercialInstrument);
        }

        /// <summary>
        /// Gets the list of license types verified for use with this application.
        /// </summary>
        public virtual ReadOnlyCollection<TmLicenseType> GetLicenseTypes()
        {
            // The result comes from whatever LicenseServiceProvider holds, so replacing it changes
            // the reported types.
            return LicenseServiceProvider.GetLicenseTypes();
        }

		/// <summary>
		/// Gets the list of currently verified licenses.
		/// </summary>
		protected internal ReadOnlyCollection<TmLicense> Licenses { get; private set; }

        /// <summary>
        /// This method sets the internal variable for the list of licenses and then calls the OnLicensesSet().
        /// </summary>
        public void SetLicenses(string licenses)
        {
            // The whole list is replaced. OnLicensesSet runs afterwards, so overrides see the new
            // licenses.
            Licenses = TmLicense.Decrypt(licenses);

            OnLicensesSet();
        }

        /// <summary>
        /// Called after SetLicenses has set the list of licenses.
        /// </summary>
        protected virtual void OnLicensesSet()
        {
        }

        System.ComponentModel.IContainer IResourceAnalysisContainer.ResourceAnalysisContainer()
        {
            // Resource analysis uses the run-time Components container, not the edit-mode
            // container.
            return Components;
        }

        /// <summary>
        /// The ConfigureServices method is called before any dependent services are initialized (i.e. before ResourceNameService, TestResultsService, etc.)
        /// This allows an application to override services like the ResourceDescriptor. The ResourceDescriptor is the object that contains
        /// all the UUT metadata. Overriding the ResourceDescriptorService allows an application to provide services that operate with a mock UUT during
        /// development.
        /// 
        /// The ConfigureServices method is called after any master services and sequence service are created and initialized. 
        /// </summary>
        /// <param name="serviceProvider">The serviceProvider in which services are added to enable instruments drivers to access framework services</param>
        /// <param name="testApplicationInstallDirectory">The directory location of the TestApplication. This can be used to load configurable services for the ATS.</param>
        public virtual void ConfigureServices(IServiceProvider serviceProvider, string testApplicationInstallDirectory) 
        { 
           
        }

    	/// <summary>
    	/// Allows the implementor of this abstract class to take action on the UUT asset detected and processed
    	/// by UutSet.
    	/// </summary>
    	public virtual void UutSet(AssetDescriptor uutAsset)
    	{
    		
    	}
        #endregion
    }
}
