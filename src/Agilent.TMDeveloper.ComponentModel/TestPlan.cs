using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Ivi.Visa.Interop;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.ComponentModel.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// The TestPlan class must be subclassed by a TestPlan developer to define a TestPlan.  Each TestPlan class used in any given TestPlan
    /// framework needs to have a unique namespace-qualified name ("namespace.TestPlanClassName").  This should be done after checking 
    /// the loadable.xml file that is located in the TestPlan Install Directory.  There are 2 versions currently, a 32 bit TestPlan Framework
    /// and a 64 bit TestPlan Framework.  Care must be taken so that this GUID is synchronized with the information given in the 
    /// loadable.xml.  
    /// 
    /// The TestPlan can be passed into the TestPlanRunner to be executed.  The TestPlanRunner has several methods for creating a TestPlan instance:
    ///   -From an assembly
    ///   -From an xml file
    ///   -From a Guid
    ///   -From a previously configured TestPlan
    ///   
    /// The assembly and xml files can be created manually or via the TestPlan Designer in Visual Studio.  Make sure that if you are
    /// using an existing TestPlan that you create a new Guid for your new TestPlan and save it using a new unique namespace-qualified name.  
    /// Doing this will not overwrite the existing TestPlan.
    /// 
    /// TestPlan is a ComponentModel class which means that it has the following abilities that are different than a standard C# class:
    ///   -It has an associated TestPlanDesigner class which limits what can be done on the surface.
    ///   -It supports Sited Containers which allows integration with all of the ComponentModel features available
    ///   -It supports IServiceProvider which allows standard services to be provided to its children and whose methods can be overriden by its children
    ///   
    /// When a TestPlan is loaded into the TestPlan runtime for execution, the following are run in this order for each enabled child component 
    /// starting from the root component.  This list is approximate, for details see the IRuntime interface definition and the derived classes, 
    /// including all of the service interfaces that start with the term "I":
    /// 
    /// 
    ///   Site -> Begin -> SetState -> Run-> SetCommonProperties-> SetCustomProperties -> SetState -> MoveNext/SetCurrent-> Restart -> Run-> SetCommonProperties-> SetCustomProperties -> ... -> End
    ///   
    /// The sequence of steps is described in this section.
    /// 
    /// TmComponent.Site is set and allows most of the integration features of Component Model
    /// 
    /// TmComponent.Begin is called and should be used to initialize Host Driver resources and do any other required setup, because this
    /// is only performed once per load of a TestPlan into the TestPlan runtime.
    /// 
    /// TmComponent.SetState is called twice, first with the FrameworkState.Starting flag then with the FrameworkState.Running flag.
    /// Property Values are Initialized at this point via PropertyDescriptor.ResetValue from an optional value in the XML file, 
    /// otherwise they are set to the default value specified in a PropertyDescriptorAttribute.
    /// 
    /// TmComponent.Run is then called.  You shouldn't make any runtime updates to property values at this point.
    /// 
    /// If an IResultsService is present the properties of the TmComponent are then saved at this time in order.  Optionally a 
    /// SubResultsCategory can be specified to give the results engine a hierarchical structure for sorting the TestPlan properties.
    /// 
    /// The exception to the normal run case is if IFixturingService.InFixture is true, which will normally cause all of the children to run, just without
    /// output information being produced.
    /// 
    /// If the current state of the TestPlan is FrameworkState.Starting, then the next step is skipped, since properties need the TestPlan status 
    /// services to refresh in between iterations.  If the current state of the TestPlan is FrameworkState.Running, then the contractual behavior 
    /// is for TmComponent.SetState to always be called first, then to do reporting, etc.
    /// 
    /// The Sequence.MoveNext (Sequence.SetCurrent in the case of a parametric sweep) or ParameterSweep.MoveNext methods are called if 
    /// the TestPlan is done, it calls Restart followed be Run again, otherwise normal execution is continued and End is called.
    /// 
    /// TmComponent.End is called to perform pin-controller cleanup and Host Driver resource releases. 
    /// 
    /// End is not called if the TestPlan is unloaded from the TestPlan runtime or is stopped or aborted by pressing the Stop or Abort buttons 
    /// at runtime or due to the results of a TestLimit failure being designed to fail out a TestPlan.  Only after the framework sets the Sequence
    /// state to the FrameworkState.Done state is the End method called.
    /// 
    /// A TestPlan can exist with zero or more child TestPlanVariant components.  TestPlanVariants exist for modeling multiple 
    /// variances of the same type of test unit.
    /// </summary>
    /// <seealso cref="IRuntime"/>
    /// <seealso cref="ISequenceRuntime"/>
    /// <seealso cref="ISequenceFacilitator"/>
    /// <seealso cref="IDataSetRuntime"/>
    /// <seealso cref="IDataSetFacilitator"/>
    /// <seealso cref="IParameterSweepRuntime"/>
    /// <seealso cref="IParameterSweepFacilitator"/>
    /// <seealso cref="Sequence"/>
    /// <seealso cref="ParameterSweep"/>
    /// <seealso cref="TmComponent"/>
    /// <seealso cref="TestPlanRunner"/>
    /// <seealso cref="TestPlanVariant"/>
    [ToolboxItemFilter("Agilent.TMDeveloper.ComponentModel.ITmExecutable")]
    [DesignerCategory("Code")]
    [TmComponentCategory("TestPlan")]
    [ToolboxBitmap(typeof(TestPlan), "TestPlan.TestPlan.bmp")]
    [Generator("Agilent.TMDeveloper.Design.TestPlanGenerator, Agilent.TMDeveloper.Design, " +
        "Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
    [Designer("Agilent.TMDeveloper.Design.TestPlanRootDesigner, Agilent.TMDeveloper.Design, " +
        "Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
        typeof (IRootDesigner))]
    [RootDesignerSerializer("Agilent.TMDeveloper.Design.Serialization.TestPlanRootXmlDomSerializer, Agilent.TMDeveloper.Design, " +
        "Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
        typeof (XmlDomSerializer), true)]
    public class TestPlan : TmExecutable, IServiceProvider, ITestPlanRuntime, ITmRuntime, ICustomResourceDescriptor, IResourceAnalysisContainer, IDriverSessionService, IAssetDescriptorService
    {
        private const string Category_Definition = "Definition";

        /// <summary>
        /// Test plan policy data.
        /// </summary>
        /// <remarks>
        /// <b>Policy</b> data are TestPlan-specific, optional behaviors that can be modified by developers.
        /// The behaviors are not described in the <see cref="TestPlan" /> public interface so that they
        /// can be simply customized. Policy data are created from this TestPlan-specific class, 
        /// which enables table-driven programE.
        /// They are also accessible by an instance of this TestPlan and can be used if required behaviors 
        /// differ based upon instrument hardware or emulation mode. The framework may control certain
        /// behaviors via these policies. (This differentiates policy data from user state data 
        /// or from typical TestPlan class properties.) This class is also shared
        /// for use with TestPlanEditorV7 design time experiences.
        /// This interface is intended to be consumed by the framework or by TestPlan developers,
        /// and it is not intended to be published to the TestPlan (XML file) user. Therefore the
        /// <see cref="PublishActionAttribute"/> is set to PublishActions.DoNotPublish.
        /// </remarks>
        /// <include file='ExternalDocs.xml' path='doc/members/member[@name="PolicyData"]/*' />
        public class PolicyData : Agilent.TMDeveloper.ComponentModel.Utility.PolicyData
        {
            /// <summary>
            /// Policy constructor with an owner object.
            /// </summary>
            /// <param name="owner">The owner object.</param>
            public PolicyData(object owner)
                : base(owner)
            {
            }

            /// <summary>Determines whether an Invalid StateTransition should throw an exception or not.</summary>
            [Description("Determines whether an Invalid StateTransition should throw an exception or not.")]
            [DefaultValue(true)]
            public bool ThrowOnInvalidTransition
            {
                // The stored policy must be a boolean. The unboxing cast throws for any other
                // value, null included; the same holds for the policy getters below.
                get { return (bool)GetPolicy("ThrowOnInvalidTransition"); }
            }

            /// <summary>
            /// Determines whether the Sequence should pause if any one of it's children pauses.
            /// </summary>
            [Description("Determines whether the Sequence should pause if any one of its children pauses.")]
            [DefaultValue(true)]
            public bool PauseWithChild
            {
                get { return (bool)GetPolicy("PauseWithChild"); }
            }

            /// <summary>
            /// Determines whether the Sequence should stop if any one of it's children stops.
            /// </summary>
            [Description("Determines whether the Sequence should stop if any one of its children stops.")]
            [DefaultValue(true)]
            public bool StopWithChild
            {
                get { return (bool)GetPolicy("StopWithChild"); }
            }

            /// <summary>
            /// Determines whether the Sequence should abort if any one of it's children aborts.
            /// </summary>
            [Description("Determines whether the Sequence should abort if any one of its children aborts.")]
            [DefaultValue(true)]
            public bool AbortWithChild
            {
                get { return (bool)GetPolicy("AbortWithChild"); }
            }

            /// <summary>
            /// Determines whether the TmComponent will set its state to FrameworkState.Error if it throws an unhandled exception.
            /// </summary>
            [Description("")]
            [DefaultValue(true)]
            public bool TransitionToErrorStateOnException
            {
                get { return (bool)GetPolicy("TransitionToErrorStateOnException"); }
            }
        }

        /// <summary>
        /// This class is used to avoid having to create local fields for all of the possible resource property overrides, since so few
        /// overrides are usually created in a TestPlan class.  We don't want to constantly create local variables for possible resource property overrides.
        /// </summary>
        protected class ResourceDescriptorPropertyOverrideHelper
        {
            /// <summary>
            /// One helper exists per plan, created in the constructor. Each dictionary maps an
            /// identifier to exactly one override, and m_linkedProperties holds groups of mutually
            /// linked properties.
            /// </summary>
            internal readonly Dictionary<ResourcePropertyIdentifier, object> m_defaultValues =
                new Dictionary<ResourcePropertyIdentifier, object>();

            internal readonly Dictionary<ResourcePropertyIdentifier, object> m_editors =
                new Dictionary<ResourcePropertyIdentifier, object>();

            internal readonly List<List<ResourcePropertyIdentifier>> m_linkedProperties =
                new List<List<ResourcePropertyIdentifier>>();

            internal readonly Dictionary<ResourcePropertyIdentifier, ValuesAttribute> m_standardValues =
                new Dictionary<ResourcePropertyIdentifier, ValuesAttribute>();

            internal ResourceDescriptorPropertyOverrideHelper()
            {
                // nothing to do
            }

            /// <summary>
            /// If this method is invoked, the value of property <paramref name="resourcePropertyIdentifier"/> on a particular instance of this instrument driver is overriden by the specified values.
            /// </summary>
            /// <param name="resourcePropertyIdentifier">The property override for which the specified standard values are applicable.</param>
            /// <param name="values">The standard values to be applied to the property override.</param>
            /// <param name="isExclusive"><b>True</b> indicates that the values are exclusive for the specified property; <b>false</b> otherwise.</param>
            public void SetStandardValues(ResourcePropertyIdentifier resourcePropertyIdentifier, string[] values, bool isExclusive)
            {
                // Dictionary.Add means a second standard values override for the same identifier
                // throws ArgumentException, whichever overload registered the first one.
                m_standardValues.Add(resourcePropertyIdentifier, new ValuesAttribute(values) { IsExclusive = isExclusive });
            }

            /// <summary>
            /// This method, along with the optional <see cref="ValuesAttribute"/>, enable controlling of the TypeConverter of the 
            /// property to provide the user a list of standard values from which to select for the property value rather than being 
            /// limited to free-form text entry or boolean states. Also, since this method and the <see cref="ValuesAttribute"/> are usable 
            /// outside of the <see cref="TestPlan"/> framework, these design time constructs can be applied to ordinary class properties there also.
            /// </summary>
            /// <param name="resourcePropertyIdentifier">The property override for which the specified standard values are applicable.</param>
            /// <param name="values">The standard values to be applied to the property override.</param>
            public void SetStandardValues(ResourcePropertyIdentifier resourcePropertyIdentifier, ValuesAttribute values)
            {
                m_standardValues.Add(resourcePropertyIdentifier, values);
            }

            /// <summary>
            /// This method, along with the optional <see cref="ValuesAttribute"/>, enable controlling of the TypeConverter of the 
            /// property to provide the user a list of standard values from which to select for the property value rather than being 
            /// limited to free-form text entry or boolean states. Also, since this method and the <see cref="ValuesAttribute"/> are usable 
            /// outside of the <see cref="TestPlan"/> framework, these design time constructs can be applied to ordinary class properties there also.
            /// </summary>
            /// <param name="resourcePropertyIdentifier">The property override for which the standard values generated from <paramref name="typeConverterFunction"/> are applicable.</param>
            /// <param name="typeConverterFunction">The function that generates the standard values to be applied to the property override.</param>
            public void SetStandardValues(ResourcePropertyIdentifier resourcePropertyIdentifier, Func<ValuesAttribute> typeConverterFunction)
            {
                // The function runs once, here at registration. Its result is stored, not the
                // function, so later changes it would have observed are not seen.
                m_standardValues.Add(resourcePropertyIdentifier, typeConverterFunction());
            }

            /// <summary>
            /// If this method is invoked, the value of property <paramref name="resourcePropertyIdentifier"/> on a particular instance of this instrument driver is overriden by a custom UI Type Editor.
            /// </summary>
            /// <param name="resourcePropertyIdentifier">The property override for which the custom UITypeEditor should be applied.</param>
            /// <param name="editor">The UITypeEditor to be applied to the property override.</param>
            public void SetEditor(ResourcePropertyIdentifier resourcePropertyIdentifier, object editor)
            {
                // A second editor for the same identifier throws ArgumentException.
                m_editors.Add(resourcePropertyIdentifier, editor);
            }
            
            /// <summary>
            /// If this method is invoked, the default value of property <paramref name="resourcePropertyIdentifier"/> on a particular instance of this instrument driver is overriden by the specified value.
            /// </summary>
            /// <param name="resourcePropertyIdentifier">The property override for which the specified default value is applicable.</param>
            /// <param name="defaultValue">The default value to be applied to the property override.</param>
            public void SetDefaultValue(ResourcePropertyIdentifier resourcePropertyIdentifier, object defaultValue)
            {
                // A second default for the same identifier throws ArgumentException, whichever
                // overload registered the first one.
                m_defaultValues.Add(resourcePropertyIdentifier, defaultValue);
            }

            /// <summary>
            /// If this method is invoked, the default value of property <paramref name="resourcePropertyIdentifier"/> on a particular instance of this instrument driver is overriden by the value generated from <paramref name="defaultValueFunction"/>.
            /// </summary>
            /// <param name="resourcePropertyIdentifier">The property override for which the generated default value from <paramref name="defaultValueFunction"/> should be applied.</param>
            /// <param name="defaultValueFunction">The function that generates the default value to be applied to the property override.</param>
            public void SetDefaultValue(ResourcePropertyIdentifier resourcePropertyIdentifier, Func<object> defaultValueFunction)
            {
                // The function is evaluated immediately and only its result is kept.
                m_defaultValues.Add(resourcePropertyIdentifier, defaultValueFunction());
            }
            
            /// <summary>
            /// This method can be used to associate <paramref name="resourcePropertyIdentifier"/>'s property to other properties so that updating of one of these other properties, will cause the setter of <paramref name="resourcePropertyIdentifier"/>'s property to get invoked, updating the UI with the new value.
            /// </summary>
            /// <param name="resourcePropertyIdentifier">The property override that has a reference dependency on the specified other property.</param>
            /// <param name="linkedPropertyName">The name of the property that effects the value of <paramref name="resourcePropertyIdentifier"/>'s property.</param>
            /// <param name="linkedOwnerType">The fully qualified type name of the resource that contains the linked property; may be different than the owner of <paramref name="resourcePropertyIdentifier"/>.</param>
            public void AddLinkedProperties(ResourcePropertyIdentifier resourcePropertyIdentifier, string linkedPropertyName, string linkedOwnerType)
            {
                var linkedResource = new ResourcePropertyIdentifier(resourcePropertyIdentifier.ResourceAcquisitionIdentifier, linkedPropertyName, linkedOwnerType);
                // Links form groups, not pairs. If the property is already in a group, the linked
                // one joins that group. Otherwise, if the linked one is already grouped, the
                // property joins its group. Otherwise a new two-member group starts. For example,
                // linking A to B gives {A, B}, and then linking C to B gives {A, B, C}. Existing
                // groups are never merged. The linked identifier always takes the acquisition
                // identifier of resourcePropertyIdentifier.
                var matchingProperties = m_linkedProperties.Find(properties => properties.Contains(resourcePropertyIdentifier));
                if (matchingProperties != null)
                {
                    matchingProperties.Add(linkedResource);
                    return;
                }
                
                matchingProperties = m_linkedProperties.Find(properties => properties.Contains(linkedResource));
                if (matchingProperties != null)
                {
                    matchingProperties.Add(resourcePropertyIdentifier);
                    return;
                }
                matchingProperties = new List<ResourcePropertyIdentifier> {resourcePropertyIdentifier, linkedResource};
                m_linkedProperties.Add(matchingProperties);
            }
        }

        /// <summary>
        /// Detects the instruments used by a <see cref="TestPlan"/> and updates their asset information.
        /// </summary>
        /// <seealso cref="IAssetDetector"/>
        internal class AssetDetectionHelper : IAssetDetector
        {
            /// <summary>
            /// Resource properties are read in the context of this plan, and options are written
            /// back through it.
            /// </summary>
            private readonly TestPlan m_testPlan;

            public AssetDetectionHelper(TestPlan testPlan)
            {
                m_testPlan = testPlan;
            }

            public bool DetectAndUpdateAsset(ResourceDescriptor resource, AssetDescriptor descriptor)
            {
                var properties = ResourceAnalyzer.GetResourceProperties(resource, m_testPlan);
                var configurablePropertyDescriptors = new List<ConfigurablePropertyDescriptor>(properties.Cast<ConfigurablePropertyDescriptor>());
                // Detection needs the VISA resource name property. A resource without it returns
                // true with no identity check and no options update.
                var configurablePropertyDescriptor = configurablePropertyDescriptors.FirstOrDefault(pD => pD.Name == DriverSessionConfiguration.VisaResourceNamePropertyName);
                if (configurablePropertyDescriptor != null)
                {
                    // The property value must be a VisaAddress; the explicit cast throws
                    // InvalidCastException for any other type.
                    var ioAddress = (VisaAddress) configurablePropertyDescriptor.Value;
                    var info = DetectAsset(resource.AcquisitionName, ioAddress);
                    if (info == null)
                    {
                        throw new InstrumentNotFoundException(string.Format("Instrument {0} {1} serial {2} not found at {3}", descriptor.ManufacturerInformation.Manufacturer, descriptor.ManufacturerInformation.Model, descriptor.ManufacturerInformation.Serial, ioAddress.ResourceName));
                    }
                    // The unit answering at the address must match the expected identity, not
                    // merely respond. A different instrument there is an InstrumentException, not
                    // a silent update.
                    if (!descriptor.ManufacturerInformation.IdentityEquals(info))
                    {
                        throw new InstrumentException(string.Format("Instrument {0} {1} serial {2} was found at {3} instead of {4} {5} serial {6}", info.Manufacturer, info.Model, info.Serial, ioAddress.ResourceName, descriptor.ManufacturerInformation.Manufacturer, descriptor.ManufacturerInformation.Model, descriptor.ManufacturerInformation.Serial));
                    }

                    // The stored options are the descriptor's undetected options followed by the
                    // options the instrument reported. Duplicates are not removed.
                    var options = new List<string>(descriptor.GetUndetectedOptions());
                    options.AddRange(info.Options);
                    ResourceAnalyzer.SetOptions(m_testPlan, resource, new Options(options));

                    return true;
                }
                return true;
            }

            public ManufacturerInformation DetectAsset(string acquisitionName, VisaAddress ioAddress)
            {
                var localInstance = default(VisaIO);
                try
                {
                    // Only GPIB, VXI, GPIB-VXI and USB addresses are queried. Any other interface
                    // type yields null, which DetectAndUpdateAsset reports as an
                    // InstrumentNotFoundException.
                    switch (ioAddress.InterfaceType)
                    {
                        case VisaAddressType.Gpib:
                        case VisaAddressType.Vxi:
                        case VisaAddressType.GpibVxi:
                        case VisaAddressType.Usb:
                            const int tries = 2; // Try 2 times
                            var success = false;
                            const int interval = 3000; // Try for up to 3 seconds
                            var t = 0;

                            // With tries at 2, a failure on the first attempt sleeps 3000 ms and
                            // tries once more. A failure on the second attempt rethrows, and the
                            // outer catch turns that into null. A successful attempt returns from
                            // inside the try block.
                            while (!success && t < tries)
                            {
                                try
                                {
                                    // A new VisaIO is opened on every attempt. The finally block
                                    // disposes it after a failure and also after the successful
                                    // return, so no session outlives this method.
                                    localInstance = new VisaIO(ioAddress.ResourceName, false, interval);

                                    // These are the IEEE 488.2 common queries: *IDN? for the
                                    // identity string and *OPT? for installed options. Both raw
                                    // responses go to ResourceAnalyzer.ParseQueryResponse, whose
                                    // result is returned.
                                    const string query = "*IDN?";
                                    localInstance.Write(query);
                                    var idString = localInstance.Read();

                                    localInstance.Write("*OPT?");
                                    var optionsString = localInstance.Read();

                                    var retVal = ResourceAnalyzer.ParseQueryResponse(idString, optionsString);
                                    return retVal;
                                }
                                catch (Exception)
                                {
                                    success = false;
                                    if (t > 0) // rethrow on the last try
                                    {
                                        throw;
                                    }
                                    System.Threading.Thread.Sleep(interval); // wait a little between tries
                                }
                                finally
                                {
                                    // The counter is advanced in finally, so the last-try test in
                                    // the catch block sees 0 on the first attempt and 1 on the
                                    // second.
                                    ++t;
                                    if (localInstance != null)
                                    {
                                        localInstance.Dispose();
                                    }
                                }
                            }
                            return null;
                        default:
                            break;
                    }
                }
                catch
                {
                    // Every failure, including the rethrow from the second attempt, ends here as
                    // null rather than propagating to the caller.
                    return null;
                }

                return null;
            }
        }

        private readonly Hashtable m_properties = new Hashtable();
        private ResourceDescriptorCollection m_resourceCollection;
        private IAssetDescriptorService m_assetDescriptorService;
        private ICalibrationDataService m_calibrationDataService;
        private IComponentService m_componentService;
        private TestPlanStatusProvider m_TestPlanStatusProvider;
        private ITestEnvironmentService m_testEnvironmentService;
        private JudgmentProvider m_judgmentProvider;
        private ILicenseService m_licenseService;

        private event EventHandler m_breakPointReached;

        private Agilent.TMDeveloper.ComponentModel.Utility.PolicyData m_Policies;
        private ExecutionNode[] m_executionNodes;
        private Sequence m_activeSequence;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestPlan"/> class.
        /// </summary>
        public TestPlan()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestPlan"/> class with the <b>ComponentModel.IContainer</b> underlying the <see cref="Utility.TestPlanRunner"/>.
        /// </summary>
        /// <param name="container"></param>
        public TestPlan(IContainer container)
            : base(container)
        {
            Initialize();
        }

        private void Initialize()
        {
            // A relative locator is made absolute by combining it with LocatorRoot; an absolute
            // locator is kept as is.
            if (Agilent.TMDeveloper.ComponentModel.Utility.LocatorManipulator.IsRelativeLocator(Locator))
            {
                Locator = Agilent.TMDeveloper.ComponentModel.Utility.LocatorManipulator.CombineLocators(Agilent.TMDeveloper.ComponentModel.Utility.LocatorManipulator.LocatorRoot, Locator);
            }

            // Both constructors set these defaults. StandardsComplianceSet also determines which
            // per-standard outcomes OnTestOutcomeSet produces.
            StandardsComplianceSet = StandardsComplianceSet.StandardSet;
            ReportFormats = ReportFormats.StandardReportTypes;
            // The helper exists from construction on, so it is ready when
            // InitializeChildComponents calls ResourceDescriptorPropertyInitialization.
            ResourceDescriptorPropertyOverride = new ResourceDescriptorPropertyOverrideHelper();
            // The default detector is bound to this plan. AssetDetector is settable, so a derived
            // or internal caller can replace it.
            AssetDetector = new AssetDetectionHelper(this);
        }

        /// <summary>
        /// If an IResultsService is present, the properties of the test plan will be saved. Optionally a <see cref="TmComponent.SubResultsCategory"/> can be specified 
        /// to give the results engine a hierarchical structure for sorting the <see cref="TestPlan"/> properties.
        /// </summary>
        /// <returns>A <see cref="ResourceDescriptorCollection"/>, which describes the resources used in this <see cref="Utility.TestPlanRunner"/>'s <see cref="ActiveSequence"/>.</returns>
        ResourceDescriptorCollection ICustomResourceDescriptor.GetResources()
        {
			return GetResourcesWorker();
        }

        /// <summary>
        /// Tests whether each required resource of <paramref name="rootComponent"/> was found and can be configured.
        /// </summary>
        /// <param name="rootComponent">The root component currently loaded.</param>
        /// <param name="resourceStatuses">The status of each resource.</param>
        /// <returns><b>True</b> if all required resources are found; <b>false</b> otherwise.</returns>
        bool ICustomResourceDescriptor.CheckResources(object rootComponent, out ReadOnlyCollection<ResourceStatusInfo> resourceStatuses)
        {
            return CheckResourcesWorker(rootComponent, out resourceStatuses);
        }

        /// <summary>
        /// Checks the resources of the enabled items of the <see cref="ActiveSequence"/> and stores the statuses as a test environment condition.
        /// </summary>
        /// <param name="selectedOnly">If <b>true</b>, only the selected items are checked.</param>
        /// <param name="resourceStatuses">The resource statuses keyed by the status id of each item.</param>
        /// <returns><b>True</b> if all required resources are found; <b>false</b> otherwise.</returns>
        public virtual bool CheckResources(bool selectedOnly, out Dictionary<string, ReadOnlyCollection<ResourceStatusInfo>> resourceStatuses)
        {
            // Disabled items are left out. With selectedOnly, the unselected ones are dropped as
            // well.
            var items = ActiveSequence.Items.Where(it => it.IsEnabled(false));
            if (selectedOnly)
            {
                items = items.Where(seqItem => seqItem.Selected);
            }
            resourceStatuses = new Dictionary<string, ReadOnlyCollection<ResourceStatusInfo>>();
            var allFound = true;
            foreach (var item in items)
            {
                ReadOnlyCollection<ResourceStatusInfo> itemStatuses;
                if (!ResourceAnalyzer.CheckResources(this, item.Child, out itemStatuses))
                {
                    allFound = false;
                }
                // Keys are item StatusIds, so two items sharing one make Add throw
                // ArgumentException. Checking continues after a failure, so the dictionary holds a
                // status set for every checked item.
                resourceStatuses.Add(item.StatusId, itemStatuses);
            }
            // This is stored for OnTestOutcomeSet, which invalidates outcomes of items with
            // incompletely bound resources. Each call overwrites the previous condition, so a
            // selected-only check replaces a full-plan one.
            TestEnvironmentService.Conditions.SetCondition("TestPlanResourceStatus", resourceStatuses);
            return allFound;
        }

        /// <summary>
        /// This method is invoked after the rootComponent is loaded to test whether or not each required resource was properly found and whether it can be configured using the supplied property values.
        /// </summary>
        /// <param name="rootComponent">The rootComponent currently loaded; could be a Test Plan, Test Plan Variant, Data Set, Sequence, Parameter Sweep, Measurement, Measurement Variant, Measurement Instance, or Instrument.</param>
        /// <param name="resourceStatuses">A read-only collection of <see cref="ResourceStatusInfo" />'s corresponding to each acquisition required and optional in resources.</param>
        /// <returns><b>True</b> if all required <b>ResourceDescriptor</b> acquisition names are found; <b>false</b> otherwise.</returns>
        protected virtual bool CheckResourcesWorker(object rootComponent, out ReadOnlyCollection<ResourceStatusInfo> resourceStatuses)
        {
            return ResourceAnalyzer.CheckResources(rootComponent, this, out resourceStatuses, true);
        }

        /// <summary>
        /// This method returns a ComponentCollection of for the children of this TmComponent.  It is used only by the <b>ReportResults</b> method.
        /// </summary>
        /// <returns>The ComponentCollection that contains this TestPlan's children.</returns>
        System.ComponentModel.ComponentCollection ICustomResourceDescriptor.GetChildComponents()
        {
            // Children are built on first request, so the returned collection is populated even
            // before the plan has run.
            if (!ChildComponentsCreated)
            {
                CreateChildComponents();
            }
            return Components.Components;
        }

        /// <summary>
        /// Gets the default value override for the specified property.
        /// </summary>
        /// <param name="resourcePropertyIdentifier">The <see cref="ResourcePropertyIdentifier"/> for which to retrieve default value override information.</param>
        /// <param name="defaultValue">The specified default value.</param>
        /// <returns><b>True</b> when enabled; <b>false</b> otherwise.</returns>
        bool ICustomResourceDescriptor.GetPropertyDefaultValueOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out object defaultValue)
        {
            return ResourceDescriptorPropertyOverride.m_defaultValues.TryGetValue(resourcePropertyIdentifier, out defaultValue);
        }

        /// <summary>
        /// Gets the standard values override for the specified property.
        /// </summary>
        /// <param name="resourcePropertyIdentifier">The <see cref="ResourcePropertyIdentifier"/> for which to retrieve standard values override information.</param>
        /// <param name="isStandardValuesExclusive"><b>True</b> when the instrument driver's standard values override for the specified property is exclusive; <b>false</b> otherwise. </param>
        /// <param name="standardValues">A <see cref="TypeConverter.StandardValuesCollection"/> of the currently supported standard values for the specified property.</param>
        /// <returns><b>True</b> when non-default standard values are applicable; <b>false</b> otherwise.</returns>
        bool ICustomResourceDescriptor.GetPropertyStandardValuesOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out TypeConverter.StandardValuesCollection standardValues, out bool isStandardValuesExclusive)
        {
            ValuesAttribute values;
            if (ResourceDescriptorPropertyOverride.m_standardValues.TryGetValue(resourcePropertyIdentifier, out values))
            {
                // The explicit cast requires ValuesAttribute.Values to implement ICollection.
                standardValues = new TypeConverter.StandardValuesCollection((ICollection)values.Values);
                isStandardValuesExclusive = values.IsExclusive;
                return true;
            }
            standardValues = null;
            isStandardValuesExclusive = false;
            return false;
        }

        /// <summary>
        /// Gets the runtime browsable override for the specified property.
        /// </summary>
        /// <param name="resourcePropertyIdentifier">The <see cref="ResourcePropertyIdentifier"/> for which to retrieve runtime browsable override information.</param>
        /// <param name="runtimeBrowsable"><b>True</b> when the instrument driver's runtime browsable override for the specified property is browsable; <b>false</b> otherwise.</param>
        /// <returns><b>True</b> when enabled; <b>false</b> otherwise.</returns>
        bool ICustomResourceDescriptor.GetPropertyRuntimeBrowsableOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out bool runtimeBrowsable)
        {
            // The helper holds no browsable overrides, so this always reports none.
            // runtimeBrowsable is set to true only because an out parameter must be assigned.
            runtimeBrowsable = true;
            return false;
        }

        /// <summary>
        /// Gets the custom editor override for the specified property.
        /// </summary>
        /// <param name="resourcePropertyIdentifier">The <see cref="ResourcePropertyIdentifier"/> for which to retrieve editor override information.</param>
        /// <param name="editor">The specified editor.</param>
        /// <returns><b>True</b> when enabled; <b>false</b> otherwise.</returns>
        bool ICustomResourceDescriptor.GetPropertyEditorOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out object editor)
        {
            return ResourceDescriptorPropertyOverride.m_editors.TryGetValue(resourcePropertyIdentifier, out editor);
        }

        /// <summary>
        /// Returns a <see cref="System.Collections.Generic.List{T}"/> of <see cref="ResourcePropertyIdentifier"/> that are linked to the specified property.
        /// </summary>
        /// <param name="resourcePropertyIdentifier">The identifier of the property to find linked properties.</param>
        /// <returns>The linked properties, if any; <b>null</b> otherwise.</returns>
        /// <seealso cref="ResourceDescriptorPropertyOverrideHelper.AddLinkedProperties"/>
        List<ResourcePropertyIdentifier> ICustomResourceDescriptor.GetLinkedProperties(ResourcePropertyIdentifier resourcePropertyIdentifier)
        {
            // Returns the whole first group containing the identifier, the identifier itself
            // included, or null when it was never linked.
            return ResourceDescriptorPropertyOverride.m_linkedProperties.Find(properties => properties.Contains(resourcePropertyIdentifier));
        }

        /// <summary>
        /// Defines the interfaces pertaining to returning information about resources, setting properties of resources, and retrieving the status of a resources.
        /// </summary>
        protected ResourceDescriptorPropertyOverrideHelper ResourceDescriptorPropertyOverride { get; private set; }

        /// <summary>
        /// Instantiates this <see cref="ResourceDescriptor"/> and any of its required <see cref="ResourceDescriptor"/> property attribute types using
        /// the default constructors. It inspects these property attribute <see cref="ResourceDescriptor"/> types to determine any contained
        /// required and optional <see cref="ResourceDescriptor"/> (nested to any depth), and populates a <see cref="ResourceDescriptorCollection"/> with
        /// this information. This <see cref="ResourceDescriptorCollection"/> is used by the TestPlan framework to efficiently associate
        /// the required instrument drivers, digitizers, and power meters to acquisition names and TestPlan <see cref="Locator"/>'s.
        /// For instance, this information can be used by TestPlan consumers to visually inspect which hardware a TestPlan exercises,
        /// and for runtime retrieval to enable re-usable code by passing the acquisition name to a convenience method, which
        /// then retrieves a typed, bound, and initialized device driver from the TestPlan.
        /// </summary>
        /// <returns>A <see cref="ResourceDescriptorCollection"/>, which describes the <see cref="ResourceDescriptor"/>'s used in this test/calibration procedure.</returns>
        /// <exception cref="NullReferenceException">If this method is not implemented properly in the derived calibration procedure.</exception>
        /// <exception cref="TmFrameworkException">If the Resource's instance could not be created using the default constructor.</exception>
        /// <exception cref="TestPlanException">If any of the TestPlan property attribute <see cref="TmComponent" /> types and their nested children are not created using the <see cref="IComponentService" />.</exception>
        protected virtual ResourceDescriptorCollection GetResourcesWorker()
        {
            // Computed once per plan and cached. Later changes to the children are not reflected
            // here or in GetResourceWorker lookups.
            return m_resourceCollection ?? (m_resourceCollection = ResourceAnalyzer.GetResources(this, true));
        }

        // This method gets the resources of the enabled and selected children of the active sequence
        protected virtual ResourceDescriptorCollection GetResourcesWorker(bool excludeDisabled, bool excludeUnselected)
        {
            var resources = new List<ResourceDescriptor>();
            foreach (IComponent component in ActiveSequence.GetEnabledSelectedChildComponents())
            {
                var resourcesOfComponent = ResourceAnalyzer.GetResources(component);
                foreach (var resourceDescriptor in resourcesOfComponent) {
                    // The first descriptor seen for an acquisition name wins, in component
                    // enumeration order, and later ones with that name are dropped. Each check
                    // scans the list, so the cost grows with the square of the resource count.
                    if (!resources.Any(r => r.AcquisitionName == resourceDescriptor.AcquisitionName))
                    {
                        resources.Add(resourceDescriptor);
                    }
                }
            }
            return new ResourceDescriptorCollection(resources);
        }

        protected virtual ResourceDescriptor GetResourceWorker(string resourceId)
        {
            foreach (var resource in GetResourcesWorker())
            {
                // Exact, case-sensitive match on AcquisitionName. Returns null when nothing
                // matches.
                if (resource.AcquisitionName == resourceId)
                {
                    return resource;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets an instance of <see cref="ICalibrationDataService"/> registered with the framework.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected ICalibrationDataService CalibrationDataService
        {
            // Lazily cached. While the lookup returns null it is repeated on every access; once
            // found, the instance is kept for the plan's lifetime.
            get { return m_calibrationDataService ?? (m_calibrationDataService = GetService<ICalibrationDataService>()); }
        }

        /// <summary>
        /// Gets an instance of <see cref="ITestEnvironmentService"/> registered with the framework.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected ITestEnvironmentService TestEnvironmentService
        {
            get
            {
                return m_testEnvironmentService ?? (m_testEnvironmentService = GetService<ITestEnvironmentService>());
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="IAssetDescriptorService"/> registered with the framework.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected IAssetDescriptorService AssetDescriptorService
        {
            get { return m_assetDescriptorService ?? (m_assetDescriptorService = GetService<IAssetDescriptorService>()); }
        }

        /// <summary>
        /// Gets an instance of <see cref="ILicenseService"/> registered with the framework.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected ILicenseService LicenseService
        {
            get { return m_licenseService ?? (m_licenseService = GetService<ILicenseService>()); }
        }

        /// <summary>
        /// Gets an instance of <see cref="IComponentService"/> registered with the framework.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected IComponentService ComponentService
        {
            get { return m_componentService ?? (m_componentService = GetService<IComponentService>()); }
        }

        /// <summary>
        /// Gets an instance of <see cref="ITestStatusService"/> registered with the framework.
        /// </summary>
        /// <value></value>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected override ITestStatusService TestStatusService
        {
            get
            {
                if (m_TestPlanStatusProvider == null)
                {
                    // base.GetService is used, not this.GetService. This class's override answers
                    // ITestStatusService with this property, so asking it here would recurse
                    // without end. The provider is built once and keeps whatever inner service
                    // existed at first access, which may be null.
                    m_TestPlanStatusProvider = new TestPlanStatusProvider(this, base.GetService(typeof (ITestStatusService)) as ITestStatusService);
                }
                return m_TestPlanStatusProvider;
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="IJudgmentService"/> registered with the framework.
        /// </summary>
        /// <value></value>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected IJudgmentService JudgmentService
        {
            get
            {
                if (m_judgmentProvider == null)
                {
                    // The judgment provider is local to this plan and created on first use. It is
                    // never obtained from the container.
                    m_judgmentProvider = new JudgmentProvider();
                }
                return m_judgmentProvider;
            }
        }

        ///<summary>
        /// Returns a service object of the specific <paramref name="serviceType" />.
        ///<seealso cref="ComponentCore.GetService" />
        ///</summary>
        ///<param name="serviceType">An object that specifies the type of service object to get.</param>
        ///<returns>A service object of type serviceType.-or- null if there is no service object of type serviceType.</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        ///<summary>
        /// Returns a service object of the specific <paramref name="service" />.
        ///<seealso cref="IServiceProvider.GetService" />
        ///</summary>
        ///<param name="service">An object that specifies the type of service object to get.</param>
        ///<returns>A service object of type serviceType.-or- null if there is no service object of type serviceType.</returns>
        protected override object GetService(Type service)
        {
            // Status and judgment requests are answered by this plan's own providers rather than
            // the container's. Driver session and asset descriptor requests come back to this
            // object, so its wrappers below run for every child.
            if (service == typeof(ITestStatusService))
            {
                return TestStatusService;

            }
            if (service == typeof(IJudgmentService))
            {
                return JudgmentService;
            }
            if (service.Equals(typeof(IDriverSessionService)))
            {
                return this;
            }

            if (service.Equals(typeof(IAssetDescriptorService)))
            {
                return this;
            }
            return base.GetService(service);
        }

        /// <summary>
        /// Occurs when a break point is reached during runtime.
        /// </summary>
        event EventHandler ITestPlanRuntime.BreakPointReached
        {
            add { m_breakPointReached += value; }
            remove { m_breakPointReached -= value; }
        }

        /// <summary>
        /// Called during runtime when m_pauseProvider.BreakPointReached event is called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <seealso cref="Utility.PauseProvider"/>
        protected override void m_pauseProvider_BreakPointReached(object sender, EventArgs e)
        {
            base.m_pauseProvider_BreakPointReached(sender, e);
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a NullReferenceException. The base handling runs before the
            // plan's own subscribers are notified.
            var handler = m_breakPointReached;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Signals the system to proceed with a single-step, trace into operation if the 
        /// TestPlan is in the Paused state.
        /// </summary>
        void ITestPlanRuntime.Step()
        {
            // When PauseService is not a PauseProvider, Step does nothing.
            var pauseProvider = PauseService as PauseProvider;
            if (pauseProvider != null)
            {
                pauseProvider.IsStepping = true;	//this must be done before Step in order to assure subsequent events are ignored
                pauseProvider.Step();
            }
        }

        /// <summary>
        /// Executes all of the Sequences, including, individual and their associated durations.
        /// </summary>
        /// <value>The execution result if the test plan was evaluatedEnabled; otherwise, <b>null</b>.</value>
        [Browsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        ExecutionNode[] ITestPlanRuntime.ExecutionNodes
        {
            get { return GetExecutionNodes(true, false); }
        }

        /// <summary>
        /// Executes the root sequences, including, parameter sweeps and data sets and their
        /// associated children and durations.
        /// </summary>
        /// <param name="evaluateEnabled">If <b>true</b>, will return all of the execution nodes that are enabled; otherwise
        /// <b>false</b> will return all of the execution nodes that are disabled.</param>
        /// <param name="refresh">If <b>true</b>, each node's children will be updated; otherwise the current values are used.</param>
        /// <returns>The execution result.</returns>
        ExecutionNode[] ITestPlanRuntime.GetExecutionNodes(bool evaluateEnabled, bool refresh)
        {
            return GetExecutionNodes(evaluateEnabled, refresh);
        }

        ResourceDescriptorCollection ITestPlanRuntime.GetResources()
        {
            return GetResourcesWorker();
        }

        ResourceDescriptorCollection ITestPlanRuntime.GetResources(bool excludeDisabled, bool excludeUnselected)
        {
            return GetResourcesWorker(excludeDisabled, excludeUnselected);
        }

        ResourceDescriptor ITestPlanRuntime.GetResource(string resourceId)
        {
            return GetResourceWorker(resourceId);
        }

        /// <summary>
        /// This method retrieves an instrument <see cref="Driver.DriverSession"/> that was
        /// setup in the root <see cref="Driver.RuntimeDriverSessionManager"/> and allocated
        /// by the current <see cref="TestPlan"/>.
        /// </summary>
        /// <param name="requestor">The requesting object which can be null.</param>
        /// <param name="sessionConfiguration">The configuration of the driver.</param>
        /// <param name="expectedType">The type of object expected to be returned; required for display purposes.</param>
        /// <returns>The instrument driver instance of the requested driver type and capability.</returns>
        object IDriverSessionService.GetDriver(object requestor, DriverSessionConfiguration sessionConfiguration, Type expectedType)
        {
            // While the plan is open for design-time setup, no inner service is consulted and
            // every caller gets null.
            if (IsOpenForSetup)
            {
                return null;
            }
            // The inner service is resolved from Site, not through this plan's own GetService,
            // which answers IDriverSessionService with this object.
            var driverSessionService = TmDefaultServiceProvider.GetService<IDriverSessionService>(Site);
            try
            {
                return driverSessionService.GetDriver(requestor, sessionConfiguration, expectedType);
            }
            catch (Exception)
            {
                // A failure is swallowed only for a component requestor whose Locator starts with
                // none of the selected items' StatusIds. A null or non-component requestor always
                // sees the exception.
                var reqItem = requestor as ITmComponent;
                if (reqItem != null)
                {
                    if(!ActiveSequence.Items.Where(item => item.Selected).Select(item => item.StatusId).Any(key => reqItem.Locator.StartsWith(key)))
                    {
                        return null;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// This method retrieves an instrument <see cref="Driver.DriverSession"/> that was setup in the
        /// root <see cref="Driver.RuntimeDriverSessionManager"/> and allocated by the current <see cref="TestPlan"/>.
        /// </summary>
        /// <param name="requestor">The requesting object whiche can be null.</param>
        /// <param name="sessionConfiguration">The configuration of the driver.</param>
        /// <param name="expectedType">The type of object expected to be returned; required for display purposes.</param>
        /// <param name="throwException">If true, when the driver instance specified is null, an exception will be thrown.</param>
        /// <returns>The instrument driver instance of the requested driver type and capability.</returns>
        object IDriverSessionService.GetDriver(object requestor, DriverSessionConfiguration sessionConfiguration, Type expectedType, bool throwException)
        {
            if (IsOpenForSetup)
            {
                return null;
            }
            var driverSessionService = TmDefaultServiceProvider.GetService<IDriverSessionService>(Site);
            try
            {
                return driverSessionService.GetDriver(requestor, sessionConfiguration, expectedType, throwException);
            }
            catch (Exception)
            {
                // In this overload, a null or non-component requestor, or one under a selected
                // item, gets the exception only when throwException is true, and null otherwise. A
                // component outside the selection always gets null.
                var reqItem = requestor as ITmComponent;
                if (reqItem == null || ActiveSequence.Items.Where(item => item.Selected).Select(item => item.StatusId).Any(key => reqItem.Locator.StartsWith(key)))
                {
                    if(throwException)
                    {
                        throw;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// This method retrieves an instrument <see cref="Driver.DriverSession"/> that was setup in the
        /// root <see cref="Driver.RuntimeDriverSessionManager"/> and allocated by the current <see cref="TestPlan"/>.
        /// </summary>
        /// <param name="requestor">The requesting object which can be null.</param>
        /// <param name="acquisitionName">The <see cref="ResourceDriverIdentifier.ResourceAcquisitionIdentifier">resource identifier name</see> of the instrument driver.</param>
        /// <param name="expectedType">The type of object expected to be returned; required for display purposes.</param>
        /// <returns>The instrument driver instance of the requested driver type and capability.</returns>
        object IDriverSessionService.GetDriver(object requestor, string acquisitionName, Type expectedType)
        {
            if (IsOpenForSetup)
            {
                return null;
            }
            var driverSessionService = TmDefaultServiceProvider.GetService<IDriverSessionService>(Site);
            try
            {
                return driverSessionService.GetDriver(requestor, acquisitionName, expectedType);
            }
            catch (Exception)
            {
                // Same selection rule as the first GetDriver overload: only components outside the
                // selected items have the failure turned into null.
                var reqItem = requestor as ITmComponent;
                if (reqItem != null)
                {
                    if (!ActiveSequence.Items.Where(item => item.Selected).Select(item => item.StatusId).Any(key => reqItem.Locator.StartsWith(key)))
                    {
                        return null;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// This method retrieves an instrument <see cref="Driver.DriverSession"/> that was setup in the
        /// root <see cref="Driver.RuntimeDriverSessionManager"/> and allocated by the current <see cref="TestPlan"/>.
        /// </summary>
        /// <param name="requestor">The requesting object whiche can be null.</param>
        /// <param name="acquisitionName">The <see cref="ResourceDriverIdentifier.ResourceAcquisitionIdentifier">resource identifier name</see> of the instrument driver.</param>
        /// <param name="expectedType">The type of object expected to be returned; required for display purposes.</param>
        /// <param name="throwException">If true, when the driver instance specified is null, an exception will be thrown.</param>
        /// <returns>The instrument driver instance of the requested driver type and capability.</returns>
        object IDriverSessionService.GetDriver(object requestor, string acquisitionName, Type expectedType, bool throwException)
        {
            if (IsOpenForSetup)
            {
                return null;
            }
            var driverSessionService = TmDefaultServiceProvider.GetService<IDriverSessionService>(Site);
            try
            {
                return driverSessionService.GetDriver(requestor, acquisitionName, expectedType, throwException);
            }
            catch (Exception)
            {
                // Same rule as the other throwException overload: the exception propagates only
                // when throwException is true and the requestor is not a component outside the
                // selection.
                var reqItem = requestor as ITmComponent;
                if (reqItem == null || ActiveSequence.Items.Where(item => item.Selected).Select(item => item.StatusId).Any(key => reqItem.Locator.StartsWith(key)))
                {
                    if (throwException)
                    {
                        throw;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// This method retrieves an instrument <see cref="Driver.DriverSession"/> that was setup in the
        /// root <see cref="Driver.RuntimeDriverSessionManager"/> and allocated by the current <see cref="TestPlan"/>.
        /// </summary>
        /// <param name="requestor">The requesting object which can be null.</param>
        /// <param name="acquisitionName">The <see cref="ResourceDriverIdentifier.ResourceAcquisitionIdentifier">resource identifier name</see> of the instrument driver.</param>
        /// <returns></returns>
        DriverSessionConfiguration IDriverSessionService.GetSessionConfiguration(object requestor, string acquisitionName)
        {
            if (IsOpenForSetup)
            {
                return null;
            }
            var driverSessionService = TmDefaultServiceProvider.GetService<IDriverSessionService>(Site);
            try
            {
                return driverSessionService.GetSessionConfiguration(requestor, acquisitionName);
            }
            catch (Exception)
            {
                // A missing configuration for a component outside the selected items yields null.
                // Any other requestor sees the exception.
                var reqItem = requestor as ITmComponent;
                if (reqItem != null)
                {
                    if (!ActiveSequence.Items.Where(item => item.Selected).Select(item => item.StatusId).Any(key => reqItem.Locator.StartsWith(key)))
                    {
                        return null;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// This method retrieves an instrument <see cref="AssetDescriptor"/> that was setup in the
        /// root <see cref="AssetDescriptor"/> and allocated by the current <see cref="TestPlan"/>.
        /// </summary>
        /// <param name="requestor">The requesting object which can be null.</param>
        /// <param name="nameKey">The key value that identifies the asset.</param>
        /// <param name="expectedType">The type of object expected to be returned; required for display purposes.</param>
        /// <returns>The instrument driver instance of the requested asset type and capability.</returns>
        object IAssetDescriptorService.GetAssetDescriptor(object requestor, string nameKey, Type expectedType)
        {
            if (IsOpenForSetup)
            {
                return null;
            }
            var assetDescriptorService = TmDefaultServiceProvider.GetService<IAssetDescriptorService>(Site);
            try
            {
                return assetDescriptorService.GetAssetDescriptor(requestor, nameKey, expectedType);
            }
            catch (Exception)
            {
                // Same selection rule as for drivers: failures for components outside the selected
                // items return null, and all others rethrow.
                var reqItem = requestor as ITmComponent;
                if (reqItem != null)
                {
                    if (!ActiveSequence.Items.Where(item => item.Selected).Select(item => item.StatusId).Any(key => reqItem.Locator.StartsWith(key)))
                    {
                        return null;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// This method retrieves an instrument <see cref="AssetDescriptor"/> that was setup in the
        /// root <see cref="AssetDescriptor"/> and allocated by the current <see cref="TestPlan"/>.
        /// </summary>
        /// <param name="requestor">The requesting object whiche can be null.</param>
        /// <param name="nameKey">The key value that identifies the asset.</param>
        /// <param name="expectedType">The type of object expected to be returned; required for display purposes.</param>
        /// <param name="throwException">If true, when the driver instance specified is null, an exception will be thrown.</param>
        /// <returns>The instrument driver instance of the requested asset type and capability.</returns>
        object IAssetDescriptorService.GetAssetDescriptor(object requestor, string nameKey, Type expectedType, bool throwException)
        {
            if (IsOpenForSetup)
            {
                return null;
            }
            var assetDescriptorService = TmDefaultServiceProvider.GetService<IAssetDescriptorService>(Site);
            try
            {
                return assetDescriptorService.GetAssetDescriptor(requestor, nameKey, expectedType, throwException);
            }
            catch (Exception)
            {
                // Rethrows only when throwException is true and the requestor is null, not a
                // component, or under a selected item. Every other case returns null.
                var reqItem = requestor as ITmComponent;
                if (reqItem == null || ActiveSequence.Items.Where(item => item.Selected).Select(item => item.StatusId).Any(key => reqItem.Locator.StartsWith(key)))
                {
                    if (throwException)
                    {
                        throw;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Applicable policies.
        /// </summary>
        /// <remarks>
        /// <see cref="TestPlan.PolicyData"/> holds derived test plan-specific behavior instructions.
        /// </remarks>
        protected PolicyData Policies
        {
            get
            {
                if (m_Policies == null)
                {
                    m_Policies = CreatePolicies();
                }
                // Overrides of CreatePolicies must return a TestPlan.PolicyData or a subclass of
                // it. Any other PolicyData type leaves the field set but makes this property null.
                return m_Policies as PolicyData;
            }
        }

        /// <summary>
        /// Creates a data object having test plan-specific policies associated with this
        /// instance of TestPlan.
        /// </summary>
        protected virtual Agilent.TMDeveloper.ComponentModel.Utility.PolicyData CreatePolicies()
        {
            return new PolicyData(this);
        }

        /// <summary>
        /// Static method to get all test plan-specific policies from an arbitrary instance of TestPlan.
        /// </summary>
        /// <remarks>
        /// The policies are discovered from the class attributes defined in PolicyData, but the PolicyData
        /// does not need to be instantiated, which is great for the design time experience. (PolicyData constructor requires the TestPlan.)
        /// </remarks>
        /// <returns>A PropertyDescriptorCollection of all policies applicable to this test plan.</returns>
        public static PropertyDescriptorCollection GetAllPolicies(IServiceProvider sp)
        {
            // PolicyData is built with the service provider as its owner instead of a plan, so
            // policies can be listed without any TestPlan instance.
            return PolicyData.GetAllPolicies(new PolicyData(sp));
        }

        /// <summary>
        /// The unique identifier for running this instance of a <see cref="TestPlan" />.
        /// </summary>
        public Guid ProcessId { get; set; }

        /// <summary>
        /// This property is used by TestPlan framework when the TestPlan is subjected to being setup in design mode like
        /// in Test Plan Editor V7 to indicate that the TestPlan is opened for design time setup. It is <b>false</b> when 
        /// the TestPlan is loaded for execution.
        /// </summary>
        public bool IsOpenForSetup { get; internal set; }

        /// <summary>
        /// Describes the <see cref="StandardsComplianceSet"/>'s applicable to this test (plan).
        /// </summary>
        public StandardsComplianceSet StandardsComplianceSet { get; protected set; }

		/// <summary>
		/// Derived classes can override to return a specific <see cref="StandardsComplianceSet"/> based on licensing logic.
		/// </summary>
		/// <returns>Returns a produce-specific <see cref="StandardsComplianceSet"/> that the derived class chooses.</returns>
        public virtual StandardsComplianceSet GetLicensedStandardsComplianceSet()
        {
            // With no valid license the result is null. A commercial instrument license gives a
            // set holding only commercial calibration, but only if the current set contains
            // "Commercial", and null otherwise. Any other license type returns the current set
            // unchanged.
            var license = GetService<ILicenseService>().GetValidLicense();
            if (license != null)
            {
                if (license.LicenseType.Equals(TmLicenseType.CommercialInstrument))
                {
                    if (StandardsComplianceSet.Contains("Commercial"))
                    {
                        return new StandardsComplianceSet(new List<StandardsCompliance> { StandardsCompliance.CommercialCalibration }, StandardsCompliance.CommercialCalibration.Name);
                    }
                    return null;
                }
                return StandardsComplianceSet;
            }
            return null;
        }

        /// <summary>
        /// Defines the <see cref="ReportFormats"/> to be run and made available for each test result.
        /// </summary>
        public ReportFormats ReportFormats { get; set; }

        /// <summary>
        /// Derived classes can override to return a specific <see cref="ReportFormats"/> based on licensing logic.
        /// </summary>
        /// <returns>Returns a produce-specific <see cref="ReportFormats"/> that the derived class chooses.</returns>
        public virtual ReportFormats GetLicensedReportFormats()
        {
            return ReportFormats;
        }

        /// <summary>
        /// Runs all of the sequences that were created by the TestPlanRunner in the correct order.
        /// </summary>
        /// <value>The active sequence.</value>
        public Sequence ActiveSequence
        {
            get
            {
                // The first access builds all child components, the sequence included. Later
                // accesses return the same instance.
                if (!ChildComponentsCreated)
                {
                    CreateChildComponents();
                }
                return m_activeSequence;
            }
        }

        /// <summary>
        /// Creates all of the child components.  You must override this method to create any children components that your TmComponent may have,
        /// including any child components that are used to provide publishable user information that are created using the IComponentService.
        /// </summary>
        protected override void CreateChildComponents()
        {
            // The default CreateSequence returns null. A subclass that does not override it gets a
            // TestPlanException on first access to ActiveSequence or the child components.
            m_activeSequence = CreateAndInitializeSequence();
            if (m_activeSequence == null)
            {
                throw new TestPlanException(string.Format(Resources.Culture, Resources.TestPlanSequenceNotCreated));
            }

            // this must be done after the sequence is created because reference to the sequence can be resolved during the call
            base.CreateChildComponents();
        }

        /// <summary>
        /// Gets the executable test plan nodes.
        /// </summary>
        /// <param name="evaluateEnabled">if set to <b>true</b> the enabled/disabled state of each node 
        ///   will be evaluated at the time of this call; otherwise the previous enabled/disabled state will be returned.</param>
        /// <param name="refresh">if set to <b>true</b> when objects, like <see cref="TestPlan"/>, <see cref="ParameterSweep"/>, <see cref="Sequence"/> or <see cref="ExecutionNode"/> 
        /// contain children, the children will be refreshed from those objects at the time of this call; otherwise the currently defined children will be used.</param>
        /// <returns>An array of ExecutionNode based on the children of the ActiveSequence.</returns>
        protected virtual ExecutionNode[] GetExecutionNodes(bool evaluateEnabled, bool refresh)
        {
            // NOTE: TestPlan activeSequence is different from TestPlanVariant activeSequences which are a parameter-swept set of sequences. 
            // When overriding this method the active sequence does not correspond to an item in the activeSequences collection in the base class.
            if (!refresh && m_executionNodes != null)
            {
                // With refresh false, the cached array is returned whatever evaluateEnabled is.
                // evaluateEnabled only takes effect when the nodes are rebuilt.
                return m_executionNodes;
            }
            // The cache is cleared before rebuilding, so an exception during the build leaves no
            // stale array behind.
            m_executionNodes = null;
            var list = new ArrayList();
            // There is always exactly one root node, for ActiveSequence. Its inner nodes are
            // supplied by the sequence itself.
            var node = new ExecutionNode(this, ActiveSequence.Site.Name, ActiveSequence.ReportingName, ActiveSequence, ActiveSequence.Locator);
            node.InnerNodes = ((ISequenceRuntime) ActiveSequence).GetExecutionNodes(evaluateEnabled, refresh);
            list.Add(node);
            m_executionNodes = (ExecutionNode[]) list.ToArray(typeof (ExecutionNode));
            return m_executionNodes;
        }

        private Sequence CreateAndInitializeSequence()
        {
            Sequence sequence = CreateSequence();
            if (sequence == null)
            {
                return null;
            }

			// This reads Site.Name, so the plan must be sited before its children are created; an
			// unsited plan throws NullReferenceException here.
			sequence.TestPlanVariantName = this.Site.Name;
            // Subscribing here is what routes the sequence's item events to the OnTestRunStart and
            // OnTestRunComplete overrides.
            sequence.NotifyItemRunStart += OnTestRunStart;
            sequence.NotifyItemRunComplete += OnTestRunComplete;
            return sequence;
        }

        /// <summary>
        /// Create the sequence which is a child component of this test plan.
        /// This method can be overridden to supply user defined child components.
        /// </summary>
        /// <returns>the sequence as a node in the test hierarchy</returns>
        protected virtual Sequence CreateSequence()
        {
            // Derived types of TestPlan should override this method appropriately.
            return null;
        }

        /// <summary>
        /// Called when the test is started, this method publishes the start data.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnTestRunStart(object sender, EventArgs e)
        {
            // nothing to do
        }

        /// <summary>
        /// Called when the run is stopped, this method publishes the end data.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnTestRunComplete(object sender, EventArgs e)
        {
            // nothing to do
        }

        /// <summary>
        /// Initializes the child components.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Resets property default values then, if supplied, re-sets them from an xml file, otherwise re-sets
        /// them from m_defaultValues and m_defaultValueFunctions, otherwise re-sets them from the defaults
        /// specified in the attributes on the property.
        /// </para>
        /// <para>
        /// Property must contain PropertyDescriptorAttribute and should contain DefaultValueAttribute to get the desired default instead of it being the default for the type.
        /// </para>
        /// </remarks>
        protected override void InitializeChildComponents()
        {
            base.InitializeChildComponents();
            // Overrides are registered only after the base has initialized the children. The
            // helper is created once per plan and rejects duplicate identifiers, so a second pass
            // with the same registrations would throw.
            ResourceDescriptorPropertyInitialization();
        }

        /// <summary>
        /// This method is called after all of the children, which can include component table, open options, all components in the 
        /// main sequence, and connections, where it can be used to setup any <see cref="ResourceDescriptorPropertyOverride"/>'s you wish to do.
        /// This method is typically used to override how a <see cref="PropertyDescriptor"/> of a particular 
        /// <see cref="ResourceDescriptor"/> is handled.These capabilities include overriding a property's type converter, default value,
        /// type editor, or runtime visibility. Each type of property override can be set on a per instance of a <see cref="ResourceDescriptor"/>
        /// basis or across all instances of a <see cref="Type"/> of <see cref="ResourceDescriptor"/>. For example, if you wanted to set the
        /// default value of <see cref="PropertyDescriptor"/> called "TheProperty" of all  <see cref="ResourceDescriptor"/>'s of <see cref="Type"/> IMyInstrumentDriver to 
        /// 5.5, you would do the following:
        /// </summary>
        /// <example>
        /// <code>
        /// ResourceDescriptorPropertyOverride.SetDefaultValue(thePropertyIdentifier, 5.5);
        /// </code>
        /// </example>
        protected virtual void ResourceDescriptorPropertyInitialization()
        {
        }

        /// <summary>
        /// Gets or sets the family of devices this test plan tests.
        /// </summary>
        /// <value>The family.</value>
        [DefaultValue("")]
        [Description("The family of devices this test plan tests.")]
        [Category(Category_Definition)]
        public string Family { get; set; }

        /// <summary>
        /// Gets or sets the display name of the TestPlan.
        /// </summary>
        /// <value>The name.</value>
        [Category(Category_Definition)]
        [Description("The display name of the TestPlan.")]
        [DefaultValue("")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the process purpose of this test plan.
        /// </summary>
        /// <value>The purpose.</value>
        [DefaultValue("")]
        [Category(Category_Definition)]
        [Description("The process purpose of this test plan.")]
        public string Purpose { get; set; }

        /// <summary>
        /// Gets or sets the precedence of this test plan relative to others.
        /// </summary>
        /// <value>The applicability.</value>
        [Category(Category_Definition)]
        [Description("The precedence of this test plan relative to others.")]
        [DefaultValue(0)]
        public int Applicability { get; set; }

        /// <summary>
        /// Gets or sets the description of the <see cref="GlobalDrivingDataTags"/>.
        /// </summary>
        [Description("Tags to apply to all driving data sets.")]
        [Category(Category_Definition)]
        [TypeConverter(typeof(TmStringArrayTypeConverter))]
        public string[] GlobalDrivingDataTags { get; set; }

        /// <summary>When implemented in a derived class, executes this <see cref="TestPlan"/>.</summary>
        protected override void UserRun()
        {
            // The license is checked before anything else. With an invalid license, no outcome or
            // results are recorded for the run.
            if(!LicenseService.ValidateLicense())
            {
                throw new InvalidLicenseException();
            }

            base.UserRun();

            // set the outcome to Incomplete in case error out early or we are not evaluated at the end of processing
            SetOutcome(Outcome.Incomplete);

            // results are only saved at the TestPlan level because embedded saves in frameworks will allow you to create
            // an independent hierarchy of results with its own sort of orderedness. This allows you to save only the results you need
            // to debug, which can save on post-processing or a save results option in the framework data table can add the missing item.
            //
            if (ResultsService != null) 
            {
                // not using auto-save by policy, but still supplying a sub-results category since we are not restricted to using or not using 
                // the auto-save feature when we directly invoke the interface, unlike the attribute used for the standard framework use case
                ResultsService.AddProperties(this, this, new PropertyStateAttribute(PropertyState.Run), new ParametricAttribute(Parametric.Independent));
            }

			PauseService.Check(this); // Must be after results are added if run the first time or the properties wont be here to scan
            // If the sequence run throws, the Incomplete outcome set above remains the plan's
            // outcome.
            ActiveSequence.Run();
            // The final outcome comes from ComputeTestPlanOutcome, which by default copies the
            // active sequence's outcome.
            SetOutcome(ComputeTestPlanOutcome());
        }

        /// <summary>
        /// Evaluates test plan <see cref="Outcome"/> computed from <see cref="Outcome"/> of the <see cref="ActiveSequence"/>; i.e., 
        /// <seealso cref="ActiveSequence"/>.<see cref="TmComponent.Outcome"/>.
        /// </summary>
        protected virtual Outcome ComputeTestPlanOutcome()
        {
            return ActiveSequence.Outcome;
        }

        /// <summary>
        /// TestPlans can override this method to perform custom outcome computation. This method is sometimes required
        /// if the remote test authority can only handle the Outcome as TestPass or TestFail or if the design will only
        /// flag the test as having a limit. So for these use cases, you would override this method to perform the 
        /// desired logic.
        /// </summary>
        /// <param name="caller">The caller that called the framework to update the test status.</param>
        /// <param name="testStatusKey">The test status key.</param>
        /// <param name="status">The <see cref="Outcome"/> that, is read-only because it was used to update the test status.</param>
        /// <returns></returns>
        protected internal virtual Outcome OnTestOutcomeSet(object caller, string testStatusKey, Outcome status)
        {
            switch (status.PrimaryOutcome)
            {
                // These primary outcomes are returned exactly as given. Only the remaining primary
                // outcomes can be rewritten to Invalid below.
                case PrimaryOutcome.NotRun:
                case PrimaryOutcome.Incomplete:
                case PrimaryOutcome.Invalid:
                case PrimaryOutcome.Error:
                case PrimaryOutcome.Abort:
                    return status;
                default:
                    var expiredCalToUpdatedStatus = new List<string>();
                    var affectedMeasurementToUpdatedStatus = new List<string>();
                    var affectedUncertaintyToUpdatedStatus = new List<string>();
                    // CheckResources(bool, out ...) writes this condition. Until it has run, the
                    // condition is absent and every outcome passes through unchanged. Its keys are
                    // sequence item StatusIds, compared by exact equality with testStatusKey
                    // below.
                    var conditionDictionary = TestEnvironmentService.Conditions.GetCondition("TestPlanResourceStatus", null) as Dictionary<string, ReadOnlyCollection<ResourceStatusInfo>>;
                    if(conditionDictionary == null)
                    {
                        return status;
                    }
                    foreach (var requestExecutionNodePair in conditionDictionary)
                    {
                        foreach (var resourceStatusInfo in requestExecutionNodePair.Value)
                        {
                            // Only IncompleteBinding statuses can invalidate a result. Each
                            // additional-information string is classified by substring and the
                            // first match wins. A string containing "ExpiredCalibration" counts as
                            // expired even if it also mentions uncertainty. A string containing
                            // neither marker nor "Detect" counts as an invalid measurement. A
                            // string containing "Detect" alone is ignored.
                            if (resourceStatusInfo.Status == ResourceStatus.IncompleteBinding)
                            {
                                foreach (var resourceStatusAddInfos in resourceStatusInfo.StatusAdditionalInformation)
                                {
                                    if (resourceStatusAddInfos.Contains("ExpiredCalibration"))
                                    {
                                        expiredCalToUpdatedStatus.Add(requestExecutionNodePair.Key);
                                    }
                                    else if (resourceStatusAddInfos.Contains("AffectsUncertainty"))
                                    {
                                        affectedUncertaintyToUpdatedStatus.Add(requestExecutionNodePair.Key);
                                    }
                                    else if (!resourceStatusAddInfos.Contains("Detect"))
                                    {
                                        affectedMeasurementToUpdatedStatus.Add(requestExecutionNodePair.Key);
                                    }
                                }
                            }
                        }
                    }
                    // A reason label is added for each list the key appears in, always in the
                    // order expired, measurement, uncertainty, whichever branch below ends up
                    // building the outcome.
                    var outcomeReasons = new List<string>();

                    if (expiredCalToUpdatedStatus != null && expiredCalToUpdatedStatus.Any(expiredCalTest => expiredCalTest.Equals(testStatusKey)))
                    {
                        outcomeReasons.Add("Expired Calibration");
                    }
                    if (affectedMeasurementToUpdatedStatus != null && affectedMeasurementToUpdatedStatus.Any(testWithAffectedMeasurement => testWithAffectedMeasurement.Equals(testStatusKey)))
                    {
                        outcomeReasons.Add("Invalid Measurement");
                    }
                    if (affectedUncertaintyToUpdatedStatus != null && affectedUncertaintyToUpdatedStatus.Any(testWithAffectedUncertainty => testWithAffectedUncertainty.Equals(testStatusKey)))
                    {
                        outcomeReasons.Add("Invalid Uncertainty");
                    }

                    // The returned outcome follows a fixed precedence: expired calibration first,
                    // then invalid measurement, then invalid uncertainty. The secondary text still
                    // lists every reason that applied. For example, a key flagged for both expired
                    // calibration and uncertainty returns Invalid with secondary
                    // "<primary>_<secondary>_Expired Calibration&Invalid Uncertainty". That
                    // outcome is built by this branch, so every standard becomes Invalid,
                    // including standards that do not require a valid uncertainty.
                    if (expiredCalToUpdatedStatus != null && expiredCalToUpdatedStatus.Any(expiredCalTest => expiredCalTest.Equals(testStatusKey)))
                    {
                        var additionalClaimCheckOutcomes = new Dictionary<string, Outcome>();
                        foreach (var standardsCompliance in StandardsComplianceSet)
                        {
                            // For each standard: if the incoming status already carried a
                            // supplemental outcome under that name, the entry becomes Invalid with
                            // secondary "<primary>_<secondary>" and a copy of all incoming
                            // supplemental outcomes. Otherwise it becomes a bare Invalid. A
                            // standard name repeated in StandardsComplianceSet makes Add throw
                            // ArgumentException.
                            additionalClaimCheckOutcomes.Add(standardsCompliance.Name, status.SupplementalOutcomes.ContainsKey(standardsCompliance.Name) ? new Outcome(PrimaryOutcome.Invalid, string.Format(CultureInfo.InvariantCulture, "{0}_{1}", status.PrimaryOutcome, status.SecondaryOutcome), status.SupplementalOutcomes.ToDictionary(sOutcome => sOutcome.Key, sOutcome => sOutcome.Value)) : new Outcome(PrimaryOutcome.Invalid));
                        }
                        return new Outcome(PrimaryOutcome.Invalid, String.Format("{0}_{1}_{2}", status.PrimaryOutcome, status.SecondaryOutcome, string.Join("&", outcomeReasons.ToArray())), additionalClaimCheckOutcomes);
                    }
                    if (affectedMeasurementToUpdatedStatus != null && affectedMeasurementToUpdatedStatus.Any(testWithAffectedMeasurement=> testWithAffectedMeasurement.Equals(testStatusKey)))
                    {
                        var additionalClaimCheckOutcomes = new Dictionary<string, Outcome>();
                        foreach (var standardsCompliance in StandardsComplianceSet)
                        {
                            additionalClaimCheckOutcomes.Add(standardsCompliance.Name, status.SupplementalOutcomes.ContainsKey(standardsCompliance.Name) ? new Outcome(PrimaryOutcome.Invalid, string.Format(CultureInfo.InvariantCulture, "{0}_{1}", status.PrimaryOutcome, status.SecondaryOutcome), status.SupplementalOutcomes.ToDictionary(sOutcome => sOutcome.Key, sOutcome => sOutcome.Value)) : new Outcome(PrimaryOutcome.Invalid));
                        }
                        return new Outcome(PrimaryOutcome.Invalid, string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", status.PrimaryOutcome, status.SecondaryOutcome, string.Join("&",outcomeReasons.ToArray())), additionalClaimCheckOutcomes);
                    }
                    if (affectedUncertaintyToUpdatedStatus != null && affectedUncertaintyToUpdatedStatus.Any(testWithAffectedUncertainty => testWithAffectedUncertainty.Equals(testStatusKey)))
                    {
                        var additionalClaimCheckOutcomes = new Dictionary<string, Outcome>();
                        foreach (var standardsCompliance in StandardsComplianceSet)
                        {
                            // Only this branch looks at a standard's uncertainty requirement.
                            // Standards that do not need a valid uncertainty keep their own
                            // supplemental outcome, or the whole incoming status when they have
                            // none. The others are made Invalid exactly as in the branches above.
                            if (!standardsCompliance.RequiresValidUncertainty)
                            {
                                additionalClaimCheckOutcomes.Add(standardsCompliance.Name, status.SupplementalOutcomes.ContainsKey(standardsCompliance.Name) ? status.SupplementalOutcomes[standardsCompliance.Name]: status);
                            }
                            else
                            {
                                additionalClaimCheckOutcomes.Add(standardsCompliance.Name, status.SupplementalOutcomes.ContainsKey(standardsCompliance.Name) ? new Outcome(PrimaryOutcome.Invalid, string.Format(CultureInfo.InvariantCulture, "{0}_{1}", status.PrimaryOutcome, status.SecondaryOutcome), status.SupplementalOutcomes.ToDictionary(sOutcome => sOutcome.Key, sOutcome => sOutcome.Value)) : new Outcome(PrimaryOutcome.Invalid));
                            }
                        }
                        return new Outcome(PrimaryOutcome.Invalid, string.Format("{0}_{1}_{2}", status.PrimaryOutcome, status.SecondaryOutcome, string.Join("&", outcomeReasons.ToArray())), additionalClaimCheckOutcomes);
                    }
                    // A key with no qualifying incomplete binding keeps the outcome it came in
                    // with.
                    return status;
            }
        }

        /// <summary>
        /// Implements the IResourceAnalysisContainer interface to expose (read-only) the <see cref="IContainer"/> that the current <see cref="TestPlan"/> components
        /// are added to in <see cref="TestPlanRunner.CreateTestPlan"/>.
        /// </summary>
        /// <returns>Returns <see cref="IContainer"/> of the current <see cref="TestPlan"/>.</returns>
        IContainer IResourceAnalysisContainer.ResourceAnalysisContainer()
        {
            // This is the same container whose components GetChildComponents returns.
            return Components;
        }

        #region [AssetDetectionHelper]
        protected internal IAssetDetector AssetDetector { get; set; }

        #endregion [AssetDetectionHelper]
    }
}
