using System;
using System.Windows.Forms;

using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMFramework.InstrumentIO;


namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>A service for manipulating connections.</summary>
    /// <remarks>
    /// <para>This interface is implemented by the engine. It is used by components
    /// to request identification (e.g. logical assets) and control/manipulation (e.g. status, prompt) of relevant connections. One significant use is for
    /// validation of assets by detectors.</para>
    /// <para>As all connection element names must be unique in Test Applications, the <paramref name="connectionName" /> parameter can be used to identify a connection within a
    /// particular Test Application. For names of other connections within the environment to use, see the <see cref="IResourceNameService" />.</para>
    /// <para>Examples of using a connection for various connection types:<br/><br/>
    /// <code>engine# Connection Service Name
    /// Engine/Serial* Name="DDG"
    /// Engine/Serial/DDG=ComPort
    /// Engine/Serial/DDG/Port=COM1
    /// Engine/Serial/DDG/Baud=9600
    /// Engine/Socket* Name="PSA-932"
    /// Engine/Socket/PSA-932=Port 5025
    /// Engine/Socket/PSA-932/IPAddress=10.12.45.92
    /// Engine/Prompt* Name="RoboArm"
    /// Engine/Prompt/RoboArm=PromptConnection
    /// Engine/Prompt/RoboArm/Prompt=Connect the right-hand loopback connector.
    /// Engine/GPIB* Name="PGY"
    /// Engine/GPIB/PGY=Instrument
    /// Engine/GPIB/PGY/Address=3</code></para>
    /// </remarks>
    public interface IConnectionService
    {
        /// <summary>
        /// Displays a notification message.
        /// </summary>
        /// <param name="requestor">The object making the request</param>
        /// <param name="promptName">The text of the message to display. This text can simply be a message or it can include
        /// instructions on successful completion of this message.  For example, a message may include that the operator click the 'OK'
        /// button upon successfully completing the Prompt instructions.  Please consult your user or troubleshooting guide about proper resolution of the error.</param>
        void Prompt(object requestor, string promptName);

        /// <summary>Gets a connection element within this Test Application</summary>
        /// <param name="requestor">The requestor</param>
        /// <param name="connectionName">The connection name within the Test Application</param>
        /// <param name="connectionType">The expected type of the connection to get</param>
        /// <returns>An instance of the expected connection type</returns>
        /// <exception cref="NotSupportedException">Instruction Library Drivers are not
        /// supported when in 'Run Model' mode.</exception>
        object GetConnection(object requestor, string connectionName, Type connectionType);

        /// <summary>Gets a connection element within this Test Application</summary>
        /// <param name="requestor">The requestor</param>
        /// <param name="connectionName">The connection name within the Test Application</param>
        /// <param name="connectionType">The expected type of the connection to get</param>
        /// <param name="throwException">Throws ComponentException if the underlying driver serialized value cache is invalid.  Please consult your user or troubleshooting guide about proper resolution of this error.</param>
        /// <returns>An instance of the expected connection type</returns>
        /// <exception cref="NotSupportedException">Instruction Library Drivers are not
        /// supported when in 'Run Model' mode.</exception>
        object GetConnection(object requestor, string connectionName, Type connectionType, bool throwException);


        /// <summary>
        /// Event handler called whenever connection status changes
        /// </summary>
        event ConnectionStatusChangeEventHandler StatusChanged;

        /// <summary>Marks the connection as failed, indicating that prompt should be
        /// unblocked and validation should stop</summary>
        /// <param name="requestor">The requestor</param>
        void ConnectionFailed(object requestor);

        /// <summary>Marks the connection as failed with a message, indicating that prompt should be
        /// unblocked and validation should stop</summary>
        /// <param name="requestor">The requestor</param>
        /// <param name="failMessage">A descriptive message relating to the failure encountered</param>
        /// <param name="disableIgnore">Indicates whether the option to ignore this connection should be disabled</param>
        void ConnectionFailed(object requestor, string failMessage, bool disableIgnore);

        /// <summary>Changes this connection to the specified connection state</summary>
        /// <param name="requestor">The requestor</param>
        /// <param name="stateName">The connection state to change to</param>
        /// <remarks>Certain connections only reference and use driver information.  For example, ConfigurationConnection only serializes driver configuration information, which can then be used at runtime.
        /// In these cases, calling this routine has no opportunity to affect the method to which the connection is used.</remarks>
        void ChangeToState(object requestor, string stateName);

        /// <summary>Initializes the connection with the initial state</summary>
        /// <param name="requestor">The requestor</param>
        /// <param name="initialStateName">The connection state to change to</param>
        /// <remarks>Certain connections only reference and use driver information.  For example, ConfigurationConnection only serializes driver configuration information, which can then be used at runtime.
        /// In these cases, calling this routine has no opportunity to affect the method to which the connection is used.</remarks>
        void Initialize(object requestor, string initialStateName);
        
    }
}
