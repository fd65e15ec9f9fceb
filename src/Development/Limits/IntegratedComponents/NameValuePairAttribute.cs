using System;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
  /// <summary>
  /// An attribute for individual decorations
  /// </summary>
  public class NameValuePairAttribute : Attribute
  {
    private readonly string m_name;
    private readonly string m_value;

    /// <summary>
    /// Construct a decoration attribute
    /// </summary>
    /// <param name="name">Name of the decoration</param>
    /// <param name="value">Value of the decoration</param>
    public NameValuePairAttribute(string name, string value)
    {
      // Both strings are stored as given, null included, and cannot change after construction.
      m_name = name;
      m_value = value;
    }

    /// <summary>
    /// Name of the decoration
    /// </summary>
    public string Name
    {
      get
      {
        return m_name;
      }
    }

    /// <summary>
    /// Value of the decoration
    /// </summary>
    public string Value
    {
      get
      {
        return m_value;
      }
    }
  }
}
