using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Data
{
    /// <summary>Enumerates the traceability statuses of calibration data</summary>
    [DataContract]
    public enum CalibrationDataTraceabilityStatus : int
    {
        [EnumMember]
        Traceable = 0,
        [EnumMember]
        Untraceable = 1,
        [EnumMember]
        Pending = 2,
    }

    /// <summary>Enumerates the usages of a data column</summary>
    public enum DataColumnUsage : int
    {
        /// <summary>
        /// No member has the value zero, so default(DataColumnUsage) is an unnamed value; set
        /// fields explicitly.
        /// </summary>
        None = 1,
        Publish = 2,
    }

    /// <summary>Enumerates the kinds of interpolation</summary>
    public enum InterpolationKind : int
    {
        None = 0,
        Linear = 1,
    }
}
