using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>Enumerates the methods for determining if properties bound to user properties should be set or left untouched</summary>
    /// <remarks>Properties bound to user property can control the value (e.g. value set to the instrument object) with two separate
    /// parameters - <see cref="ExplicitValue"/> and <see cref="DynamicValue"/>.  The expected use case is that several different test applications can make use of a single
    /// ("shared") user property.  Each test application, however, may require a different value for the user property, but the expectation is that
    /// if the user manipulates the value when only one test application is being used that it will remain the same in all the other applications.
    ///  Consider a "Master PC" that defines, for example, relay paths between a Signal Studio source and a Multi-DUT tester.  The Master PC uses three
    ///  Test Programs who each have their own set of Test Plans and use that Master PC, but use different explicit values for a property bound to the DC offset output low state - 'False', 'True', and 'True'.
    ///  Therefore, in each Test Application, not all the values are preserved by default because all properties are initialized, but the dynamic value is not preserved because
    ///  in each Test Application, the explicit value will be used.  To override this behavior for user properties
    ///  whose dynamic value must be preserved, their <see cref="UserProperty.SharingModeType"/> should be set by the Asset expert to request
    ///  the proper preservation method.
    /// </remarks>
    [DataContract]
    public enum UserPropertySharingMode
    {
        /// <summary>This property is always fully shared regardless of the Test Applications using it and all values are always preserved</summary>
        [EnumMember]
        FullyShared,
        /// <summary>This property must only be shared between Test Applications that have exactly the same name and test category.  If a
        /// Test Plan with the same Test Category is not found when a user property is accessed, then values for the user property
        /// will be initialized.</summary>
        [EnumMember]
        TestPlanMustMatch,
        /// <summary>This property must only be shared between Test Applications that have exactly the same name. If a
        /// Test Plan with the same name is not found when a user property is accessed, then values for the user property
        /// will be initialized.</summary>
        [EnumMember]
        TestApplicationMustMatch,
        /// <summary>This property must only be shared between Test Applications that have exactly the same name and version. If a
        /// Test Plan with the same name and version is not found when a user property is accessed, then values for the user property
        /// will be initialized.</summary>
        [EnumMember]
        TestApplicationVersionMustMatch
    }
}
