using System;
using System.Collections.Generic;

using Agilent.TMFramework.InstrumentIO;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    #region Services

    /// <summary>
    /// Interface for a utility object that supports detecting a judgment underlying an object as
    /// chained through property settings or reference component.  For example, an instance of
    /// <see cref="JudgmentIOResultProvider" /> could be set to a property on a <see cref="JudgmentAggregator" />, but
    /// also a <see cref="JudgmentLookup" />.  Therefore, both <see cref="JudgmentAggregator" /> and
    /// <see cref="JudgmentLookup" /> would implement the <see cref="IJudgmentService" /> whereas
    /// <see cref="JudgmentIOResultProvider" /> would implement the <see cref="IJudgmentServiceProvider" />.
    /// </summary>
    public interface IJudgmentService
    {
        /// <summary>
        /// Retrieves the current judgment associated with a particular
        /// <see cref="JudgmentIOResultProvider" /> and whether it has been configured
        /// to publish the resulting <see cref="JudgmentIOResult" /> to the
        /// <see cref="IResultsService" />.
        /// </summary>
        /// <param name="requestor">The object requesting the judgment.</param>
        /// <returns>The <see cref="ReadOnlyCollection&lt;Judgment&gt;" /> of judgment lookups.</returns>
        /// <seealso cref="IResultsService" />
        System.Collections.ObjectModel.ReadOnlyCollection<Agilent.TMDeveloper.ComponentModel.Limits.Judgment> GetJudgmentComponents(object requestor);
    }

    /// <summary>
    /// Specifies the <see cref="IDriverAnalysisService" /> interface necessary for accessing the <see cref="IResultsService" />. 
    /// This interface is intended for internal use only and is not intended to be used in user code.  
    /// The interface is subject to change in future releases and could cause breaking changes for user code.
    /// </summary>
    public interface IDriverAnalysisService
    {
        /// <summary>
        /// The resource and driver type together select the driver configuration that these members
        /// read, change, clear or serialize.
        /// </summary>
        System.Collections.Generic.IEnumerable<Agilent.TMDeveloper.ComponentModel.Utility.ConfigurablePropertyDescriptor>
            GetConfigurableProperties(object requestor, Agilent.TMDeveloper.ComponentModel.Utility.ResourceDescriptor resource, System.Type driverType);

        void ClearProperties(object requestor, Agilent.TMDeveloper.ComponentModel.Utility.ResourceDescriptor resource, System.Type driverType);

        object GetValue(object requestor, Agilent.TMDeveloper.ComponentModel.Utility.ResourceDescriptor resource, System.Type driverType, Agilent.TMDeveloper.ComponentModel.Utility.ConfigurablePropertyDescriptor property);
        /// <summary>
        /// IsDriverTypeSupported takes no resource, so its answer can depend only on the driver
        /// type.
        /// </summary>
        bool IsDriverTypeSupported(object requestor, System.Type driverType);

        object SerializeConfiguration(object requestor, Agilent.TMDeveloper.ComponentModel.Utility.ResourceDescriptor resource, System.Type driverType);

        void SetValue(object component, Agilent.TMDeveloper.ComponentModel.Utility.ResourceDescriptor resource, System.Type type, Agilent.TMDeveloper.ComponentModel.Utility.ConfigurablePropertyDescriptor propertyDescriptor, object value);
    }

    /// <summary>Service for getting asset descriptors by name</summary>
    public interface IAssetDescriptorService
    {
        /// <summary>
        /// The overload without throwException leaves that choice to the implementation.
        /// </summary>
        object GetAssetDescriptor(object requestor, string nameKey, Type expectedType, bool throwException);
        object GetAssetDescriptor(object requestor, string nameKey, Type expectedType);
    }

    /// <summary>Service for reading and writing information about assets</summary>
    public interface IAssetInformationService
    {
        string ResolveClientResourceName(object requestor, string resourceName);
        /// <summary>
        /// Apart from ResolveClientResourceName, these members take no requestor, so an
        /// implementation cannot tell which component is asking.
        /// </summary>
        bool Contains(string name);
        ManufacturerInformation GetManufacturerInformation(string name);
        bool SetManufacturerInformation(string name, ManufacturerInformation manufacturerInformation);
        EnvironmentalConditions GetEnvironmentalConditions(string name);
        bool SetEnvironmentalConditions(string name, EnvironmentalConditions environmentalConditions);
        EquipmentTrackingInformation GetTrackingInformation(string name);
        bool SetTrackingInformation(string name, EquipmentTrackingInformation trackingInformation);
        CalibrationStatus GetCalibrationStatus(string name);
        bool SetCalibrationStatus(string name, CalibrationStatus calibrationStatus);
    }

    /// <summary>Service for creating and retrieving components</summary>
    public interface IComponentService
    {
        object CreateComponent(object requestor, Type type);
        object CreateComponent(object requestor, Type type, System.ComponentModel.IContainer container, string name);
        object CreateComponent(object requestor, Type type, System.ComponentModel.IContainer container, string name, bool inSeparateDomain);
        object GetComponent(object requestor, Type type, System.ComponentModel.IContainer container, string name, bool inSeparateDomain);
        /// <summary>
        /// ClearComponent takes no inSeparateDomain flag, unlike GetComponent.
        /// </summary>
        void ClearComponent(object requestor, Type type, System.ComponentModel.IContainer container, string name);
    }

    /// <summary>Service for getting driver sessions</summary>
    public interface IDriverSessionService
    {
        /// <summary>
        /// A session is reached either by acquisition name or by a DriverSessionConfiguration.
        /// GetSessionConfiguration turns an acquisition name into the configuration type taken by
        /// the other two overloads.
        /// </summary>
        object GetDriver(object requestor, string acquisitionName, Type expectedType, bool throwException);
        object GetDriver(object requestor, string acquisitionName, Type expectedType);
        object GetDriver(object requestor, DriverSessionConfiguration sessionConfiguration, Type expectedType, bool throwException);
        object GetDriver(object requestor, DriverSessionConfiguration sessionConfiguration, Type expectedType);
        DriverSessionConfiguration GetSessionConfiguration(object requestor, string acquisitionName);
    }

    /// <summary>An evaluator of a compiled expression</summary>
    public interface IExpressionEvaluator
    {
        bool Evaluate(object context);
        void Clear();
    }

    /// <summary>Service for creating expression evaluators</summary>
    public interface IExpressionService
    {
        /// <summary>
        /// baseEvaluator is a Type, not an instance; the caller names the base type of the
        /// evaluator to build.
        /// </summary>
        IExpressionEvaluator CreateExpressionEvaluator(object system, string expression, CodeLanguage language, System.Collections.IDictionary resources, Type baseEvaluator);
        IExpressionEvaluator CreateExpressionEvaluator(object system, string expression, CodeLanguage language, System.Collections.IDictionary resources);
        /// <summary>
        /// The dictionary overloads build many evaluators in one call and return them keyed by
        /// string.
        /// </summary>
        IDictionary<string, IExpressionEvaluator> CreateExpressionEvaluator(object system, IDictionary<string, string> expressions, CodeLanguage language, System.Collections.IDictionary resources);
        IDictionary<string, IExpressionEvaluator> CreateExpressionEvaluator(object system, IDictionary<string, string> expressions, CodeLanguage language, System.Collections.IDictionary resources, Type baseEvaluator);
    }

    /// <summary>Service for getting the IO of an acquisition</summary>
    public interface IIOService
    {
        JediIO GetIO(TmComponent context, string acquisitionName);
    }

    /// <summary>Records the IO performed on acquisitions</summary>
    public interface IJediRecorder
    {
        /// <summary>
        /// RecordQuery carries the result and RecordWrite does not. RecordRead carries a result but
        /// no command, arguments or timeout.
        /// </summary>
        void RecordQuery(string acquisitionName, string cmd, object[] args, int timeout, object result);
        void RecordWrite(string acquisitionName, string cmd, object[] args, int timeout);
        void RecordRead(string acquisitionName, object resultValue);
    }

    /// <summary>Service for validating licenses</summary>
    public interface ILicenseService
    {
        /// <summary>
        /// Overloads without a TmLicenseType leave the choice of license type to the
        /// implementation.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<TmLicenseType> GetLicenseTypes();
        bool ValidateLicense();
        bool ValidateLicense(TmLicenseType licenseType);
        TmLicense GetValidLicense();
        TmLicense GetValidLicense(TmLicenseType licenseType);
    }

    /// <summary>Controls the progress bar shown while running</summary>
    public interface IProgressBarInfo
    {
        /// <summary>
        /// AddCategory returns a bool, while Start and Complete return nothing, so only adding a
        /// category reports an outcome.
        /// </summary>
        bool AddCategory(string categoryName, int relativeValue);
        bool AddCategory(string categoryName, int relativeValue, bool autoTimer);
        void Start(string categoryName);
        void Start(string categoryName, int relativeSize);
        void SetIncrements(int absoluteSize, string statusString);
        void SetIncrements(int absoluteSize, string statusString, bool autoTimer);
        void Step();
        void Step(string statusString);
        void Complete(string categoryName);
        void Status(string statusString);
        void SetIncrements(int absoluteSize, string statusString, bool autoTimer, int relativeSize);
        void BeginAddCategory(string baseName);
        void EndAddCategory(string baseName);
        /// <summary>
        /// ProgressClear.All is 0, so passing default(ProgressClear) clears everything.
        /// </summary>
        void Clear(ProgressClear clearType);
    }

    /// <summary>Service for redirecting and resolving resource names</summary>
    public interface IResourceNameService
    {
        /// <summary>
        /// target is a RedirectionTarget; ComponentAndChildren is Component | ComponentChildren,
        /// that is 0x1 | 0x2 = 0x3.
        /// </summary>
        void Add(object owner, ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target);
        void Add(ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target);
        void Add(object owner, ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target, ResourceCompatibleInfo compatibleInfo);
        void Add(ResourceKind kind, object requestor, string requestName, string redirectedName, RedirectionTarget target, ResourceCompatibleInfo compatibleInfo);
        /// <summary>
        /// Every Remove overload takes an owner, while half of the Add overloads take none.
        /// </summary>
        void Remove(object owner, ResourceKind kind);
        void Remove(object owner, ResourceKind kind, object requestor);
        void Remove(object owner, ResourceKind kind, object requestor, string requestName);
        string Resolve(ResourceKind kind, object requestor, string requestName);
        /// <summary>
        /// compatibleInfo is an out parameter, so it is assigned on every normal return alongside
        /// the resolved name.
        /// </summary>
        string Resolve(ResourceKind kind, object requestor, string requestName, out ResourceCompatibleInfo compatibleInfo);
        string Resolve(object parent, ResourceKind kind, object requestor, string requestName);
        string Resolve(object parent, ResourceKind kind, object requestor, string requestName, out ResourceCompatibleInfo compatibleInfo);
        void Add(object owner, object requestor, Type redirectionType, RedirectionTarget target);
        void Remove(object owner);
        void Bind(object owner, string acquisitionId, string resourceId);
        /// <summary>
        /// IsBound is keyed by owner and acquisitionId only; it takes no resourceId.
        /// </summary>
        bool IsBound(object owner, string acquisitionId);
    }

    /// <summary>Service for adding and publishing results</summary>
    public interface IResultsService
    {
        /// <summary>
        /// With params, callers may pass no attributes at all; the method then receives an empty
        /// array, not null.
        /// </summary>
        void AddProperties(object locationSpecifier, object value, params Attribute[] filterAttributes);
        void AddProperty(object locationSpecifier, object value, string propertyName);
        void AddValue(object locationSpecifier, string name, object value, params Attribute[] decorationAttributes);
        void AddValue(object locationSpecifier, string name, object value, string units);
        void AddValue(object locationSpecifier, string name, object value, string units, string format);
        void Open(object locationSpecifier, string name, string kind, params Attribute[] attributes);
        void Publish(object locationSpecifier);
        void Publish(object locationSpecifier, bool leaveOpen);
    }

    /// <summary>Service giving information about the current run</summary>
    public interface IRunInfoService
    {
        Guid RunId { get; }
        string CurrentFieldPath { get; set; }
        string RootFieldPath { get; }
        IProgressBarInfo ProgressBarInfo { get; }
        void TrackEquipment(object requestor, object equipment);
        void TrackComponent(object requestor, object component);
        void TrackData(object requestor, object data);
        void TrackConnection(object requestor, object connection);
        /// <summary>
        /// StartTiming and EndTiming take only a timingKind, while AccumulateTiming adds an
        /// explicit TimeSpan.
        /// </summary>
        void StartTiming(string timingKind);
        void EndTiming(string timingKind);
        void AccumulateTiming(string timingKind, TimeSpan timeSpan);
        void PublishTracking();
        string Pop();
        string Push(string value);
        string Push(string value, bool isIndex);
    }

    /// <summary>Service for getting submodules</summary>
    public interface ISubmoduleService
    {
        object GetSubmodule(object requestor, string moduleName, Type type);
        object GetSubmodule(object requestor, string moduleName, Type type, bool throwException);
        /// <summary>
        /// These three obsolete overloads take no Type and warn rather than fail (error false), so
        /// existing generated code still compiles.
        /// </summary>
        [Obsolete("Depreciated. If this code has been generated by a designer, open the designer to regenerate, otherwise, use one of the other methods that takes a Type as an argument.", false)]
        object GetSubmodule(object requestor, string moduleName);
        [Obsolete("Depreciated. If this code has been generated by a designer, open the designer to regenerate, otherwise, use one of the other methods that takes a Type as an argument.", false)]
        object GetSubmodule(object requestor, string moduleName, bool throwException);
        [Obsolete("Depreciated. If this code has been generated by a designer, open the designer to regenerate, otherwise, use one of the other methods that takes a Type as an argument.", false)]
        object GetSubmodule(string moduleName);
    }

    /// <summary>Service for storing licenses of the Unit Under Test's instruments</summary>
    public interface IUutInstrumentLicenseService
    {
        bool IsInstrumentLicenseSupported(AssetDescriptor asset);
        /// <summary>
        /// Unauthenticated licenses are stored, loaded and deleted as strings keyed by licenseType.
        /// </summary>
        string LoadUnauthenticatedLicense(string licenseType);
        void StoreUnauthenticatedLicense(string licenseType, string unautenticatedLicense);
        void DeleteUnauthenticatedLicense(string licenseType);
        void Close();
    }
    #endregion
}
