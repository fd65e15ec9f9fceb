using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
  /// <summary>
  /// A calibration data request used to obtain calibration data from TMDataManager.
  /// </summary>
  /// <remarks>This class is immutable (hence the lack of 'set' qualifiers on the properties).</remarks>
  [DataContract, Serializable]
  public class CalibrationDataRequest : ICloneable, IExtensibleDataObject
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="subjectOfCalibration">The name of the subject of calibration (file location independent)</param>
    /// <param name="label">"a label to identify the calibration data requested. Passed a parameter to a calibration service"</param>
    /// <param name="type">"the name of the type to which the calibration data must conform"</param>
    /// <param name="timeStamp">The time stamp of the calibration data requested.</param>
    /// <param name="duration">The duration.</param>
    public CalibrationDataRequest(object subjectOfCalibration, string label, Type type, DateTime timeStamp, TimeSpan duration)
    {
        // Properties have only private setters, so these values are fixed once the constructor
        // returns.
        SubjectOfCalibration = subjectOfCalibration;
        Label = label;
        Type = type;
        TimeStamp = timeStamp;
        Duration = duration;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="subjectOfCalibration">"the name of the subject of calibration (file location independent)"</param>
    /// <param name="label">"a label to identify the calibration data requested. Passed a parameter to a calibration service"</param>
    /// <param name="type">"the name of the type to which the calibration data must conform"</param>
    /// <remarks>Sets the time stamp for the request to the current time. Sets the duration to 0.</remarks>
    public CalibrationDataRequest(object subjectOfCalibration, string label, Type type)
    {
        SubjectOfCalibration = subjectOfCalibration;
        Label = label;
        Type = type;
        // Local time. Comparisons in IsAMatch and IsAffected treat it as the start of the window
        // the file must cover.
        TimeStamp = System.DateTime.Now;
        // A zero duration narrows the required window to the single instant TimeStamp.
        Duration = new System.TimeSpan(0);
    }

    /// <summary>
    /// The value that identifies the subject of calibration. The value can be the name of a module
    /// (e.g. for module-based lost sensor calibrations) or an make-model-serial identifier, enabling
    /// certain classes of measurement calibrations to be instrument independent. 
    /// </summary>
    [DataMember]
    public object SubjectOfCalibration { get; private set; }

    /// <summary>
    /// A label used to identify the calibration data requested. Can be parameter passed to a calibration service.
    /// </summary>
    [DataMember]
    public string Label { get; private set; }

    /// <summary>
    /// Gets the type to which the calibration data must conform.
    /// </summary>
    /// <remarks>The type of calibration files must be 'CalibrationData&lt;type&gt;'</remarks>
    public Type Type { get; private set; }

    /// <summary>
    /// Gets the time stamp of the request.
    /// </summary>
    /// <remarks>Calibration data is deemed only to be valid within this time and the configured duration</remarks>
    [DataMember]
    public DateTime TimeStamp { get; private set; }
    /// <summary>
    /// Gets the configured duration of the request.
    /// </summary>
    /// <remarks>Calibration data is deemed only to be valid within this time and the time stamp</remarks>
    [DataMember]
    public TimeSpan Duration { get; private set; }

    /// <summary>
    /// Excluded from binary serialization. It only carries data-contract members this type does not
    /// declare, so they survive a read and write.
    /// </summary>
    [NonSerialized]
    private ExtensionDataObject m_extensionDataObject;

    #region ICloneable Members

    object ICloneable.Clone()
    {
        // Shallow copy: the clone shares the same SubjectOfCalibration object and extension data.
        return this.MemberwiseClone();
    }

    #endregion

    #region IExtensibleDataObject Members

    ExtensionDataObject IExtensibleDataObject.ExtensionData
    {
        get { return m_extensionDataObject; }
        set { m_extensionDataObject = value; }
    }

    #endregion

    /// <summary>
    /// Returns a clone of this calibration data request.
    /// </summary>
    public CalibrationDataRequest Clone()
    {
        // Shallow copy, same as the ICloneable form: reference members are shared, not duplicated.
        return (CalibrationDataRequest)MemberwiseClone();
    }

    /// <summary>
    /// "Returns a formatted string identifying this calibration data request"
    /// </summary>
    /// <returns>The formatted string.</returns>
    public override string ToString()
    {
        // Optional parts are appended only when set, so an unset request prints just its subject.
        string str = string.Format("Calibration data request: subject='{0}'", SubjectOfCalibration);
        if (Label != "")
        {
          str += string.Format(", label='{0}'", Label);
        }
        if (Type != null)
        {
          str += string.Format(", type='{0}'", Type);
        }
        // The default DateTime means "no time stamp". IsAMatch and IsAffected skip the time check
        // for it as well.
        if (TimeStamp != new DateTime())
        {
          str += string.Format(", valid from {0}", TimeStamp);
        }
        if (Duration != new TimeSpan(0))
        {
          str += string.Format(" for {0}", Duration);
        }
        str += ".";
        return str;
    }

    /// <summary>
    /// "Returns true if the specified object has the same type and value as this object."
    /// </summary>
    /// <param name="request"></param>
    /// <returns>Whether this object equals o.</returns>
    public bool Equals(CalibrationDataRequest request)
    {
        // The subject is compared as a set of ';'-separated elements, so "A;B" equals "B;A". The
        // other members must match exactly.
        if (IsSubjectOfCalibrationEqual(SubjectOfCalibration, request.SubjectOfCalibration) &&
            Label == request.Label &&
            Duration.Equals(request.Duration) &&
            TimeStamp.Equals(request.TimeStamp) &&
            Type.Equals(request.Type))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// "Returns true if the specified object has the same type and value as this object."
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>Whether this object equals o.</returns>
    public override bool Equals(object obj)
    {
        // The type test rejects null and other types before the cast, so the typed overload always
        // receives a request.
        if (!(obj is CalibrationDataRequest))
        {
            return false;
        }
        return Equals(obj as CalibrationDataRequest);
    }

    /// <summary>
    /// Returns the hash code of this object.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // The subject is left out because equal subjects such as "A;B" and "B;A" would hash
        // differently as strings. A null label or type contributes 0.
        return (Label == null ? 0 : Label.GetHashCode()) ^ TimeStamp.GetHashCode() ^ Duration.GetHashCode() ^ (Type == null ? 0 : Type.GetHashCode());
    }

    /// <summary>
    /// "Returns true if the specified object has the same type and value as this object."
    /// </summary>
    /// <param name="lhs"></param>
    /// <param name="rhs"></param>
    /// <returns>Whether this object equals o.</returns>
    public static bool operator ==(CalibrationDataRequest lhs, CalibrationDataRequest rhs)
    {
        // Object.Equals returns true for two nulls and false for one null, and only otherwise
        // calls the virtual Equals.
        return Object.Equals(lhs, rhs);
    }

    /// <summary>
    /// "Returns true if the specified object has a different type or value as this object."
    /// </summary>
    /// <param name="lhs"></param>
    /// <param name="rhs"></param>
    /// <returns>Whether this object does not equal o.</returns>
    public static bool operator !=(CalibrationDataRequest lhs, CalibrationDataRequest rhs)
    {
        return !(lhs == rhs);
    }

    /// <summary>
    /// "Returns true if the label is matched by the request"
    /// </summary>
    /// <param name="label"></param>
    /// <returns>whether the label is matched by the request</returns>
    private bool IsLabelContained(string label)
    {
        // Does the set of labels in the specified file contain a label that matches the requested?
        if (Label == label)
        {
            // Exact match first, so a file label that itself contains ';' still matches an
            // identical request label.
            return true;
        }

        // A file may list several labels separated by ';'. For example, "gain;offset" satisfies a
        // request for "gain" or for "offset".
        string[] labels = label.Split(';');
        if (Array.IndexOf(labels, Label) >= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// "Passed a calibration file's meta-data, IsAMatch returns true if this calibration
    /// data request is satisfied by the specified file."
    /// </summary>
    /// <param name="subjectOfCalibration"></param>
    /// <param name="label"></param>
    /// <param name="typeName"></param>
    /// <param name="creationTime"></param>
    /// <param name="expiryTime"></param>
    /// <returns>whether this object matches the parameters</returns>
    public bool IsAMatch(object subjectOfCalibration, string label, string typeName, DateTime creationTime, DateTime expiryTime)
    {
      if (!IsSubjectOfCalibrationEqual(subjectOfCalibration, SubjectOfCalibration))
      {
        Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
          new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
          "File rejected: subject of calibration '{0}' does not match request '{1}'.",
          new object[] { subjectOfCalibration, SubjectOfCalibration }));

        return false;
      }

      // A request label of "*" accepts any file label.
      if (Label != "*" && !IsLabelContained(label))
      {
        Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
          new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
          "File rejected: label '{0}' does not match request '{1}'.",
          new object[] { label, Label }));

        return false;
      }

      // Ordinal, case-sensitive comparison against the full name of the requested type.
      if (typeName != Type.FullName)
      {
          Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
            new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
            "File rejected: type '{0}' does not match request '{1}'.",
            new object[] { typeName, Type.FullName }));

        return false;
      }

      // A file must be created no later than TimeStamp and expire no earlier than TimeStamp +
      // Duration. With 10:00 and 1h, a file from 09:00 to 12:00 passes, and one expiring at 10:30
      // is rejected.
      if (TimeStamp != new DateTime() && (creationTime > TimeStamp || expiryTime < TimeStamp.Add(Duration)))
      {
        Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
            new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
            "File rejected: time {0}-{1} not contained in {2}-{3}.",
            new object[] { creationTime, expiryTime, TimeStamp, TimeStamp.Add(Duration) }));

        return false;
      }

      return true;
    }

    /// <summary>
    /// Passed a calibration file's meta-data, returns true if the specified file is affected by
    /// this calibration data request.
    /// </summary>
    /// <param name="subjectOfCalibration"></param>
    /// <param name="label"></param>
    /// <param name="typeName"></param>
    /// <param name="creationTime"></param>
    /// <param name="expiryTime"></param>
    /// <param name="isCompleteContainmentRequired"></param>
    public bool IsAffected(object subjectOfCalibration, string label, string typeName, DateTime creationTime, DateTime expiryTime, bool isCompleteContainmentRequired)
    {
      // The file subject comes first. With file "A;B;C", request "A;C" passes either way. Request
      // "A;D" passes only when complete containment is not required.
      bool subjectOfCalibrationMatch = 
        isCompleteContainmentRequired ?
        IsSubjectOfCalibrationConsistsOf(subjectOfCalibration, SubjectOfCalibration) :
        IsAnyCommonSubjectOfCalibration(subjectOfCalibration, SubjectOfCalibration);

      if (!subjectOfCalibrationMatch)
      {
        Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
          new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
          "File rejected: subject of calibration '{0}' does not match request '{1}'.",
          new object[] { subjectOfCalibration, SubjectOfCalibration }));

        return false;
      }

      // Label, type and time rules are the same as in IsAMatch. Only the subject test differs.
      if (Label != "*" && !IsLabelContained(label))
      {
        Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
          new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
          "File rejected: label '{0}' does not match request '{1}'.",
          new object[] { label, Label }));

        return false;
      }

      if (typeName != Type.FullName)
      {
          Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
            new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
            "File rejected: type '{0}' does not match request '{1}'.",
            new object[] { typeName, Type.FullName }));

        return false;
      }

      if (TimeStamp != new DateTime() && (creationTime > TimeStamp || expiryTime < TimeStamp.Add(Duration)))
      {
        Trace.WriteLineIf(TmTraceSwitch.DataSwitch.TraceInfo3,
            new TmTraceEntry(this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info3,
            "File rejected: time {0}-{1} not contained in {2}-{3}.",
            new object[] { creationTime, expiryTime, TimeStamp, TimeStamp.Add(Duration) }));

        return false;
      }

      return true;
    }


    /// <summary>
    /// "Returns true if subjectOfCalibration contains containedSubjectOfCalibration."
    /// </summary>
    /// <param name="subjectOfCalibration"></param>
    /// <param name="containedSubjectOfCalibration"></param>
    /// <returns>Whether the subject of calibration contains the specified subject of calibration.</returns>
    private bool IsSubjectOfCalibrationConsistsOf(object subjectOfCalibration, object containedSubjectOfCalibration)
    {
      // Only two strings are treated as ';' lists. Any other pair falls back to plain Equals.
      if (subjectOfCalibration.GetType() == typeof(string) && containedSubjectOfCalibration.GetType() == typeof(string))
      {
        string soc1 = (string)subjectOfCalibration;
        string soc2 = (string)containedSubjectOfCalibration;

        if (soc1.Equals(soc2))
        {
          return true;
        }

        string[] soc1s = soc1.Split(';');
        string[] soc2s = soc2.Split(';');

        // Every element of the contained subject must appear in the other. Repeats are not
        // counted, so "A;A" is contained in "A;B".
        foreach (string s in soc2s)
        {
          int rc = Array.IndexOf(soc1s, s);
          if (rc < 0)
          {
            return false;
          }
        }

        return true;
      }
      else
      {
        return subjectOfCalibration.Equals(containedSubjectOfCalibration);
      }
    }

    /// <summary>
    /// Returns true if there is intersection between subjectOfCalibration1 and subjectOfCalibration2."
    /// </summary>
    /// <param name="subjectOfCalibration1"></param>
    /// <param name="subjectOfCalibration2"></param>
    /// <returns>Whether the subjects of calibration have any element in common.</returns>
    private bool IsAnyCommonSubjectOfCalibration(object subjectOfCalibration1, object subjectOfCalibration2)
    {
      if (subjectOfCalibration1.GetType() == typeof(string) && subjectOfCalibration2.GetType() == typeof(string))
      {
        string soc1 = (string)subjectOfCalibration1;
        string soc2 = (string)subjectOfCalibration2;

        if (soc1.Equals(soc2))
        {
          return true;
        }

        string[] soc1s = soc1.Split(';');
        string[] soc2s = soc2.Split(';');

        // One shared element is enough. Empty elements count too, so "A;" and ";B" share "".
        foreach (string s in soc1s)
        {
          int rc = Array.IndexOf(soc2s, s);
          if (rc >= 0)
          {
            return true;
          }
        }

        return false;
      }
      else
      {
        return subjectOfCalibration1.Equals(subjectOfCalibration2);
      }
    }


    /// <summary>
    /// "Returns true if subjectOfCalibration1 is equal to (contains the same elements as) subjectOfCalibration2."
    /// </summary>
    /// <param name="subjectOfCalibration1"></param>
    /// <param name="subjectOfCalibration2"></param>
    /// <returns></returns>
    private static bool IsSubjectOfCalibrationEqual(object subjectOfCalibration1, object subjectOfCalibration2)
    {
      if (subjectOfCalibration1.GetType() == typeof(string) && subjectOfCalibration2.GetType() == typeof(string))
      {
        string soc1 = (string)subjectOfCalibration1;
        string soc2 = (string)subjectOfCalibration2;

        if (soc1.Equals(soc2))
        {
          return true;
        }

        // Equal multisets of elements with the same number of separators always have equal total
        // length, so this is a cheap early rejection.
        if (soc1.Length != soc2.Length)
        {
          return false;
        }


        string[] soc1s = soc1.Split(';');
        string[] soc2s = soc2.Split(';');

        // Equal-length strings can still split into different element counts, for example "AB;"
        // and "A;B;".
        if (soc1s.Length != soc2s.Length)
        {
          return false;
        }

        // Records which indices of soc2s are already paired. It starts at -1 because 0 is a valid
        // index.
        int[] matched = new int[soc1s.Length];
        for (int i = 0; i < matched.Length; i ++) 
        {
          matched[i] = -1;
        }
        int j = 0;
        foreach (string s in soc1s)
        {
          int rc = Array.IndexOf(soc2s, s);
          if (rc < 0)
          {
            return false;
          }

          // Pairs duplicates one to one. "A;A;B" against "A;B;B" fails because the second "A"
          // finds no unused "A".
          while (Array.IndexOf(matched, rc) >= 0)
          {
            rc = Array.IndexOf(soc2s, s, rc + 1);
            if (rc < 0)
            {
              return false;
            }
          }
          
          // j is the position in soc1s of the element just paired.
          matched[j] = rc;
          j ++;
        }

        return true;
      }
      else
      {
        return subjectOfCalibration1.Equals(subjectOfCalibration2);
      }
    }

  }
}
