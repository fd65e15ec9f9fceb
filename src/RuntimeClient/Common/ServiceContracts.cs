using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Permissions;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Supported data types for ITmDataService
    /// </summary>
    [DataContract]
    public enum StorageFlags
    {
        /// <summary>No option has been specified.</summary>
        [EnumMember]
        None = 0x00,
        /// <summary>Only the dynamic data within the <see cref="TmFullPath" /> specified in the argument <paramref name="locationIdentifier" />
        /// should be invalidated.  When set, only data that shares the same label within the same test plan (<i>TmFullPath</i>) will
        /// be invalidated. Existing references to the cached object WILL be invalidated.</summary>
        [EnumMember]
        InvalidatePreviousData = 0x01,
        /// <summary>All dynamic data for this measurement label should be invalidated.  When set, all cached data that shares the same label, regardless
        /// of location and whether dynamically or non-dynamically referenced, will be invalidated.  Existing references to the cached object WILL be invalidated.</summary>
        [EnumMember]
        InvalidatePreviousDataAllLabels = 0x02,
        /// <summary>Invalidates the requested cached data plus all non-dynamic data below the <see cref="TmFullPath" /> specified in the argument <paramref name="locationIdentifier" />.
        /// When set, only data sharing the same label within the same test plan - including any non-dynamic child references - (<i>TmFullPath</i>) will
        /// be invalidated. Existing references to the cached object WILL be invalidated.</summary>
        [EnumMember]
        InvalidatePreviousDataAllAffected = 0x04,
    }

    /// <summary>Service for storing and retrieving data by identifier</summary>
    public interface ITmDataService
    {
        object GetData(object requestor, string identifier, Type dataType);
        object GetData(object requestor, string identifier, Type dataType, bool throwException);
        void SetData(object requestor, string identifier, object data);
        bool RemoveData(object requestor, string identifier, Type dataType);
    }

    /// <summary>Service for storing and retrieving driving data by identifier</summary>
    [Obsolete("Use the 'ITmDataService' instead", false)]
    public interface IDrivingDataService
    {
        /// <summary>
        /// Obsolete with error set to false, so existing callers still compile with a warning;
        /// ITmDataService has the same three members plus a throwException overload of GetData.
        /// </summary>
        object GetData(object requestor, string identifier, Type drivingDataType);
        void SetData(object requestor, string identifier, object drivingData);
        bool RemoveData(object requestor, string identifier, Type drivingDataType);
    }

    /// <summary>Service for storing and retrieving calibration data</summary>
    public interface ICalibrationDataService
    {
        object GetData(object requestor, CalibrationDataRequest request);
        object GetData(object requestor, CalibrationDataRequest request, bool throwException);
        /// <summary>
        /// StorageFlags members are single bits 0x01, 0x02 and 0x04 with None = 0, so OR-ing
        /// InvalidatePreviousData and InvalidatePreviousDataAllLabels gives 0x03.
        /// </summary>
        void SetData(object requestor, object calibrationData, StorageFlags flags);
        /// <summary>
        /// Data can be invalidated by request with scope flags, or by passing the data object
        /// itself, which takes no flags.
        /// </summary>
        void InvalidateData(object requestor, CalibrationDataRequest request, StorageFlags flags);
        void InvalidateData(object requestor, object calibrationData);
        string GenerateSubjectOfCalibrationId(object requestor, object subjectOfCalibration);
    }

}
