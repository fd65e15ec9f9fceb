using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
  /// <summary>
  /// Describes the formats that can be used to report/publish data.
  /// </summary>
  [DataContract]
  public class ReportFormats
  {
    /// <summary>
    /// The static constructor builds StandardReportTypes through the validating constructor, so
    /// "Full" must stay a key of that dictionary or the first use of the type fails.
    /// </summary>
    static ReportFormats()
    {
      StandardReportTypes = new ReportFormats(
        new Dictionary<string, string>
          {
            {"Short", "Summary and Data only"},
            {"Full", "Summary, Data and Graphs"}
          },
        "Full");
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ReportFormats()
    {
      DefaultType = null;
      ReportingTypes = new Dictionary<string, string>();
    }

    /// <summary>
    /// Constructor that takes the report types and default type.
    /// </summary>
    /// <param name="reportingTypes">Reporting types.</param>
    /// <param name="defaultType">Default type.</param>
    public ReportFormats(IDictionary<string, string> reportingTypes, string defaultType)
    {
      // A null defaultType is accepted and means there is no default; a non-null one must be a key
      // of reportingTypes.
      if (reportingTypes == null ||
        (defaultType != null && !reportingTypes.ContainsKey(defaultType)))
      {
        throw new ArgumentException(
          string.Format(Properties.Resources.Culture, "Invalid parameters to ReportFormats."));
      }

      // The dictionary is kept by reference, so later changes made by the caller show through
      // ReportingTypes.
      ReportingTypes = reportingTypes;
      DefaultType = defaultType;
    }

    #region Data Contract

    /// <summary>
    /// Supported reporting types.
    /// </summary>
    [DataMember]
    public IDictionary<string, string> ReportingTypes { get; private set; }

    /// <summary>
    /// Default reporting type.
    /// </summary>
    [DataMember]
    public string DefaultType { get; private set; }

    #endregion

    /// <summary>
    /// Standard reporting types.
    /// </summary>
    /// <value>
    /// The standard report types.
    /// </value>
    public static ReportFormats StandardReportTypes { get; set; }

    /// <summary>
    /// Checks for equality between the current instance and <paramref name="obj"/>.
    /// </summary>
    /// <param name="obj">
    /// The right hand value to check against the current instance.
    /// </param>
    public override bool Equals(object obj)
    {
      ReportFormats rhs =
        obj as ReportFormats;
      // This comparison goes through the overloaded operator. It ends without recursion because
      // object.Equals returns before calling Equals when either side is null.
      if (rhs == null)
      {
        return false;
      }
      // SequenceEqual compares entries in enumeration order, so two dictionaries holding the same
      // pairs in a different order can compare unequal.
      return
          ReportingTypes.SequenceEqual(rhs.ReportingTypes) &&
          DefaultType == rhs.DefaultType;
    }

    /// <summary>
    /// Returns the hash code for this class.
    /// </summary>
    /// <returns>Hash code value</returns>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Checks for equality between <paramref name="lhs"/>
    /// and <paramref name="rhs"/>.
    /// </summary>
    /// <param name="lhs">
    /// The left hand side value to check for equality.
    /// </param>
    /// <param name="rhs">
    /// The right hand side value to check for equality.
    /// </param>
    public static bool operator ==(
      ReportFormats lhs,
      ReportFormats rhs)
    {
      return object.Equals(lhs, rhs);
    }

    /// <summary>
    /// Checks for inequality between <paramref name="lhs"/>
    /// and <paramref name="rhs"/>.
    /// </summary>
    /// <param name="lhs">
    /// The left hand side value to check for equality.
    /// </param>
    /// <param name="rhs">
    /// The right hand side value to check for equality.
    /// </param>
    public static bool operator !=(
      ReportFormats lhs,
      ReportFormats rhs)
    {
      return
          !(lhs == rhs);
    }
  }
}
