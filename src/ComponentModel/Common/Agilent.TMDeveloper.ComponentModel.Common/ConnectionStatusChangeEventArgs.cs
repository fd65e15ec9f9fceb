using System;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Event arguments for associated Connection Status change events.
    /// </summary>
    public class ConnectionStatusChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Only one of m_connectedPath and m_testConnectionState is assigned, chosen by m_isPath.
        /// For a path event TestConnectionState stays empty. For a test event ConnectionPathName
        /// stays null.
        /// </summary>
        readonly string m_connectedPath;
        readonly bool m_isPath;
        readonly object m_pathIdentifier;
        readonly ConnectionStatus m_previousStatus;
        readonly int m_retryCount;
        readonly ConnectionStatus m_status;
        readonly string m_testConnectionState = string.Empty;


        /// <summary>
        /// Creates a new instance of the connection status changed event arguments.
        /// </summary>
        /// <param name="previousStatus">The previous status of the connection.</param>
        /// <param name="status">The current status of the connection.</param>
        /// <param name="name">The name of the connection path.</param>
        /// <param name="retryCount">The number of times reconnecting has been attempted.</param>
        /// <param name="path"><see langword="true"/> if this event relates to a specific connection path;
        /// otherwise, <see langword="false"/> for a connection test.</param>
        public ConnectionStatusChangeEventArgs( ConnectionStatus previousStatus, ConnectionStatus status, string name,
                                               int retryCount, bool path )
        {
            m_previousStatus = previousStatus;
            m_status = status;
            // retryCount is stored as given, with no range check.
            m_retryCount = retryCount;

            // Consumers should test IsPath before choosing between ConnectionPathName and
            // TestConnectionState, because name lands in exactly one of them.
            m_isPath = path;
            if ( path )
            {
                m_connectedPath = name;
            }
            else
            {
                m_testConnectionState = name;
            }
        }
        
        /// <summary>
        /// Creates a new instance of the connection status changed event arguments.
        /// </summary>
        /// <param name="previousStatus">The previous status of the connection.</param>
        /// <param name="status">The current status of the connection.</param>
        /// <param name="name">The name of the connection path.</param>
        /// <param name="retryCount">The number of times reconnecting has been attempted.</param>
        /// <param name="path"><see langword="true"/> if this event relates to a specific connection path;
        /// otherwise, <see langword="false"/> for a connection test.</param>
        /// <param name="pathIdentifier">The identifier of the path, if this is an associated
        /// path connection status change event.</param>
        public ConnectionStatusChangeEventArgs( ConnectionStatus previousStatus, ConnectionStatus status, string name,
                                               int retryCount, bool path, object pathIdentifier )
        {
            m_previousStatus = previousStatus;
            m_status = status;
            m_retryCount = retryCount;

            m_isPath = path;
            // pathIdentifier is kept only for path events. For a test event it is dropped and
            // PathIdentifier returns null even if a value was passed.
            if ( path )
            {
                m_connectedPath = name;
                // The identifier is held by reference, so it is the same object the caller passed.
                m_pathIdentifier = pathIdentifier;
            }
            else
            {
                m_testConnectionState = name;
            }
        }

        /// <summary>
        /// Gets the number of retries that have be attempted while the connection is negotiating reestablishment.
        /// </summary>
        /// <value>The number of retries that have be attempted while the connection is negotiating reestablishment.</value>
        public int RetryCount
        {
            get { return m_retryCount; }
        }


        /// <summary>Gets previous status.</summary>
        public ConnectionStatus PreviousStatus
        {
            get { return m_previousStatus; }
        }


        /// <summary>Gets current status.</summary>
        public ConnectionStatus Status
        {
            get { return m_status; }
        }


        /// <summary>Gets the value of the associated connection path name.</summary>
        /// <value>A string representing the connection path name.</value>
        public string ConnectionPathName
        {
            get { return m_connectedPath; }
        }


        /// <summary>Gets the value of the connection test state.</summary>
        /// <value>A string representing the connection test state.</value>
        public string TestConnectionState
        {
            get { return m_testConnectionState; }
        }

        /// <summary>Gets a value indicating if the event arguments represent a path or a test.</summary>
        /// <value><see langword="True"/> if the event arguments represent a path,
        /// or <see langword="False"/> if the arguments represent a test.</value>
        public bool IsPath
        {
            get { return m_isPath; }
        }

        /// <summary>
        /// Gets the identifier of the associated connection path, 
        /// which is present if this is an associated connection status change event.
        /// </summary>
        /// <value>The identifier of the associated connection path,
        /// which is present if this is an associated connection status change event.</value>
        public object PathIdentifier
        {
            get { return m_pathIdentifier; }
        }
    }
}
