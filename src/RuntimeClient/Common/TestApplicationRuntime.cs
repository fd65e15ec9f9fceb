/*
 * Declares shared runtime vocabulary: the language used for limit and result converter
 * expressions, full assembly names for referring to framework assemblies by string, an enum
 * grading how well equipment matches, and interfaces through which components detect assets, match
 * them against compatibility rules and report their resources. These are contracts only, and
 * results come back through return values and out parameters. C# requires each implementation to
 * assign every out parameter before returning, including when it returns false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Enumerates the kinds of code that can be used for limit and result converter expressions
    /// </summary>
    public enum CodeLanguage
    {
        /// <summary>Use C# for limit and result converter expressions</summary>
        CSharp,
        /// <summary>Use Visual Basic for limit and result converter expressions</summary>
        VisualBasic,
    }

    /// <summary>Full names of the assemblies of the framework</summary>
    public static class AssemblyNames
    {
        /// <summary>
        /// Each constant is a complete strong name with version, culture and public key token, so
        /// loading by this string fails unless all four parts match the deployed assembly.
        /// </summary>
        public const string ComponentModelCommon = "Agilent.TMDeveloper.ComponentModel.Common, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9";
        public const string Design = "Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9";
        /// <summary>
        /// This name carries its own version and token, unlike the other names here, so it has to
        /// be kept in step separately.
        /// </summary>
        public const string InstrumentIO = "Agilent.TMFramework.InstrumentIO, Version=2.1.8910.0, Culture=neutral, PublicKeyToken=7a01cdb2a9131f73";
        public const string Services = "Agilent.TMDeveloper.ComponentModel.Services, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9";
        public const string StandardAdapters = "Agilent.TMAdapters.Standard, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9";
        public const string StandardComponents = "Agilent.TMComponents.Standard, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9";
    }

    /// <summary>Enumerates how well an asset matches compatible equipment</summary>
    [DataContract]
    public enum CompatabilityMatch
    {
        /// <summary>
        /// No explicit values are given, so the members are numbered 0 to 3 in order and
        /// default(CompatabilityMatch) is Complete, not None. The data contract serializes the
        /// members by name.
        /// </summary>
        [EnumMember]
        Complete,
        [EnumMember]
        Model,
        [EnumMember]
        ModelOptions,
        [EnumMember]
        None,
    }

    /// <summary>Detects assets</summary>
    public interface IAssetDetector
    {
        bool DetectAndUpdateAsset(ResourceDescriptor resource, AssetDescriptor descriptor);
        ManufacturerInformation DetectAsset(string acquisitionName, VisaAddress ioAddress);
    }

    /// <summary>Matches assets against compatible equipment and resource expressions</summary>
    public interface ICompatabilityMatcher
    {
        /// <summary>
        /// The four overloads cross two rule sources, a compatible equipment list or a resource
        /// expression, with two views of the asset, a descriptor or manufacturer information. Each
        /// overload reports the grade through matchResult.
        /// </summary>
        bool TryMatch(object requestor, CompatibleEquipments compatbileEquipments, AssetDescriptor asset, out CompatabilityMatch matchResult);
        bool TryMatch(object requestor, CompatibleEquipments compatbileEquipments, ManufacturerInformation manufacturerInformation, out CompatabilityMatch matchResult);
        bool TryMatch(object requestor, ResourceExpression resourceExpression, AssetDescriptor asset, out CompatabilityMatch matchResult);
        bool TryMatch(object requestor, ResourceExpression resourceExpression, ManufacturerInformation manufacturerInformation, out CompatabilityMatch matchResult);
    }

    /// <summary>Describes the resources of a component</summary>
    public interface ICustomResourceDescriptor
    {
        ResourceDescriptorCollection GetResources();
        System.ComponentModel.ComponentCollection GetChildComponents();
        /// <summary>
        /// These override methods pair a bool result with out parameters. The standard-values
        /// variant returns both the collection and whether that collection is exclusive.
        /// </summary>
        bool GetPropertyDefaultValueOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out object defaultValue);
        bool GetPropertyStandardValuesOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out System.ComponentModel.TypeConverter.StandardValuesCollection standardValues, out bool isStandardValuesExclusive);
        bool GetPropertyEditorOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out object editor);
        bool GetPropertyRuntimeBrowsableOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out bool runtimeBrowsable);
        List<ResourcePropertyIdentifier> GetLinkedProperties(ResourcePropertyIdentifier resourcePropertyIdentifier);
        bool CheckResources(object rootComponent, out System.Collections.ObjectModel.ReadOnlyCollection<ResourceStatusInfo> resourceStatuses);
    }

    /// <summary>Provides the container used for resource analysis</summary>
    public interface IResourceAnalysisContainer
    {
        System.ComponentModel.IContainer ResourceAnalysisContainer();
    }

}
