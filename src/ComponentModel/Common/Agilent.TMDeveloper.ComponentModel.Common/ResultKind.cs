namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Constants representing the list of result context kinds for TM format.
    /// </summary>
    public class ResultKind
    {
        /// <summary>
        /// Application context.
        /// </summary>
        public const string Application = "Application";

        /// <summary>
        /// Asset Descriptor context.
        /// </summary>
        public const string AssetDescriptor = "AssetDescritor";

        /// <summary>
        /// Calibration Data context.
        /// </summary>
        public const string CalibrationData = "CalibrationData";

        /// <summary>
        /// Connection context.
        /// </summary>
        public const string Connection = "Connection";

        /// <summary>
        /// Device Under Test context.
        /// </summary>
        public const string DeviceUnderTest = "DeviceUnderTest";

        /// <summary>
        /// Driving Data context.
        /// </summary>
        public const string DrivingData = "DrivingData";

        /// <summary>
        /// Instrument context.
        /// </summary>
        public const string Instrument = "Instrument";

        /// <summary>
        /// Limit context.
        /// </summary>
        public const string Limit = "Limit";

        /// <summary>
        /// Limit Collection context.
        /// </summary>
        public const string LimitCollection = "LimitCollection";

        /// <summary>
        /// Measurement context.
        /// </summary>
        public const string Measurement = "Measurement";

        /// <summary>
        /// Miscellaneous context.
        /// </summary>
        public const string Misc = "Miscellaneous";

        /// <summary>
        /// NoType context.
        /// </summary>
        public const string NoType = "NoType";

        /// <summary>
        /// Operator context.
        /// </summary>
        public const string Operator = "Operator";

        /// <summary>
        /// Organization context.
        /// </summary>
        public const string Organization = "Organization";

        /// <summary>
        /// Property context.
        /// </summary>
        public const string Property = "Property";

        /// <summary>
        /// Row context.
        /// </summary>
        public const string Row = "Row";

        /// <summary>
        /// Sequence context.
        /// </summary>
        public const string Sequence = "Sequence";

        /// <summary>
        /// Sequence Item context.
        /// </summary>
        public const string SequenceItem = "SequenceItem";

        /// <summary>
        /// Station context.
        /// </summary>
        public const string Station = "Station";

        /// <summary>
        /// Table context.
        /// </summary>
        public const string Table = "Table";

        /// <summary>
        /// Test context.
        /// </summary>
        public const string Test = "Test";

        /// <summary>
        /// Test Plan context.
        /// </summary>
        public const string TestPlan = "TestPlan";

        /// <summary>
        /// Test Point context.
        /// </summary>
        public const string TestPoint = "TestPoint";

        /// <summary>
        /// Test Point Collection context.
        /// </summary>
        public const string TestPointCollection = "TestPointCollection";

        /// <summary>
        /// Tracked Calibration Data context.
        /// </summary>
        public const string TrackedCalibrationData = "TrackedCalibrationData";

        /// <summary>
        /// Tracked Calibration Data Collection context.
        /// </summary>
        public const string TrackedCalibrationDataCollection = "TrackedCalibrationDataCollection";

        /// <summary>
        /// Tracked Component context.
        /// </summary>
        public const string TrackedComponent = "TrackedComponent";

        /// <summary>
        /// Tracked Component Collection context.
        /// </summary>
        public const string TrackedComponentCollection = "TrackedComponentCollection";

        /// <summary>
        /// Tracked Connection context.
        /// </summary>
        public const string TrackedConnection = "TrackedConnection";

        /// <summary>
        /// Tracked Connection Collection context.
        /// </summary>
        public const string TrackedConnectionCollection = "TrackedConnectionCollection";

        /// <summary>
        /// Tracked Data context.
        /// </summary>
        public const string TrackedData = "TrackedData";

        /// <summary>
        /// Tracked Data Collection context.
        /// </summary>
        public const string TrackedDataCollection = "TrackedDataCollection";

        /// <summary>
        /// Tracked Equipment context.
        /// </summary>
        public const string TrackedEquipment = "TrackedEquipment";

        /// <summary>
        /// Tracked Equipment Collection context.
        /// </summary>
        public const string TrackedEquipmentCollection = "TrackedEquipmentCollection";

        /// <summary>
        /// Tracking Information context.
        /// </summary>
        public const string TrackingInformation = "TrackingInformation";

        /// <summary>
        /// Value context.
        /// </summary>
        public const string Value = "Value";
    }
}
