/*
 * Base for connection components: it tracks the Path in use, reports status changes through
 * StatusChanged, and announces connect, disconnect, failure and validation through
 * NotifyConnection. Subclasses supply Clone and GetPaths, and CopyTo copies the shared settings
 * into a new instance. When two or more handlers are attached to StatusChanged, calls to
 * ConnectionFailed or ConnectionValidated made during that event are only recorded. After every
 * handler returns, OnStatusChanged replays one failure, with the messages joined, or else one
 * validation. Prompt requests and lookups of other connection objects are passed to the
 * RequestPrompt and GetConnectionObject handlers.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using Ivi.Visa.Interop;

using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.InstrumentIO;
using Agilent.TMDeveloper.ComponentModel.Utility;

using Bitmap = System.Drawing.Bitmap;
using Point = System.Drawing.Point;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// Abstract class that implements the IConnection interface
    /// </summary>
    [Designer("Agilent.TMDeveloper.Design.Connections.BaseModuleDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
    [TmComponentCategory("ConnectionModule", ToolboxItemFilterType.Require)]
    [ToolboxBitmap(typeof(ConnectionModule), "Connections.ConnectionModule.bmp")]
    public abstract class ConnectionModule : MeasurementModule, IConnection, IFilterableConnectionElement, ICloneable
    {
        #region Constructors

        /// <summary>
        /// A Connection object 
        /// </summary>
        public ConnectionModule(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// A Connection object 
        /// </summary>
        public ConnectionModule()
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Keeps its previous value when the setter receives an empty string (see AcquisitionName).
        /// </summary>
        private string m_acquisitionName = String.Empty;
        /// <summary>
        /// Deferred-outcome state, set only while m_inMultipleStatusEventHandlers is true, then
        /// read and reset by OnStatusChanged once the handlers have returned.
        /// </summary>
        private bool m_connectionFail;
        private bool m_connectionFailDisable;
        /// <summary>
        /// Collects the failure messages from several handlers in order, joined by newlines.
        /// </summary>
        private string m_connectionFailMessage = String.Empty;
        private bool m_connectionValid;
        private bool m_exclusive = true;

        private string m_filter = String.Empty;
        /// <summary>
        /// Evaluator built from Filter on the first GetFilterExpression call and reused after that.
        /// </summary>
        private IExpressionEvaluator m_FilterExpression;
        private ILogicalAssetReplacer m_logicalAssetReplacer;

        private ConnectionStatus m_status;

        /// <summary>
        /// True only while StatusChanged is being raised to two or more handlers.
        /// </summary>
        private bool m_inMultipleStatusEventHandlers;

        #endregion

        #region Properties

        /// <summary>
        /// Defines the path that is currently being used to make the connection
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual Path ConnectedPath { get; set; }

        /// <summary>
        /// Defines whether the connection paths in this connection object are mutually exclusive or not
        /// </summary>
        [DefaultValue(true)]
        [ConnectionInheritance(true)]
        [Description("Defines whether the connection paths in this connection object are mutually exclusive or not.")]
        public virtual bool Exclusive
        {
            get { return m_exclusive; }
            set { m_exclusive = value; }
        }

        /// <summary>
        /// Name used by the clients to acquire the connection object resource
        /// </summary>
        [DefaultValue("")]
        [TypeConverter("Agilent.TMDeveloper.Design.NoEmptyStringConverter, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
        [ConnectionInheritance(true)]
        [Description("Name used by the clients to acquire the connection object resource.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual string AcquisitionName
        {
            get { return m_acquisitionName; }
            // An empty string leaves the current name in place, so setting "" after "Scope1" keeps
            // "Scope1". A null value is stored as given.
            set { m_acquisitionName = (value == string.Empty) ? m_acquisitionName : value; }
        }

        #endregion

        protected ILogicalAssetReplacer LogicalAssetReplacer
        {
            get
            {
                // The lookup runs again on the next access if the service was not found, because
                // the cached field stays null.
                if (m_logicalAssetReplacer == null)
                {
                    m_logicalAssetReplacer = GetService(typeof (ILogicalAssetReplacer)) as ILogicalAssetReplacer;
                }
                return m_logicalAssetReplacer;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Forwards to the abstract Clone, so ICloneable callers get the subclass copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region IConnection Members

        /// <summary>
        /// Clone method of the IConnection interface.
        /// <para>
        /// This method must be implemented by the child class and return a copy of it self</para>
        /// </summary>
        /// <returns>Clone of the Connection object</returns>
        public abstract ConnectionModule Clone();

        /// <summary>
        /// Status of the Connection object
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual ConnectionStatus Status
        {
            // Reads Disconnected when no path is connected; otherwise it mirrors the path's own
            // status.
            get { return !ReferenceEquals(ConnectedPath, null) ? ConnectedPath.Status : ConnectionStatus.Disconnected; }
        }

        /// <summary>
        /// Abstract method  that must be implemented by the child class to retrive the paths defined in the 
        /// Connection object (i.e. path defined in a connection.cs, .Net Field, TestPlan Property etc.)
        /// </summary>
        /// <returns>An array containing the paths defined in the Connection object</returns>
        public abstract Path[] GetPaths();

        /// <summary>
        /// Outside a multi-handler StatusChanged raise, this sets the path to Failed, which raises
        /// StatusChanged itself, and then notifies listeners with an empty message. Inside such a
        /// raise it only flags the failure for replay.
        /// </summary>
        public virtual void ConnectionFailed()
        {
            if (m_inMultipleStatusEventHandlers)
            {
                m_connectionFail = true;
                return;
            }
            SetStatus(ConnectionStatus.Failed);
            OnConnect(ConnectedPath, true, string.Empty, false);
        }

        public virtual void ConnectionFailed(string failMessage, bool disableIgnore)
        {
            if (m_inMultipleStatusEventHandlers)
            {
                m_connectionFail = true;
                // Messages build up across handlers: "A" and then "B" become "A", a newline, and
                // "B".
                m_connectionFailMessage = m_connectionFailMessage == string.Empty
                                              ? failMessage
                                              : m_connectionFailMessage + Environment.NewLine + failMessage;
                // Only a true value is recorded, so once any handler asks to disable ignoring, the
                // flag stays set until the replay resets it.
                if (disableIgnore)
                {
                    m_connectionFailDisable = disableIgnore;
                }
                return;
            }
            SetStatus(ConnectionStatus.Failed);
            OnConnect(ConnectedPath, true, failMessage, disableIgnore);
        }

        /// <summary>
        /// Follows the same defer-or-act pattern as ConnectionFailed, but reports Validated and
        /// notifies with checkedValue true.
        /// </summary>
        public virtual void ConnectionValidated()
        {
            if (m_inMultipleStatusEventHandlers)
            {
                m_connectionValid = true;
                return;
            }
            SetStatus(ConnectionStatus.Validated);
            OnConnect(ConnectedPath, true);
        }

        public event ConnectionStatusChangeEventHandler StatusChanged;

        /// <summary>
        /// connectedPath must not be null, because its Name is read for the event args. With only
        /// one handler the flag stays false, so that handler's ConnectionFailed or
        /// ConnectionValidated calls act immediately and re-entrantly.
        /// </summary>
        protected virtual void OnStatusChanged(ConnectionStatus fromStatus, ConnectionStatus toStatus, Path connectedPath, int retryCount)
        {
            if (StatusChanged != null)
            {
                if (StatusChanged.GetInvocationList().Length > 1)
                {
                    m_inMultipleStatusEventHandlers = true;
                }

                StatusChanged(this, new ConnectionStatusChangeEventArgs(fromStatus, toStatus, connectedPath.Name, retryCount, true));

                // Cleared before the replay so the replayed call takes the direct path instead of
                // being deferred again.
                m_inMultipleStatusEventHandlers = false;

                // A failure takes precedence over a validation. The stored message and disable
                // flag are copied and reset before the call, because the replay raises
                // StatusChanged again (now to Failed) and may start a new round of deferral.
                if(m_connectionFail)
                {
                    m_connectionFail = false;
                    string connectionFailMessage = m_connectionFailMessage;
                    m_connectionFailMessage = string.Empty;
                    bool connectionFailedDisable = m_connectionFailDisable;
                    m_connectionFailDisable = false;

                    ConnectionFailed(connectionFailMessage, connectionFailedDisable);
                }
                else if(m_connectionValid)
                {
                    // Replaying the validation sets the status to Validated, which raises
                    // StatusChanged a second time.
                    m_connectionValid = false;

                    ConnectionValidated();
                }
            }
        }

        /// <summary>
        /// Runs the same deferral and replay sequence as the overload above, and also forwards
        /// identifier into the event args.
        /// </summary>
        protected virtual void OnStatusChanged(ConnectionStatus fromStatus, ConnectionStatus toStatus, Path connectedPath, int retryCount, object identifier)
        {
            if (StatusChanged != null)
            {
                if (StatusChanged.GetInvocationList().Length > 1)
                {
                    m_inMultipleStatusEventHandlers = true;
                }

                StatusChanged(this, new ConnectionStatusChangeEventArgs(fromStatus, toStatus, connectedPath.Name, retryCount, true, identifier));

                m_inMultipleStatusEventHandlers = false;

                if (m_connectionFail)
                {
                    m_connectionFail = false;
                    string connectionFailMessage = m_connectionFailMessage;
                    m_connectionFailMessage = string.Empty;
                    bool connectionFailedDisable = m_connectionFailDisable;
                    m_connectionFailDisable = false;

                    ConnectionFailed(connectionFailMessage, connectionFailedDisable);
                }
                else if (m_connectionValid)
                {
                    m_connectionValid = false;

                    ConnectionValidated();
                }
            }
        }

        #endregion

        #region IFilterableConnectionElement Members

        [DefaultValue("")]
        [Editor(typeof(FilterExpressionEditor), typeof(UITypeEditor))]
        [ConnectionInheritance(true)]
        [Description("An expression that is evaluated to determine which connection object to use.")]
        [FilterExpressionHelp(" Expression syntax: Any C-sharp expression.  TO use assets follow the syntax asset.IsModel, asset.HasOptions or asset.<any property or method>. Asset is the name of the asset added to the current connection file.")]
        public virtual string Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }

        /// <summary>
        /// The given provider is used only on the first call. Later calls return the cached
        /// evaluator even if Filter has changed or a different provider is passed.
        /// </summary>
        public virtual IExpressionEvaluator GetFilterExpression(IFilterProvider filterProvider)
        {
            if (m_FilterExpression == null)
            {
                m_FilterExpression = filterProvider.MakeExpression(Filter);
            }
            return m_FilterExpression;
        }

        #endregion

        /// <summary>
        /// Overridable method that sets the connection status for the connected path. 
        /// </summary>
        /// <param name="status">Called when a connection status for a connected path is required</param>
        public virtual void SetStatus(ConnectionStatus status)
        {
            // Does nothing when no path is connected, so no event is raised.
            if (ConnectedPath == null) return;

            var oldStatus = ConnectedPath.Status;
            ConnectedPath.Status = status;

            // The retry count is always 0 here. Handlers see the path still attached even for
            // Disconnected.
            OnStatusChanged(oldStatus, ConnectedPath.Status, ConnectedPath, 0);

            // The path is detached only after handlers have run; Status then reads Disconnected
            // through the null check.
            if (ConnectedPath.Status == ConnectionStatus.Disconnected)
            {
                ConnectedPath = null;
            }
        }

        /// <summary>
        /// Connection framework method that sets the connection status for a connection path.
        /// </summary>
        /// <param name="status">Called when a connection status for a connection path is required.</param>
        /// <param name="connectionPath">Connection path to set the status for.</param>
        public virtual void SetStatus(ConnectionStatus status, Path connectionPath, int retryCount)
        {
            //check if parameter is null or doesnt exist in connection and bail out
            if (connectionPath != null && (connectionPath == ConnectedPath))
            {
                // Acts only when the given path is the one currently connected; any other path, or
                // null, is ignored without error.
                ConnectionStatus oldStatus = ConnectedPath.Status;
                ConnectedPath.Status = status;

                /*
                After the connection status for a connection path has been set we need to process the information.  For example if the connection was successful we
                need to notify all the TMFramework clients that the path connection was successful and a hardware connection has been established.  Another example
                would be if the connection to the path was explicitly released, this indicates the last hardware or software connection was closed thus we should 
                cleanup any related events and data associated with this connection path (m_connectedPath = null).
                */

                if (connectionPath == ConnectedPath)
                {
                    // Passes the caller's retry count through to the event args.
                    OnStatusChanged(oldStatus, ConnectedPath.Status, connectionPath, retryCount);
                    // Tests the status argument rather than re-reading it from the path, then
                    // detaches the path after handlers have seen it.
                    if (status == ConnectionStatus.Disconnected)
                    {
                        ConnectedPath = null;
                    }
                }
            }
        }

        /// <summary>
        /// The base moves the component to Running and always returns true, so it never blocks the
        /// connection.
        /// </summary>
        public virtual bool PreConnect(object requestor, Path connectionPath)
        {
            TransitionTo(TmComponentState.Running);
            return true;
        }

        /// <summary>
        /// Same as PreConnect: it moves to Running and always reports true.
        /// </summary>
        public virtual bool PostConnect(object requestor, Path connectionPath)
        {
            TransitionTo(TmComponentState.Running);
            return true;
        }

        /// <summary>
        /// Raised by each OnConnect overload and by OnDisconnect. The args carry which kind of
        /// notification it is.
        /// </summary>
        public event NotifyConnectionEventHandler NotifyConnection;
        public delegate void NotifyConnectionEventHandler(object sender, NotifyConnectionEventArgs e);
        /// <summary>
        /// Each constructor fills only the fields for one kind of notification. The others stay
        /// false or null, and FailMessage stays empty unless the failure constructor sets it.
        /// </summary>
        public class NotifyConnectionEventArgs : EventArgs
        {
            private readonly Path m_connectedPath;
            private readonly bool m_disableIgnore;
            private readonly bool m_disconnect;
            private readonly Path[] m_exclusionPaths;
            private readonly string m_failMessage = string.Empty;
            private readonly bool m_failed;
            private readonly bool m_validated;
            
            public NotifyConnectionEventArgs(Path connectedPath)
            {
                m_connectedPath = connectedPath;
                m_exclusionPaths = null;
                m_failed = false;
            }
            public NotifyConnectionEventArgs(Path connectedPath, bool disconnect, bool validatedValue)
            {
                m_connectedPath = connectedPath;
                m_exclusionPaths = null;
                m_failed = false;
                m_disconnect = disconnect;
                // validatedValue becomes Validated; OnConnect(Path, bool) passes disconnect as
                // false here.
                m_validated = validatedValue;
            }

            public NotifyConnectionEventArgs(Path connectedPath, bool disconnect)
            {
                m_connectedPath = connectedPath;
                m_exclusionPaths = null;
                m_failed = false;
                m_disconnect = disconnect;
            }

            public NotifyConnectionEventArgs(Path connectedPath, Path[] exclusionPaths)
            {
                m_connectedPath = connectedPath;
                m_exclusionPaths = exclusionPaths;
                m_failed = false;
            }

            public NotifyConnectionEventArgs(Path connectedPath, bool failed, string failMessage, bool disableIgnore)
            {
                m_connectedPath = connectedPath;
                m_exclusionPaths = null;
                m_failed = failed;
                // Stored as given, so a null message replaces the empty-string default.
                m_failMessage = failMessage;
                m_disableIgnore = disableIgnore;
            }

            public Path ConnectedPath
            {
                get { return m_connectedPath; }
            }

            public Path[] ExclusionPaths
            {
                get { return m_exclusionPaths; }
            }

            public bool Failed
            {
                get { return m_failed; }
            }

            public bool Validated
            {
                get { return m_validated; }
            }

            public bool Disconnect
            {
                get { return m_disconnect; }
            }

            public string FailMessage
            {
                get { return m_failMessage; }
            }

            public bool DisableIgnore
            {
                get { return m_disableIgnore; }
            }
        }

        public event RequestPromptEventHandler RequestPrompt;

        public delegate void RequestPromptEventHandler(object sender, RequestPromptEventArgs e);

        /// <summary>
        /// Has two shapes. The first carries a prompt only, with ConnectedPath null and IsState
        /// false. The second takes the prompt from the path and leaves NoPrompt false.
        /// </summary>
        public class RequestPromptEventArgs : EventArgs
        {
            private readonly Path m_connectedPath;
            private readonly bool m_isState;
            private readonly bool m_noPrompt;
            private readonly Prompt m_prompt;

            public RequestPromptEventArgs(Prompt prompt, bool noPrompt)
            {
                m_prompt = prompt;
                m_noPrompt = noPrompt;
            }

            public RequestPromptEventArgs(Path connectedPath, bool isState)
            {
                m_connectedPath = connectedPath;
                m_isState = isState;
                // connectedPath must not be null, because its Prompt is read here.
                m_prompt = connectedPath.Prompt;
            }

            public Path ConnectedPath
            {
                get { return m_connectedPath; }
            }

            public bool IsState
            {
                get { return m_isState; }
            }

            public Prompt Prompt
            {
                get { return (m_prompt); }
            }

            public bool NoPrompt
            {
                get { return (m_noPrompt); }
            }
        }

        public event GetConnectionEventHandler GetConnectionObject;

        /// <summary>
        /// Handlers return the found object. With several handlers, the C# multicast delegate
        /// yields only the last handler's return value.
        /// </summary>
        public delegate object GetConnectionEventHandler(object sender, GetConnectionEventArgs e);

        public class GetConnectionEventArgs : EventArgs
        {
            private readonly string m_connectionName;
            private readonly Type m_connectionType;

            public GetConnectionEventArgs(string connectionName)
            {
                m_connectionName = connectionName;
                // Without an explicit type, the request asks for an IConnection.
                m_connectionType = typeof (IConnection);
            }

            public GetConnectionEventArgs(string connectionName, Type connectionType)
            {
                m_connectionName = connectionName;
                m_connectionType = connectionType;
            }

            public string ConnectionName
            {
                get { return (m_connectionName); }
            }

            public Type ConnectionType
            {
                get { return (m_connectionType); }
            }
        }

        /// <summary>
        /// Returns null when no handler is attached. The request always uses the one-argument
        /// constructor, so the type sent is IConnection.
        /// </summary>
        protected object GetConnection(string connectionName)
        {
            object obj = null;
            if (GetConnectionObject != null)
            {
                obj = GetConnectionObject(this, new GetConnectionEventArgs(connectionName));
            }
            return obj;
        }

        /// <summary>
        /// With no connected path, this forwards the caller's prompt and noPrompt. With a path, it
        /// ignores both arguments and sends the path's own prompt, flagged as state.
        /// </summary>
        public virtual void OnPromptRequest(Prompt prompt, bool noPrompt)
        {
            if (ConnectedPath == null)
            {
                if (RequestPrompt != null)
                {
                    RequestPrompt(this, new RequestPromptEventArgs(prompt, noPrompt));
                }
            }
            else
            {
                if (RequestPrompt != null)
                {
                    RequestPrompt(this,
                            new RequestPromptEventArgs(ConnectedPath, true));
                }
            }
        }

        /// <summary>
        /// With no path, this only writes an info trace. Otherwise listeners are told
        /// disconnect=true before the path is cleared, so they can still read ConnectedPath.
        /// </summary>
        public virtual void OnDisconnect()
        {
            if (ConnectedPath == null)
            {
                Trace.WriteLineIf(TmTraceSwitch.ConnectionSwitch.TraceInfo,
                    new TmTraceEntry(this, TmTraceSwitch.ConnectionSwitch, TmTraceLevel.Info,
                        string.Format(Properties.Resources.Culture, Properties.Resources.NoPathConnectedYet)));
            }
            else
            {
                if (NotifyConnection != null)
                {
                    NotifyConnection(this, new NotifyConnectionEventArgs(ConnectedPath, true));
                }
                ConnectedPath = null;
            }
        }

        /// <summary>
        /// Each OnConnect overload stores the path first, even when it is null, and then notifies.
        /// The ConnectionFailed and ConnectionValidated overloads pass the current ConnectedPath
        /// back in, which keeps it unchanged.
        /// </summary>
        public virtual void OnConnect(Path connectedPath)
        {
            ConnectedPath = connectedPath;
            if (NotifyConnection != null)
            {
                NotifyConnection(this, new NotifyConnectionEventArgs(ConnectedPath));
            }
        }

        /// <summary>
        /// checkedValue is reported as Validated, with Disconnect false.
        /// </summary>
        public virtual void OnConnect(Path connectedPath, bool checkedValue)
        {
            ConnectedPath = connectedPath;
            if (NotifyConnection != null)
            {
                NotifyConnection(this, new NotifyConnectionEventArgs(ConnectedPath, false, checkedValue));
            }
        }

        /// <summary>
        /// Hands the exclusion paths to listeners unchanged; they may be null.
        /// </summary>
        public virtual void OnConnect(Path connectedPath, Path[] exclusionPaths)
        {
            ConnectedPath = connectedPath;
            if (NotifyConnection != null)
            {
                NotifyConnection(this, new NotifyConnectionEventArgs(ConnectedPath, exclusionPaths));
            }
        }

        /// <summary>
        /// Used by ConnectionFailed with failed=true and the failure message and disable flag.
        /// </summary>
        public virtual void OnConnect(Path connectedPath, bool failed, string failMessage, bool disableIgnore)
        {
            ConnectedPath = connectedPath;
            if (NotifyConnection != null)
            {
                NotifyConnection(this, new NotifyConnectionEventArgs(ConnectedPath, failed, failMessage, disableIgnore));
            }
        }

        /// <summary>
        /// Copies only AcquisitionName, Exclusive and Filter. ConnectedPath, event handlers and the
        /// cached filter evaluator are not copied. An empty AcquisitionName here leaves the
        /// target's existing name unchanged, because of the setter's empty-string rule.
        /// </summary>
        protected virtual ConnectionModule CopyTo(ConnectionModule connectionModule)
        {
            connectionModule.AcquisitionName = AcquisitionName;
            connectionModule.Exclusive = Exclusive;
            connectionModule.Filter = Filter;

            return connectionModule;
        }
    }
}
