using System;
using System.Diagnostics;

namespace Agilent.TMDeveloper.ComponentModel
{
  /// <summary>
  /// Represents the class that contains a list of all the TmTraceSwitches used in TS.
  /// </summary>
  /// <remarks>
  /// Developers shouldn't create too many instances of TmTraceSwitch to use for different
  /// areas. Instead, most applications should have one TmTraceSwitch. 
  /// Sinks of TmTraceEntries should show all entries from every source, 
  /// and then filter the output using the trace switch level.
  /// </remarks>
  public class TmTraceSwitch : Switch
  {
    /// <summary>
    /// Represents the asset component information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_assetSwitch = new TmTraceSwitch("TmAssetSwitch", "Asset component information trace switch");
    /// <summary>
    /// Represents the connection component information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_connectionSwitch = new TmTraceSwitch("TmConnectionSwitch", "Connection component information trace switch");
    /// <summary>
    /// Represents the data component information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_dataSwitch = new TmTraceSwitch("TmDataSwitch", "Data component information trace switch");
    /// <summary>
    /// Represents the IOMonitor component information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_ioMonitorSwitch = new TmTraceSwitch("TmIOMonitorSwitch", "IOMonitor component information trace switch");
    /// <summary>
    /// Represents the measurement component information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_measurementSwitch = new TmTraceSwitch("TmMeasurementSwitch", "Measurement component information trace switch");
    /// <summary>
    /// Represents the sequence component information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_sequenceSwitch = new TmTraceSwitch("TmSequenceSwitch", "Sequence component information trace switch");
    /// <summary>
    /// Represents the station information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_stationSwitch = new TmTraceSwitch("TmStationSwitch", "Station component information trace switch");
    /// <summary>
    /// Represents the general system components information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_systemSwitch = new TmTraceSwitch("TmSystemSwitch", "General system components information trace switch");

    /// <summary>
    /// Represents the test component information trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_testSwitch = new TmTraceSwitch("TmTestSwitch", "Test component information trace switch");
    /// <summary>
    /// Represents the user trace switch.
    /// </summary>
    private static readonly TmTraceSwitch s_userSwitch = new TmTraceSwitch("TmUserSwitch", "User trace switch");

    /// <summary>
    /// Built lazily by InitSwitches, which every static member that reads it calls first. It holds
    /// the ten built-in switches plus any passed to AddSwitch.
    /// </summary>
    private static System.Collections.ArrayList m_switches;

    /// <summary>
    /// Constructor - Initializes a new instance of the TmTraceSwitch class.
    /// </summary>
    /// <param name="displayName">The name the Switch uses to display in the 'trace switch' UI.</param>
    /// <param name="description">The description to display in the 'trace switch' UI.</param>
    public TmTraceSwitch(string displayName, string description) : base(displayName, description)
    {
    }

    /// <summary>
    /// Gets or sets the tracing or debugging level that sets this switch.
    /// </summary>
    public TmTraceLevel Level
    {
      // The base Switch reads SwitchSetting from configuration under the display name on first
      // access. OnSwitchSettingChanged then clamps it into the range 0 to Debug.
      get { return (TmTraceLevel)SwitchSetting; }
      set
      {
        // Only levels from Off to Debug inclusive are accepted; the check relies on the numeric
        // order of the enum.
        if (value < TmTraceLevel.Off || value > TmTraceLevel.Debug)
        {
          throw new ArgumentException(String.Format("TraceSwitchInvalidLevel"));
        }
        SwitchSetting = (int)value;
      }
    }

    /// <summary>
    /// Gets the value of the switch level is set to Panic.
    /// </summary>
    public bool TracePanic
    {
      // Each TraceX flag is true when Level is at or above X, so raising the level also enables
      // every level below it.
      get { return Level >= TmTraceLevel.Panic; }
    }

    /// <summary>
    /// Gets the value if the switch level is set to Error.
    /// </summary>
    public bool TraceError
    {
      get { return Level >= TmTraceLevel.Error; }
    }

    /// <summary>
    /// Gets the value if the swith level is set to Warning.
    /// </summary>
    public bool TraceWarning
    {
      get { return Level >= TmTraceLevel.Warning; }
    }

    /// <summary>
    /// Gets the value if the switch level is set to Info.
    /// </summary>
    public bool TraceInfo
    {
      get { return Level >= TmTraceLevel.Info; }
    }

    /// <summary>
    /// Gets the value if the switch level is set to Info2.
    /// </summary>
    public bool TraceInfo2
    {
      get { return Level >= TmTraceLevel.Info2; }
    }

    /// <summary>
    /// Gets the value if the switch level is set to Info3.
    /// </summary>
    public bool TraceInfo3
    {
      get { return Level >= TmTraceLevel.Info3; }
    }


    /// <summary>
    /// Gets the value if the switch level is set to Verbose.
    /// </summary>
    public bool TraceVerbose
    {
      get { return Level >= TmTraceLevel.Verbose; }
    }

    /// <summary>
    /// Gets the value if the switch level is set to Status.
    /// </summary>
    public bool TraceStatus
    {
      // This flag uses an exact match and is false for every level other than Status.
      get { return Level == TmTraceLevel.Status; }
    }

    /// <summary>
    /// Gets the trace switch for the general user of the system.
    /// </summary>
    public static TmTraceSwitch UserSwitch
    {
      get { return s_userSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for enabling debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch SequenceSwitch
    {
      get { return s_sequenceSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for enabling debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch MeasurementSwitch
    {
      get { return s_measurementSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for test debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch TestSwitch
    {
      get { return s_testSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for enabling debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch ConnectionSwitch
    {
      get { return s_connectionSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for Asset debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch AssetSwitch
    {
      get { return s_assetSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for Data debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch DataSwitch
    {
      get { return s_dataSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for station debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch StationSwitch
    {
      get { return s_stationSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for IOMonitor debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch IOMonitorSwitch
    {
      get { return s_ioMonitorSwitch; }
    }

    /// <summary>
    /// Gets the trace switch for general system debugging messages in the system.
    /// </summary>
    public static TmTraceSwitch SystemSwitch
    {
      get { return s_systemSwitch; }
    }

    /// <summary>
    /// Gets a collection of all the switches used in TS.
    /// </summary>
    /// <value>
    /// A <see cref="TmTraceSwitch"/> that contains a list of every switch that is used in TS.
    /// </value>
    /// <remarks>
    /// Use this property in your developed components where the component wants to have a count
    /// of the number of switches or a list of the switches to provide to the user.
    /// </remarks>
    public static System.Collections.ICollection Switches
    {
      get
      {
        // Returns the shared list itself rather than a copy, so switches added through AddSwitch
        // appear here.
        InitSwitches();
        return m_switches;
      }
    }

    /// <summary>
    /// Checks to see if the switch's current level supports the requested level.
    /// </summary>
    /// <param name="level">The level to check the current level against.</param>
    /// <returns>
    /// <see langword="true"/> if the switch's current <see cref="Level"/> threshold
    /// supports the kind of message denoted by <paramref name="level"/>.
    /// Otherwise returns false.
    /// </returns>
    public bool CheckLevel(TmTraceLevel level)
    {
      return Level >= level;
    }

    /// <summary>
    /// Sets all switch defaults to the specified level.
    /// </summary>
    /// <param name="level">The level for all switches to be set with.</param>
    public static void SetLevelForAllSwitches(TmTraceLevel level)
    {
      InitSwitches();
      // The same level goes to every switch. A level outside Off to Debug throws on the first
      // switch, before any switch has changed.
      foreach (TmTraceSwitch tmSwitch in m_switches)
      {
        tmSwitch.Level = level;
      }
    }

    /// <summary>
    /// Gets a Dictionary that maps TraceSwitches by name to their current level.
    /// </summary>
    /// <returns>
    /// Dictionary of the TraceSwitches by name mapped to their current level value.
    /// </returns>
    public static System.Collections.IDictionary GetCurrentSwitchLevels()
    {
      InitSwitches();
      System.Collections.Hashtable currentLevels = new System.Collections.Hashtable();

      foreach (TmTraceSwitch tmSwitch in m_switches)
      {
        // Hashtable.Add throws ArgumentException when two listed switches share a DisplayName, so
        // names must be unique.
        currentLevels.Add(tmSwitch.DisplayName, tmSwitch.Level);
      }
      return currentLevels;
    }

    /// <summary>
    /// Sets the level of the specified TmTraceSwitches.
    /// </summary>
    /// <param name="switchLevels">The trace switches to set the level on.</param>
    public static void SetSwitchLevels(System.Collections.IDictionary switchLevels)
    {
      InitSwitches();

      // An entry is skipped when its key is not a string naming a listed switch or its value is
      // not a boxed TmTraceLevel; a boxed int is skipped. An out-of-range level throws partway,
      // leaving earlier switches already changed.
      foreach (System.Collections.DictionaryEntry entry in switchLevels)
      {
        TmTraceSwitch tmSwitch = FindSwitch(entry.Key as string);

        if (tmSwitch != null && entry.Value is TmTraceLevel)
        {
          tmSwitch.Level = (TmTraceLevel)entry.Value;
        }
      }
    }

    /// <summary>
    /// Adds a switch to 'our' list of switches
    /// </summary>
    /// <param name="tmSwitch">The switch to add</param>
    public static void AddSwitch(TmTraceSwitch tmSwitch)
    {
      InitSwitches();

      // Duplicates are found with Equals. A separate switch that reuses an existing DisplayName is
      // still added, and GetCurrentSwitchLevels will then throw.
      if (!m_switches.Contains(tmSwitch))
      {
        m_switches.Add(tmSwitch);
      }
    }

    /// <summary>
    /// Initializes the m_switches collection (static method)
    /// </summary>
    private static void InitSwitches()
    {
      if (m_switches != null)
      {
        return;
      }

      // Force static init for our switches in the switches collection
      // Add any new switches to this list.
      object[] switches = {s_userSwitch, s_sequenceSwitch, s_measurementSwitch, s_testSwitch, s_connectionSwitch, s_assetSwitch, s_dataSwitch, s_stationSwitch, s_ioMonitorSwitch, s_systemSwitch};
      // The array order fixes the enumeration order of Switches and of the bulk setters. Static
      // field initializers have run before any static method, so none of these is null.
      m_switches = new System.Collections.ArrayList(switches);
    }

    /// <summary>
    /// Finds a switch by its name.
    /// </summary>
    /// <param name="name">Name of the switch to find.</param>
    /// <returns>The switch with the specified name or null if the switch is not found.</returns>
    private static TmTraceSwitch FindSwitch(string name)
    {
      if (name == null)
      {
        return null;
      }

      // Callers run InitSwitches first. The name must match exactly and case-sensitively, and the
      // first match wins.
      foreach (TmTraceSwitch tmSwitch in m_switches)
      {
        if (tmSwitch.DisplayName == name)
        {
          return tmSwitch;
        }
      }
      return null;
    }

    /// <summary>
    /// This method verifies that the new switch level is valid.
    /// </summary>
    protected override void OnSwitchSettingChanged()
    {
      // A value below 0 is reset to 0 and a value above Debug is reset to Debug. Assigning
      // SwitchSetting here raises this method again, but the new value is in range, so that pass
      // changes nothing.
      int level = SwitchSetting;
      object[] args;
      if (level < 0)
      {
        args = new object[1];
        args[0] = DisplayName;
        SwitchSetting = 0;
        Trace.WriteLine(string.Format("TraceSwitchLevelTooLow", args));
        return; // don't need to check the upper level
      }
      if (level > (int)TmTraceLevel.Debug)
      {
        args = new object[1];
        args[0] = DisplayName;
        SwitchSetting = (int)TmTraceLevel.Debug;
        Trace.WriteLine(string.Format("TraceSwitchLevelTooHigh", args));
      }
    }
  }
}
