/*
 * Describes a test plan for data-contract serialization and keeps such descriptions in a
 * collection keyed by identifier. A variation is built from a base info, inheriting its long name,
 * type, description, version and UUT while keeping its own identifier and name. Only the string
 * properties are data members, so after a round trip Type, Uut and BaseTestPlanInfo are empty and
 * only BaseInfoIdentifier links a variation to its base.
 */
namespace Agilent.TMDeveloper.ComponentModel
{
    using System;
    using System.Runtime.Serialization;
    using Agilent.TMDeveloper.ComponentModel.Utility;

    [DataContract]
    public class TestPlanInfo : IExtensibleDataObject
    {
        public TestPlanInfo(string identifier, string name, string longName, Type type, string description, string version, ResourceDescriptor uut)
        {
            Identifier = identifier;
            Name = name;
            LongName = longName;
            Type = type;
            Description = description;
            Version = version;
            Uut = uut;
            BaseInfoIdentifier = string.Empty;
            BaseTestPlanInfo = null;
        }

        /// <summary>
        /// baseInfo is dereferenced and must not be null; Type and Uut are shared with the base
        /// rather than copied.
        /// </summary>
        public TestPlanInfo(string identifier, string variationName, TestPlanInfo baseInfo)
        {
            Identifier = identifier;
            Name = variationName;
            LongName = baseInfo.LongName;
            Type = baseInfo.Type;
            Description = baseInfo.Description;
            Version = baseInfo.Version;
            Uut = baseInfo.Uut;
            BaseInfoIdentifier = baseInfo.Identifier;
            BaseTestPlanInfo = baseInfo;
        }

        /// <summary>
        /// Leaves every property null, including BaseInfoIdentifier, which the first constructor
        /// sets to an empty string.
        /// </summary>
        public TestPlanInfo()
        {
        }

        [DataMember]
        public string Identifier { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string LongName { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        public Type Type { get; private set; }

        public ResourceDescriptor Uut { get; private set; }

        [DataMember]
        public string Version { get; private set; }

        [DataMember]
        public string BaseInfoIdentifier { get; private set; }

        public TestPlanInfo BaseTestPlanInfo { get; private set; }

        [NonSerialized]
        private ExtensionDataObject m_extensionDataObject;
        /// <summary>
        /// Holds data members unknown to this contract so they are written back out instead of
        /// being dropped on re-serialization.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData
        {
            get
            {
                return m_extensionDataObject;
            }
            set
            {
                m_extensionDataObject = value;
            }
        }
    }

    [CollectionDataContract]
    public class TestPlanInfoCollection : System.Collections.ObjectModel.KeyedCollection<string, TestPlanInfo>
    {
        /// <summary>
        /// Identifier is the key, so adding two infos with the same identifier throws an
        /// ArgumentException.
        /// </summary>
        protected override string GetKeyForItem(TestPlanInfo item)
        {
            return item.Identifier;
        }
    }
}
