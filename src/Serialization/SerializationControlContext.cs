namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
  /// <summary>
  /// Encapsulates the context of serialization operations
  /// </summary>
  /// <remarks>Designed of use with serialization implementations that serialize/deserialize
  /// design attributes</remarks>
  public class SerializationControlContext
  {
    /// <summary>
    /// All flags are read-only and fixed at construction.
    /// </summary>
    private readonly bool m_definition;
    private readonly bool m_generation;
    private readonly bool m_serializeAllProperties;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="definition"></param>
    /// <param name="serializeAllProperties"></param>
    /// <param name="generation"></param>
    /// <remarks>The value of the generation parameter is deprecated</remarks>
    public SerializationControlContext(bool definition, bool serializeAllProperties, bool generation)
    {
      m_definition = definition;
      m_serializeAllProperties = serializeAllProperties;
      // Stored only so that Generation can return it.
      m_generation = generation;
    }

    /// <summary>
    /// Indicates whether the design/definition(s) are to serialized/deserialized
    /// </summary>
    public bool Definition
    {
      get { return m_definition; }
    }

    /// <summary>
    /// Deprecated. Has no effect
    /// </summary>
    public bool Generation
    {
      get { return m_generation; }
    }

    /// <summary>
    /// Indicates whether all properties are to be serialized/deserialized
    /// </summary>
    public bool SerializeAllProperties
    {
      get { return m_serializeAllProperties; }
    }
  }
}
