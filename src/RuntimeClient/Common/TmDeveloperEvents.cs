using Agilent.TMFramework.InstrumentIO;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Utility;


namespace Agilent.TMDeveloper.ComponentModel
{
    #region Conditions

    /// <summary>A delegate for handling changes in conditions</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="args">Event arguments</param>
    public delegate void ConditionChangedHandler(object sender, ConditionChangedEventArgs args);

    /// <summary>Enumerates connection statuses used for connectors defined in Test Applications</summary>
    public enum ConnectionStatus : int
    {
        /// <summary>Indicates whether the status is known</summary>
        UnKnown = 0,
        /// <summary>Indicates that the connection has been connected</summary>
        Connected = 1,
        /// <summary>Indicates that the connection has been disconnected</summary>
        Disconnected = 2,
        /// <summary>Indicates that the connection has been requested</summary>
        Requested = 3,
        /// <summary>Indicates that the connection has been ignored</summary>
        Ignored = 4,
        /// <summary>Indicates that the connection has failed</summary>
        Failed = 5,
        /// <summary>Indicates that the connection has been validated</summary>
        Validated = 6,
    }


    /// <summary>A delegate for handling changes in connection status (provision for Customer/Authoring divergence)</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    public delegate void ConnectionStatusChangeEventHandler(object sender, ConnectionStatusChangeEventArgs e);
    
    
    #endregion


    #region Services


    /// <summary>Enumerates the kinds of redirection that can be performed</summary>
    public enum RedirectionTarget : int
    {
        /// <summary>Specifies the simple (i.e. not nested) name of a component</summary>
        Component = 0x1,
        /// <summary>Specifies nested references in a component. This only applies to redirected submodules</summary>
        ComponentChildren = 0x2,
        /// <summary>Specifies both the simple (i.e. not nested) name of a component and its nested references. This only applies to redirected submodules</summary>
        ComponentAndChildren = Component | ComponentChildren
    }

    #endregion
}
