using System;
using System.ComponentModel;
using System.Runtime.Serialization;       // ISerializable

namespace Agilent.TMDeveloper.ComponentModel
{
  /// <summary>
  /// Trace Entry from any interested trace sources.
  /// Note: Serialize in the order defined below.
  /// </summary>
  [Serializable]
  public class TmTraceEntry : ISerializable
  {
    /// <summary>
    /// The switch and the arguments are set only by constructors and are not serialized, so a
    /// deserialized entry has both null.
    /// </summary>
    private readonly TmTraceSwitch m_switch;
    private readonly object[] m_args;

    private object m_caller;
    private string m_category;
    private Exception m_exception;
    private TmTraceLevel m_level;
    private string m_message;

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="message">The message for this trace event.</param>
    public TmTraceEntry(object caller, TmTraceLevel level, string message)
    {
      // This overload stores the message as given without formatting, so braces in it stay
      // literal. Calls with no extra arguments bind here rather than to the params overload.
      this.SetValues(caller, String.Empty, level, message, null);
    }

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="category">Indicates the category for this trace information.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="message">The message for this trace event.</param>
    public TmTraceEntry(object caller, string category, TmTraceLevel level, string message)
    {
      this.SetValues(caller, category, level, message, null);
    }

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="category">A trace switch for this message.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="message">The message for this trace event.</param>
    public TmTraceEntry(object caller, TmTraceSwitch category, TmTraceLevel level, string message)
    {
      // category must not be null, because its DisplayName becomes the entry's Category.
      m_switch = category;
      this.SetValues(caller, category.DisplayName, level, message, null);
    }

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="message">The message for this trace event.</param>
    /// <param name="args">Arguments to be used in the message.</param>
    public TmTraceEntry(object caller, TmTraceLevel level, string message, params object[] args)
    {
      m_args = args;
      // String.Format throws when the message is null or a placeholder index has no matching
      // argument, so such input fails the constructor.
      string formattedMessage = String.Format(message, args);
      this.SetValues(caller, String.Empty, level, formattedMessage, null);
    }

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="category">Indicates the category for this trace information.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="message">The message for this trace event.</param>
    /// <param name="args">Arguments to be used in the message.</param>
    public TmTraceEntry(object caller, string category, TmTraceLevel level, string message, params object[] args)
    {
      m_args = args;
      string formattedMessage = String.Format(message, args);
      this.SetValues(caller, category, level, formattedMessage, null);
    }

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="category">A trace switch for this message.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="message">The message for this trace event.</param>
    /// <param name="args">Arguments to be used in the message.</param>
    public TmTraceEntry(object caller, TmTraceSwitch category, TmTraceLevel level, string message, params object[] args)
    {
      m_args = args;
      string formattedMessage = String.Format(message, args);
      m_switch = category;
      this.SetValues(caller, category.DisplayName, level, formattedMessage, null);
    }

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="category">A trace switch for this message.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="exception">The exception to trace upon.</param>
    public TmTraceEntry(object caller, TmTraceSwitch category, TmTraceLevel level, Exception exception)
    {
      m_args = args;
      m_switch = category;
      this.SetValues(caller, category.DisplayName, level, string.Empty, exception);
    }

    /// <summary>
    /// Constructs an instance of this class using the specified parameters.
    /// </summary>
    /// <param name="caller">Instance of the object calling this constructor.</param>
    /// <param name="category">A trace switch for this message.</param>
    /// <param name="level">Indicates the trace level.</param>
    /// <param name="exception">The exception to trace upon.</param>
    /// <param name="message">The message for this trace event.</param>
    public TmTraceEntry(object caller, TmTraceSwitch category, TmTraceLevel level, Exception exception, string message)
    {
      m_args = args;
      m_switch = category;
      this.SetValues(caller, category.DisplayName, level, message, exception);
    }

    /// <summary>
    /// Provides serialization support for the TmTraceEntry class.
    /// </summary>
    /// <param name="info">SerializationInfo for receiving the serialized data.</param>
    /// <param name="context">ISerializable requires this parameter</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public TmTraceEntry(SerializationInfo info, StreamingContext context)
    {
      // Caller comes back as the string written by GetObjectData, not the original object. Values
      // are looked up by name, so the read order need not match the write order.
      m_caller = info.GetString("Caller");
      m_level = (TmTraceLevel)info.GetValue("Level", typeof(TmTraceLevel));
      m_message = info.GetString("Message");
      m_category = info.GetString("Category");
      m_exception = (Exception)info.GetValue("Exception", typeof(Exception));
      // DateTime is not serialized either, so a deserialized entry keeps default(DateTime).
      m_args = null;
      m_switch = null;
    }

    /// <summary>
    /// Gets the TmTraceSwitch for this entry
    /// </summary>
    public TmTraceSwitch Switch
    {
      get { return m_switch; }
    }

    /// <summary>
    /// Gets the DateTime for this trace entry
    /// </summary>
    public DateTime DateTime { get; private set; }

    /// <summary>
    /// Gets the instance of the object calling the TestTrace method.
    /// </summary>
    public object Caller
    {
      get { return m_caller; }
    }

    /// <summary>
    /// Gets the trace level.
    /// </summary>
    public TmTraceLevel Level
    {
      get { return m_level; }
    }

    /// <summary>
    /// Gets the message.
    /// </summary>
    public string Message
    {
      get { return m_message; }
    }

    /// <summary>
    /// Gets the category.
    /// </summary>
    public string Category
    {
      get { return m_category; }
    }

    /// <summary>
    /// Gets the arguments parsed for this trace message.
    /// </summary>
    public object[] args
    {
      get { return m_args; }
    }

    /// <summary>
    /// Gets the exception
    /// </summary>
    public Exception Exception
    {
      get { return m_exception; }
    }

    /// <summary>
    /// Sets the values.
    /// </summary>
    /// <param name="caller">The TestTrace caller</param>
    /// <param name="category">The trace category.</param>
    /// <param name="level"> Trace level</param>
    /// <param name="message"> Message text</param>
    /// <param name="exception"> The exception</param>
    private void SetValues(object caller, string category, TmTraceLevel level, string message, Exception exception)
    {
      m_caller = caller;
      m_category = category;
      m_level = level;
      m_message = message;
      m_exception = exception;
      // The timestamp is local time taken at construction, not when a sink writes the entry.
      DateTime = DateTime.Now;
    }

    #region ISerializable Members

    /// <summary>
    /// Provides serialization support for the TmTraceEntry class.
    /// </summary>
    /// <param name="info">SerializationInfo for receiving the serialized data.</param>
    /// <param name="context">ISerializable requires this parameter</param>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // the message was formatted at construction, so when we come back through on the other side we have
      // the formatted text in the message, and not the original format string with no arguments provided
      info.AddValue("Caller", m_caller != null ? m_caller.ToString() : null);
      info.AddValue("Message", m_message);
      info.AddValue("Category", m_category);
      info.AddValue("Level", m_level);
      // The exception is stored as an object graph, so it must itself be serializable for the
      // entry to serialize.
      info.AddValue("Exception", m_exception);
    }

    #endregion

    #region Object-derived methods

    /// <summary>
    /// Overrides basic ToString method for a TmTraceEntry.
    /// </summary>
    /// <returns>A string representing this entry.</returns>
    public override string ToString()
    {
      // The text leaves out the caller, the time and the exception.
      return string.Format("TmTraceEntry: {0} in Category {1} at level {2}", m_message, m_category, m_level);
    }

    #endregion

    /// <summary>
    /// Gets the TmTraceSwitch for the exception.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <param name="category">The category.</param>
    /// <returns>Always returns null.</returns>
    public TmTraceSwitch GetSwitch(Exception exception, TmTraceSwitch category)
    {
      return null;
    }
  }
}
