using System;
using System.Drawing.Design;
using System.Runtime.Serialization;

using Agilent.TMFramework.InstrumentIO;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Utility;


namespace Agilent.TMDeveloper.ComponentModel
{
    #region TestEnvironmentService

    /// <summary>
    /// Constants declaring reserved TestEnvironmentService condition names
    /// </summary>
    public static class TestEnvironmentServiceConditionNames
    {
        /// <summary>The process declared in the top part of the current process model executing the Test Plan currently being executed</summary>
        public const string PreviousProcess = "PreviousProcess";
        /// <summary>The station declared in the top part of the current process model executing the Test Plan currently being executed</summary>
        public const string PreviousStation = "PreviousStation";
        /// <summary>The name of the Test Application as defined in the current process model of the previously Test Plan</summary>
        public const string PreviousTestApplicationName = "PreviousTestApplicationName";
        /// <summary>The name of the last Test Plan executed by Agilent Service Support Software</summary>
        public const string PreviousTestPlanName = "PreviousTestPlanName";
        /// <summary>The manufacturer information read from the Unit Under Test previously tested by Agilent Service Support Software</summary>
        public const string PreviousUutManufacturerInformation = "PreviousUutManufacturerInformation";
        /// <summary>The process declared in the top part of the current process model executing the test plan currently being executed</summary>
        public const string Process = "Process";
        /// <summary>The manufacturer information read from the Unit Under Test currently being tested by Agilent Service Support Software</summary>
        public const string UutManufacturerInformation = "UutManufacturerInformation";

        /// <summary>The judgement associated with the last executable component</summary>
        public const string CurrentJudgement = "CurrentJudgement";
        /// <summary>Indicates whether tracing is enabled (legacy - Run Simulator use only)</summary>
        public const string TracingEnabled = "TracingEnabled";
        /// <summary>Indicates the timeout that should be used while displaying instructions and notifications</summary>
        public const string MessageBoxTimeout = "MessageBoxTimeout";
    }
    #endregion

    #region TMServer

    /// <summary>Enumerates the various Test Modes for a Test Application.</summary>
    public static class TestModes
    {
        /// <summary>"Normal" Test Mode</summary>
        public const string Official = "Official";
        /// <summary>"Quality Assurance" Test Mode</summary>
        public const string QA = "QA";
        /// <summary>"Development" Test Mode</summary>
        public const string Unofficial = "Unofficial";
    }

    #endregion

    #region Custom License
    /// <summary>
    /// Members take implicit values 0 to 3 in declaration order. DataContract serializes by the
    /// EnumMember name, so renaming a member breaks stored data, while reordering changes only
    /// integer values.
    /// </summary>
    [DataContract]
    public enum TmLicenseScope
    {
        [EnumMember]
        Instrument,
        [EnumMember]
        Model,
        [EnumMember]
        Application,
        [EnumMember]
        Generic,
        /// <summary>
        /// Uut is an alias with the same value as Instrument (0) and has no EnumMember, so a value
        /// of 0 serializes as Instrument, and ToString may return either name.
        /// </summary>
        Uut = Instrument,
    }

    /// <summary>
    /// No explicit values, so Instrument (0) is the default affinity.
    /// </summary>
    [DataContract]
    public enum TmLicenseAffinity
    {
        [EnumMember]
        Instrument,
        [EnumMember]
        Dongle,
        [EnumMember]
        MacAddress,
    }
    #endregion

    #region Components

    /// <summary>Enumerates the kinds of data variables</summary>
    [Obsolete("Superceeded by Parametric enum; regenerate data components", true)]
    public enum DataKind : int
    {
        /// <summary>An independent variable</summary>
        IndependentVariable = 1,
        /// <summary>A dependent variable</summary>
        DependentVariable = 2,
    }

    /// <summary>Enumerates whether data is independent or dependent</summary>
    public enum Parametric : int
    {
        /// <summary>Independent data</summary>
        Independent = 1,
        /// <summary>Dependent data</summary>
        Dependent = 2,
    }

    /// <summary>Enumerates what is cleared on a progress bar</summary>
    public enum ProgressClear : int
    {
        /// <summary>Clear everything</summary>
        All = 0,
        /// <summary>Clear the current category</summary>
        Category = 1,
        /// <summary>Clear the current step</summary>
        Step = 2,
    }

    /// <summary>Enumerates how a designed property is implemented</summary>
    public enum PropertyImplementation : int
    {
        /// <summary>Implemented by the user</summary>
        User = 0,
        /// <summary>Bound to a field</summary>
        BoundToField = 1,
        /// <summary>Bound to child components</summary>
        BoundToChildren = 2,
        /// <summary>Bound to a resource</summary>
        BoundToResource = 3,
    }

    /// <summary>Enumerates the legacy implementation styles of designed properties</summary>
    public enum PropertyImplementationStyle : int
    {
        /// <summary>
        /// Legacy integers do not line up with PropertyImplementation. Standard 0 maps to
        /// BoundToField 1, Bound 1 maps to BoundToChildren 2, and User 2 maps to User 0, so an
        /// integer cast between the two enums gives the wrong member.
        /// </summary>
        [Obsolete("PropertyImplementationSytle.Standard has been replaced by PropertyImplementation.BoundToField. When making a change and saving, this component's designer will updated this value.", false)]
        Standard = 0,
        [Obsolete("PropertyImplementationSytle.Bound has been replaced by PropertyImplementation.BoundToChildren. When making a change and saving, this component's designer will updated this value.", false)]
        Bound = 1,
        [Obsolete("PropertyImplementationSytle.User has been replaced by PropertyImplementation.User. When making a change and saving, this component's designer will updated this value.", false)]
        User = 2,
        /// <summary>
        /// NotDesigned has no counterpart in PropertyImplementation; according to its message, it
        /// is expressed by the absence of the attribute.
        /// </summary>
        [Obsolete("To mark a property as not designed, the property must not have a DesignedPropertyAttribute.", false)]
        NotDesigned = 3,
    }

    /// <summary>Enumerates the legacy kinds of properties</summary>
    [Obsolete("Superceded by PropertyState; designer will migrate.", false)]
    public enum PropertyKinds : int
    {
        /// <summary>
        /// Assemble = 1 and Setup = 2 match PropertyState, but Condition = 7 and Result = 8 do not,
        /// so casting those to PropertyState yields unnamed values.
        /// </summary>
        Assemble = 1,
        Setup = 2,
        Condition = 7,
        Result = 8,
    }

    /// <summary>Enumerates the states in which a property is applied</summary>
    public enum PropertyState : int
    {
        /// <summary>Applied during assembly</summary>
        Assemble = 1,
        /// <summary>Applied during setup</summary>
        Setup = 2,
        /// <summary>Applied during run</summary>
        Run = 3,
        /// <summary>Applied during cleanup</summary>
        Cleanup = 4,
    }

    /// <summary>Enumerates the kinds of resources that can be redirected</summary>
    [DataContract]
    public enum ResourceKind : int
    {
        /// <summary>
        /// No member is zero, so default(ResourceKind) is unnamed. Declaration order differs from
        /// value order: Equipment (2048) sits between Asset (1) and Connection (2).
        /// </summary>
        [EnumMember]
        Asset = 1,
        [Obsolete("This value has been deprecated. Use DriverSession instead. Opening the designer on an existing component and re-saving that component will remove a component's usage of this value.")]
        [EnumMember]
        Equipment = 2048,
        [EnumMember]
        Connection = 2,
        [EnumMember]
        SubModule = 4,
        [EnumMember]
        DriverSession = 8,
        [EnumMember]
        DrivingData = 16,
        [EnumMember]
        CalibrationData = 32,
    }

    /// <summary>Enumerates when values are added to results</summary>
    public enum ResultsAddLocation : int
    {
        /// <summary>
        /// BeforeRun is 0 and therefore the default; None is 2.
        /// </summary>
        BeforeRun = 0,
        AtPublishResult = 1,
        None = 2,
    }

    /// <summary>Enumerates the SI prefixes by their power of ten</summary>
    public enum SiFullPrefix : int
    {
        /// <summary>
        /// Each value is the base-ten exponent of the prefix. With kilo = 3, 5 becomes 5 × 10^3 =
        /// 5000, and with micro = -6 it becomes 0.000005. none = 0 leaves a value unchanged and is
        /// the default.
        /// </summary>
        yocto = -24,
        zepto = -21,
        atto = -18,
        femto = -15,
        pico = -12,
        nano = -9,
        micro = -6,
        milli = -3,
        centi = -2,
        deci = -1,
        none = 0,
        deka = 1,
        hecto = 2,
        kilo = 3,
        mega = 6,
        giga = 9,
        tera = 12,
        peta = 15,
        exa = 18,
        zetta = 21,
        yotta = 24,
    }

    /// <summary>Enumerates the trace levels</summary>
    public enum TmTraceLevel : int
    {
        /// <summary>
        /// Off = 0 is the default. Any ordering comparison of levels relies on these integers, so
        /// inserting a level means renumbering the members after it.
        /// </summary>
        Off = 0,
        Panic = 1,
        Error = 2,
        Warning = 3,
        Info = 4,
        Info2 = 5,
        Info3 = 6,
        Verbose = 7,
        Status = 8,
        Debug = 9,
    }

    /// <summary>Enumerates the validation modes of values</summary>
    public enum ValidationMode : int
    {
        /// <summary>
        /// None = 0 is the default mode.
        /// </summary>
        None = 0,
        Interval = 1,
        RegularExpression = 2,
    }

    /// <summary>Enumerates the kinds of VISA addresses</summary>
    public enum VisaAddressType : int
    {
        /// <summary>
        /// 5 is skipped: TcpIp is 6 after Asrl = 4, so these values cannot serve as a dense index.
        /// </summary>
        Unknown = 0,
        Gpib = 1,
        Vxi = 2,
        GpibVxi = 3,
        Asrl = 4,
        TcpIp = 6,
        Usb = 7,
        VxiBackplane = 8,
    }

    /// <summary>Enumerates the kinds of VISA resources</summary>
    public enum VisaResourceType : int
    {
        /// <summary>
        /// Values run 0 to 5 without gaps, and Backplane, not Instr, is the default.
        /// </summary>
        Backplane = 0,
        Instr = 1,
        Intfc = 2,
        Memacc = 3,
        Servant = 4,
        Socket = 5,
    }

    #endregion
}
