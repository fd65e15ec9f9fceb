using System;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
  /// <summary>
  /// Thrown by designer serialization partners to indicate an error
  /// </summary>
  /// <remarks>Recommend deriving from these classes rather than using these classes
  /// directly. Derivation enables the one catch statement in SerializationProvider
  /// to catch and report any exception thrown by the designer serialization partners.</remarks>
  public class DesignerException : ApplicationException
  {
      /// <summary>
      /// Stays false unless the constructor that takes lastMessage is used.
      /// </summary>
      private bool m_lastMessage;

    /// <summary>
    /// Constructor
    /// </summary>
    protected DesignerException()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    protected DesignerException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    protected DesignerException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    /// <param name="lastMessage"></param>
    protected DesignerException(string message, Exception innerException, bool lastMessage)
      : base(message, innerException)
    {
        // Only derived exceptions can set this, since every DesignerException constructor is
        // protected.
        m_lastMessage = lastMessage;
    }

      /// <summary>
      /// Indicates whether this is the last message
      /// </summary>
      public bool LastMessage
      {
          // Read-only after construction. Each derived type forwards lastMessage unchanged through
          // its own four-argument constructor.
          get { return m_lastMessage; }
      }
  }

  /// <summary>
  /// Thrown by a designer serialization partner to indicate an error in one of the
  /// designers deserialized by this serializer
  /// </summary>
  /// <remarks>TMDesigner will show an error message and mark the design has having
  /// one or more errors</remarks>
  public class DesignerErrorException : DesignerException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DesignerErrorException()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    public DesignerErrorException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    public DesignerErrorException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="message"></param>
      /// <param name="innerException"></param>
      /// <param name="lastMessage"></param>
      public DesignerErrorException(string message, Exception innerException, bool lastMessage)
          : base(message, innerException, lastMessage)
    {
    }
  }

  /// <summary>
  /// Thrown by a designer serialization partner to indicate a type resolution error
  /// </summary>
  /// <remarks>TMDesigner will recognize this exception and attempt to resolve by
  /// attempting to resolve the type based on the data design information</remarks>
  public class DesignerTypeResolutionErrorException : DesignerErrorException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DesignerTypeResolutionErrorException()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="typeName"></param>
    public DesignerTypeResolutionErrorException(string typeName)
      : base(string.Format(Properties.Resources.UnableToResolveType, typeName))
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="typeName"></param>
    /// <param name="innerException"></param>
    public DesignerTypeResolutionErrorException(string typeName, Exception innerException)
      : base(string.Format(Properties.Resources.UnableToResolveType, typeName), innerException)
    {
    }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="typeName"></param>
      /// <param name="innerException"></param>
      /// <param name="lastMessage"></param>
      public DesignerTypeResolutionErrorException(string typeName, Exception innerException, bool lastMessage)
          : base(string.Format(Properties.Resources.UnableToResolveType, typeName), innerException, lastMessage)
    {
    }
  }

  /// <summary>
  /// Thrown by a designer serialization partner to indicate that the file could not
  /// be deserialized
  /// </summary>
  /// <remarks>TMDesigner will show an error message and not open or display the file
  /// because it could not be constructed in memory.</remarks>
  public class DesignerLoadFailureException : DesignerException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DesignerLoadFailureException()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    public DesignerLoadFailureException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    public DesignerLoadFailureException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="message"></param>
      /// <param name="innerException"></param>
      /// <param name="lastMessage"></param>
      public DesignerLoadFailureException(string message, Exception innerException, bool lastMessage)
          : base(message, innerException, lastMessage)
    {
    }
  };

  /// <summary>
  /// Thrown by a designer serialization partner to indicate an task error in one of the
  /// designers deserialized by this serializer
  /// </summary>
  /// <remarks>This exception can be thrown when the designer serialization service processes
  /// archived designers/resources (to set modified time, for instance). Design tools will
  /// typically ignore this exception, as TMDesigner does.</remarks>
  public class DesignerTaskErrorException : DesignerException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DesignerTaskErrorException()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    public DesignerTaskErrorException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    public DesignerTaskErrorException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="message"></param>
      /// <param name="innerException"></param>
      /// <param name="lastMessage"></param>
      public DesignerTaskErrorException(string message, Exception innerException, bool lastMessage)
          : base(message, innerException, lastMessage)
    {
    }
  }

  /// <summary>
  /// Thrown by a designer serialization partner to indicate an task warning in one of the
  /// designers deserialized by this serializer
  /// </summary>
  /// <remarks>This exception can be thrown when the designer serialization service processes
  /// archived designers/resources (to set modified time, for instance). Design tools will
  /// typically ignore this exception, as TMDesigner does.</remarks>
  public class DesignerTaskWarningException : DesignerException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DesignerTaskWarningException()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    public DesignerTaskWarningException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    public DesignerTaskWarningException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="message"></param>
      /// <param name="innerException"></param>
      /// <param name="lastMessage"></param>
      public DesignerTaskWarningException(string message, Exception innerException, bool lastMessage)
          : base(message, innerException, lastMessage)
    {
    }
  }
}
