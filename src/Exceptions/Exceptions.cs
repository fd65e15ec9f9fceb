using System;
using Agilent.TMFramework.ComponentModel;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when no asset resource could be acquired using the current criteria.
    /// </summary>
    [Serializable]
    public class AssetResourceAcquisitionException : AssetException
    {
        /// <summary>
        /// The protected (SerializationInfo, StreamingContext) constructor is what the runtime
        /// calls to rebuild a Serializable exception, for example when it crosses an AppDomain or
        /// remoting boundary. Each serializable class in this file keeps one for that reason.
        /// </summary>
        protected AssetResourceAcquisitionException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public AssetResourceAcquisitionException() : base() { }

        public AssetResourceAcquisitionException(string message) : base(message) { }

        public AssetResourceAcquisitionException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when any operation has failed for some physical reason (e.g. missing file).
    /// </summary>
    [Serializable]
    public class InvalidAssetException  : AssetException
    {
        /// <summary>
        /// Shares AssetException as its base with AssetResourceAcquisitionException, so a handler
        /// for AssetException catches both.
        /// </summary>
        protected InvalidAssetException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InvalidAssetException() : base() { }

        public InvalidAssetException(string message) : base(message) { }

        public InvalidAssetException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when a system level error occurs during the operation of
    /// the TestMine data monitoring and analysis component.
    /// </summary>
    [Serializable]
    public class DataComponentException : TmException
    {
        /// <summary>
        /// Base for the data component exceptions in this file. Catching it also catches the
        /// serialization, not-found, table lookup, result-not-found and property-not-set
        /// exceptions.
        /// </summary>
        protected DataComponentException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public DataComponentException()
            : base()
        { }

        public DataComponentException( string msg )
            : base( msg )
        { }

        public DataComponentException( string msg, Exception inner )
            : base( msg, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when a an exception occurs during serializing or deserializing
    /// data managed by the data component.
    /// </summary>
    [Serializable]
    public class DataComponentSerializationException : DataComponentException
    {
        /// <summary>
        /// Location and Request are held as object and shown through their string form in Message.
        /// When null, they are left out.
        /// </summary>
        private object m_Location;
        private object m_Request;
        /// <summary>
        /// -1 is the "not known" value that Message checks for. Constructors without line arguments
        /// leave both fields at -1.
        /// </summary>
        private int m_LineNumber = -1;
        private int m_LinePosition = -1;

        protected DataComponentSerializationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public DataComponentSerializationException()
            : base()
        { }

        public DataComponentSerializationException( string msg )
            : base( msg )
        { }

        public DataComponentSerializationException( string msg, Exception inner )
            : base( msg, inner )
        { }

        /// <summary>
        /// Wraps an inner exception with an empty message. Location, Request and line info set
        /// afterwards supply the readable context in Message.
        /// </summary>
        public DataComponentSerializationException(Exception inner)
            : base(string.Empty, inner)
        { }

        /// <summary>
        /// Callers can pass -1 for either value to leave it out of Message.
        /// </summary>
        public DataComponentSerializationException( int lineNumber, int linePosition, string msg )
            : base( msg )
        {
            this.m_LineNumber = lineNumber;
            this.m_LinePosition = linePosition;
        }

        public DataComponentSerializationException( int lineNumber, int linePosition, string msg, Exception inner )
            : base( msg, inner )
        {
            this.m_LineNumber = lineNumber;
            this.m_LinePosition = linePosition;
        }

        public override string Message
        {
            get
            {
                string message = base.Message;
                string strLineInfo = string.Empty;

                // -1 marks an unknown line. With it, neither line nor position appears, even when
                // LinePosition is set.
                if(m_LineNumber != -1)
                {
                    strLineInfo += string.Format( "line {0}", m_LineNumber );

                    // Position is reported only as a detail of a known line.
                    if(m_LinePosition != -1)
                    {
                        strLineInfo += string.Format( ", position {0}", m_LinePosition );
                    }
                }

                if(m_Location != null)
                {
                    // " of" joins line info and location only when line info came first. Otherwise
                    // the location follows the wrapper text directly.
                    if(strLineInfo != string.Empty) strLineInfo += " of";
                    strLineInfo += string.Format( " {0}", m_Location );
                }
                // The "Error occurred at" wrapper is added only when there is a line or location
                // to report. An exception with neither keeps the base message plus any Request
                // text.
                if(strLineInfo != string.Empty)
                {
                    strLineInfo = " Error occurred at " + strLineInfo + ". ";
                }

                // Request text always goes before the location text, whatever order the properties
                // were set in.
                if(m_Request != null)
                {
                    message += " Error while processing " + m_Request;
                }

                message += strLineInfo;

                return message;
            }
        }

        /// <summary>
        /// Setting LineNumber, LinePosition, Location or Request after construction changes
        /// Message, since Message is rebuilt on each read.
        /// </summary>
        public int LineNumber
        {
            get { return this.m_LineNumber; }
            set { this.m_LineNumber = value; }
        }

        public int LinePosition
        {
            get { return this.m_LinePosition; }
            set { this.m_LinePosition = value; }
        }

        public object Location
        {
            get { return this.m_Location; }
            set { this.m_Location = value; }
        }

        public object Request
        {
            get { return this.m_Request; }
            set { this.m_Request = value; }
        }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when a piece of data could not be found using the specified
    /// criteria.
    /// </summary>
    /// <remarks>
    /// This class has been forcably marked as obsolete
    /// (causing a compile error), forcing
    /// developers to update their code.
    /// </remarks>
    [Obsolete("Use Agilent.TMDeveloper.ComponentModel.Exceptions.DataComponentNotFoundException instead.", true)]
    public class DataComponentNotFound : DataComponentException
    {
        /// <summary>
        /// The Obsolete attribute has error set to true, so any reference to this type fails to
        /// compile; DataComponentNotFoundException takes its place. Unlike its siblings, this type
        /// is not marked Serializable.
        /// </summary>
        public DataComponentNotFound()
            : base()
        { }
    }

    /// <summary>
    /// Exception which occurs when the data component is unable to find a piece of data using 
    /// the information in the request.
    /// </summary>
    [Serializable]
    public class DataComponentNotFoundException : DataComponentException
    {
        /// <summary>
        /// This Request is separate from DataComponentSerializationException.Request. The two types
        /// share only DataComponentException as a base.
        /// </summary>
        object m_Request;

        protected DataComponentNotFoundException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public DataComponentNotFoundException()
            : base()
        { }

        public DataComponentNotFoundException( string msg )
            : base( msg )
        { }

        public DataComponentNotFoundException( string msg, object request )
            : base( msg )
        {
            // Goes through the property, while the constructor below sets the field directly; both
            // end in m_Request.
            this.Request = request;
        }

        public DataComponentNotFoundException( string msg, Exception inner, object request )
            : base( msg, inner )
        {
            this.m_Request = request;
        }

        /// <summary>
        /// Appends the request to the base message with no separator. For example, "Not found."
        /// with request "R1" gives "Not found.Error while processing request: R1". A null Request
        /// leaves the base message unchanged.
        /// </summary>
        public override string Message
        {
            get
            {
                string message = base.Message;

                if(m_Request != null)
                {
                    message += "Error while processing request: " + m_Request;
                }
                return message;
            }
        }

        public object Request
        {
            get { return m_Request; }
            set { m_Request = value; }
        }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when an component management system level error occurs
    /// during the operation of the TestMine component management system.
    /// </summary>
    [Serializable]
    public class ComponentServiceException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        /// <summary>
        /// Derives from ServiceException. ComponentNotFoundException narrows it, so a handler for
        /// this type also catches that one.
        /// </summary>
        protected ComponentServiceException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ComponentServiceException()
            : base()
        { }

        public ComponentServiceException( string message )
            : base( message )
        { }

        public ComponentServiceException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when the component manager was unable to manage a component
    /// with the specified criteria.
    /// </summary>
    [Serializable]
    public class ComponentNotFoundException : ComponentServiceException
    {
        protected ComponentNotFoundException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ComponentNotFoundException()
            : base()
        { }

        public ComponentNotFoundException( string message )
            : base( message )
        { }

        public ComponentNotFoundException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when an error occurs while accessing configuration data
    /// (e.g. during serialization or deserialization).
    /// </summary>
    [Serializable]
    public class ConfigurationDataAccessException : TMFramework.ComponentModel.Exceptions.ConfigurationDataException
    {
        /// <summary>
        /// This class and ConfigurationDataSerializationException are siblings under
        /// ConfigurationDataException, so neither one's handler catches the other.
        /// </summary>
        protected ConfigurationDataAccessException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ConfigurationDataAccessException()
            : base()
        { }

        public ConfigurationDataAccessException( string message )
            : base( message )
        { }

        public ConfigurationDataAccessException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when an error occurs while serializing or deserializing configuration data.
    /// </summary>
    [Serializable]
    public class ConfigurationDataSerializationException : TMFramework.ComponentModel.Exceptions.ConfigurationDataException
    {
        protected ConfigurationDataSerializationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ConfigurationDataSerializationException()
            : base()
        { }

        public ConfigurationDataSerializationException( string message )
            : base( message )
        { }

        public ConfigurationDataSerializationException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a connection context encounters a problem.
    /// </summary>
    [Serializable]
    public class ConnectionException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        /// <summary>
        /// Base of the connection exceptions below. A handler for ConnectionException catches
        /// acquisition, transition, not-established, state and max-tries failures.
        /// </summary>
        protected ConnectionException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ConnectionException()
            : base()
        { }

        public ConnectionException( string message )
            : base( message )
        { }

        public ConnectionException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a service request is made to a connection resource and the service
    /// uses a strategy to acquire the resource, but no resource could be acquired using the specified strategy.
    /// </summary>
    [Serializable]
    public class ConnectionResourceAcquisitionException : ConnectionException
    {
        protected ConnectionResourceAcquisitionException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ConnectionResourceAcquisitionException()
            : base()
        { }

        public ConnectionResourceAcquisitionException( string message )
            : base( message )
        { }

        public ConnectionResourceAcquisitionException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a connection is requested to be put into a state where it is not
    /// allowed per the life cycle definition of the connection.
    /// </summary>
    [Serializable]
    public class ConnectionInvalidTransitionException : ConnectionException
    {
        protected ConnectionInvalidTransitionException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ConnectionInvalidTransitionException()
            : base()
        { }

        public ConnectionInvalidTransitionException( string message )
            : base( message )
        { }

        public ConnectionInvalidTransitionException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a connection is requested to be established (e.g. open a session), and
    /// an exception is caught and rethrown as this exception.
    /// </summary>
    [Serializable]
    public class ConnectionNotEstablishedException : ConnectionException
    {
        protected ConnectionNotEstablishedException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ConnectionNotEstablishedException()
            : base()
        { }

        public ConnectionNotEstablishedException( string message )
            : base( message )
        { }

        public ConnectionNotEstablishedException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a connection encounters a problem with its state.
    /// </summary>
    [Serializable]
    public class ConnectionStateException : ConnectionException
    {
        protected ConnectionStateException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ConnectionStateException()
            : base()
        { }

        public ConnectionStateException( string message )
            : base( message )
        { }

        public ConnectionStateException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// A connection manager's strategy failed to open an instrument connection after repeatedly
    /// trying to do so.
    /// </summary>
    [Serializable]
    public class MaxTriesException : ConnectionException
    {
        protected MaxTriesException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public MaxTriesException()
            : base()
        { }

        public MaxTriesException( string message )
            : base( message )
        { }

        public MaxTriesException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when an instrument session encounters a problem.
    /// </summary>
    [Serializable]
    public class InstrumentException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        /// <summary>
        /// Base of the instrument exceptions below, covering driver instantiation, session open,
        /// driver type, IVI-COM, timeout, session configuration, acquisition and adapter failures.
        /// </summary>
        protected InstrumentException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentException()
            : base()
        { }

        public InstrumentException( string message )
            : base( message )
        { }

        public InstrumentException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when an operation cannot be performed due to a problem opening an equipment configuration file or loading it
    /// into memory.
    /// </summary>
    [Serializable]
    public class EquipmentConfigurationFileException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        /// <summary>
        /// Starts as an empty string, so Path is non-null unless a caller sets it to null.
        /// </summary>
        private string m_Path = string.Empty;

        protected EquipmentConfigurationFileException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public EquipmentConfigurationFileException()
            : base()
        { }

        public EquipmentConfigurationFileException( string msg )
            : base( msg )
        { }

        public EquipmentConfigurationFileException( string msg, Exception inner )
            : base( msg, inner )
        { }

        /// <summary>
        /// Set by the thrower after construction; no constructor takes a path.
        /// </summary>
        public string Path
        {
            get { return this.m_Path; }
            set { this.m_Path = value; }
        }

        /// <summary>
        /// Adds Path under the key "m_Path" before the base data. That key is what a reader looks
        /// up, so it must stay stable. The base call is needed, or the base exception state is not
        /// written.
        /// </summary>
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            info.AddValue( "m_Path", this.m_Path, typeof( string ) );
            base.GetObjectData( info, context );
        }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when an operation cannot be performed due to a problem accessing an equipment configuration file.
    /// </summary>
    [Serializable]
    public class EquipmentConfigurationFileAccessException : EquipmentConfigurationFileException
    {
        /// <summary>
        /// Derives from EquipmentConfigurationFileException, so it carries the Path property and
        /// its serialized value.
        /// </summary>
        protected EquipmentConfigurationFileAccessException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public EquipmentConfigurationFileAccessException() : base() { }

        public EquipmentConfigurationFileAccessException(string msg) : base(msg) { }

        public EquipmentConfigurationFileAccessException(string msg, Exception inner) : base(msg, inner) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when an equipment configuration file does not exist at the path (Path property) requested.
    /// </summary>
    [Serializable]
    public class EquipmentConfigurationFileNotFoundException : EquipmentConfigurationFileException
    {
        /// <summary>
        /// Derives from EquipmentConfigurationFileException, so Path is available to report the
        /// missing location.
        /// </summary>
        protected EquipmentConfigurationFileNotFoundException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public EquipmentConfigurationFileNotFoundException() : base() { }

        public EquipmentConfigurationFileNotFoundException( string msg ) : base( msg ) { }

        public EquipmentConfigurationFileNotFoundException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the TestMine Instrument component was unable to load the driver for an instrument.
    /// </summary>
    [Serializable]
    public class InstrumentDriverInstantiationException : InstrumentException
    {
        protected InstrumentDriverInstantiationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentDriverInstantiationException() : base() { }

        public InstrumentDriverInstantiationException( string msg ) : base( msg ) { }

        public InstrumentDriverInstantiationException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when an instrument encounters a problem opening an application layer driver session.
    /// </summary>
    [Serializable]
    public class InstrumentSessionOpenException : InstrumentException
    {
        protected InstrumentSessionOpenException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentSessionOpenException()
            : base()
        { }

        public InstrumentSessionOpenException( string message )
            : base( message )
        { }

        public InstrumentSessionOpenException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the TestMine Instrument component encountered a problem with the driver type
    /// of a driver session.
    /// </summary>
    [Serializable]
    public class InstrumentDriverTypeException : InstrumentException
    {
        protected InstrumentDriverTypeException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentDriverTypeException() : base() { }

        public InstrumentDriverTypeException( string message ) : base( message ) { }

        public InstrumentDriverTypeException( string message, Exception inner ) : base( message, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when an IVI-COM instrument driver reports an error; a COM error code
    /// of the inner exception is kept in ErrorCode.
    /// </summary>
    [Serializable]
    public class InstrumentIviComDriverException : InstrumentException
    {
        /// <summary>
        /// Stays 0 unless set by the constructor taking an inner exception or through the property.
        /// </summary>
        private int m_ErrorCode;

        protected InstrumentIviComDriverException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentIviComDriverException()
            : base()
        { }

        public InstrumentIviComDriverException( string message )
            : base( message )
        { }

        /// <summary>
        /// ErrorCode is filled only when inner is a COMException, from its HRESULT. Any other inner
        /// exception, null included, leaves ErrorCode at 0.
        /// </summary>
        public InstrumentIviComDriverException( string message, Exception inner )
            : base( message, inner )
        {
            // "as" yields null for a non-COM or null inner, so no cast exception can come from
            // here.
            System.Runtime.InteropServices.COMException comex = inner as System.Runtime.InteropServices.COMException;
            if(comex != null)
                this.ErrorCode = comex.ErrorCode;
        }

        public int ErrorCode
        {
            get { return this.m_ErrorCode; }
            set { this.m_ErrorCode = value; }
        }

        /// <summary>
        /// Adds ErrorCode under the name "m_ErrorCode", then lets the base add its own data. That
        /// name is the key any reader must use, so renaming it changes the serialized form.
        /// </summary>
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            info.AddValue( "m_ErrorCode", this.m_ErrorCode, typeof( int ) );
            base.GetObjectData( info, context );
        }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when an instrument encounters a timeout while waiting for a session
    /// to open.
    /// </summary>
    [Serializable]
    public class InstrumentTimeoutException : InstrumentException
    {
        protected InstrumentTimeoutException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentTimeoutException()
            : base()
        { }

        public InstrumentTimeoutException( string message )
            : base( message )
        { }

        public InstrumentTimeoutException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Indicates that a session configuration was not found.
    /// </summary>
    [Serializable]
    public class SessionConfigurationNotFoundException : InstrumentException
    {
        protected SessionConfigurationNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public SessionConfigurationNotFoundException() : base() { }

        public SessionConfigurationNotFoundException(string message) : base(message) { }

        public SessionConfigurationNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when a service request is made to a connection resource and the service
    /// uses a strategy to acquire the resource, but no resource could be acquired using the specified strategy.
    /// </summary>
    [Serializable]
    public class InstrumentResourceAcquisitionException : InstrumentException
    {
        protected InstrumentResourceAcquisitionException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentResourceAcquisitionException() : base() { }

        public InstrumentResourceAcquisitionException( string message ) : base( message ) { }

        public InstrumentResourceAcquisitionException( string message, Exception inner ) : base( message, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the TestMine Instrument component encountered a problem with a driver technoloy adapter.
    /// </summary>
    [Serializable]
    public class InstrumentDriverTechnologyAdapterException : InstrumentException
    {
        protected InstrumentDriverTechnologyAdapterException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public InstrumentDriverTechnologyAdapterException() : base() { }

        public InstrumentDriverTechnologyAdapterException( string message ) : base( message ) { }

        public InstrumentDriverTechnologyAdapterException( string message, Exception inner ) : base( message, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when a session configuration has specified a driver type for which a driver 
    /// is not currently configured in the instrument model.
    /// </summary>
    [Serializable]
    public class SessionConfigurationSpecifiedDriverTypeException : InstrumentException
    {
        protected SessionConfigurationSpecifiedDriverTypeException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public SessionConfigurationSpecifiedDriverTypeException() : base() { }

        public SessionConfigurationSpecifiedDriverTypeException( string message ) : base( message ) { }

        public SessionConfigurationSpecifiedDriverTypeException( string message, Exception inner ) : base( message, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the data monitor and analysis subsystem encounters a system level problem.
    /// </summary>
    [Serializable]
    public class ResultsException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        /// <summary>
        /// Base for the results exceptions: serialization, XML serialization, field path and
        /// location.
        /// </summary>
        protected ResultsException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ResultsException()
            : base()
        { }

        public ResultsException( string message )
            : base( message )
        { }

        public ResultsException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the subsystem encountered a problem trying to serialize or deserialize test results.
    /// </summary>
    [Serializable]
    public class ResultsSerializationException : ResultsException
    {
        /// <summary>
        /// ResultsXmlSerializationException derives from this, so handlers for it also receive XML
        /// failures.
        /// </summary>
        protected ResultsSerializationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ResultsSerializationException() : base() { }

        public ResultsSerializationException( string msg ) : base( msg ) { }

        public ResultsSerializationException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the subsystem encountered a problem trying to serialize or deserialize test results
    /// using XML.
    /// </summary>
    [Serializable]
    public class ResultsXmlSerializationException : ResultsSerializationException
    {
        /// <summary>
        /// Defaults to 0, and nothing in this class treats 0 as "unknown".
        /// </summary>
        private int m_LineNumber;
        private int m_LinePosition;

        protected ResultsXmlSerializationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ResultsXmlSerializationException() : base() { }

        public ResultsXmlSerializationException( string msg ) : base( msg ) { }

        public ResultsXmlSerializationException( string msg, Exception inner ) : base( msg, inner ){}

        /// <summary>
        /// Indicates the offending line number in the XML document.
        /// </summary>
        public int LineNumber
        {
            get { return this.m_LineNumber; }
            set { this.m_LineNumber = value ; }
        }

        /// <summary>
        /// Indicates the offending character position in the XML document.
        /// </summary>
        public int LinePosition
        {
            get { return this.m_LinePosition; }
            set { this.m_LinePosition = value; }
        }

        /// <summary>
        /// Both positions are stored under their field names. Unlike in
        /// DataComponentSerializationException, an unset value here is 0, not -1.
        /// </summary>
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            info.AddValue( "m_LineNumber", this.m_LineNumber, typeof( int ) );
            info.AddValue( "m_LinePosition", this.m_LinePosition, typeof( int ) );
            base.GetObjectData( info, context );
        }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which is thrown when a lookup key fails and the iterator could not be updated.
    /// </summary>
    [Serializable]
    public class FieldPathException : ResultsException
    {
        protected FieldPathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public FieldPathException()
            : base()
        { }

        public FieldPathException(string msg)
            : base(msg)
        { }

        public FieldPathException(string msg, Exception inner)
            : base(msg, inner)
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when test results are stored in more than one location and data was
    /// requested without specifying a location.
    /// </summary>
    [Serializable]
    public class ResultsLocationException : ResultsException
    {
        protected ResultsLocationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ResultsLocationException()
            : base()
        { }

        public ResultsLocationException( string message )
            : base( message )
        { }

        public ResultsLocationException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the logging subsystem encounters an error.
    /// </summary>
    [Serializable]
    public class LoggingException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        /// <summary>
        /// Base of the logging file-not-found and logging serialization exceptions.
        /// </summary>
        protected LoggingException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public LoggingException() : base() { }

        public LoggingException( string msg ) : base( msg ) { }

        public LoggingException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the log file for a particular log type cannot be found.
    /// </summary>
    [Serializable]
    public class LoggingFileNotFoundException : LoggingException
    {
        protected LoggingFileNotFoundException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public LoggingFileNotFoundException() : base() { }

        public LoggingFileNotFoundException( string msg ) : base( msg ) { }

        public LoggingFileNotFoundException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the logging subsystem encounters an exception serializing to or from
    /// a log file.
    /// </summary>
    [Serializable]
    public class LoggingSerializationException : LoggingException
    {
        protected LoggingSerializationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public LoggingSerializationException() : base() { }

        public LoggingSerializationException( string msg ) : base( msg ) { }

        public LoggingSerializationException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when an incompatibility occurs while trying to acquire
    /// an asset using a model.
    /// </summary>
    [Serializable]
    public class IncompatibleTypeException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        protected IncompatibleTypeException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public IncompatibleTypeException()
            : base()
        { }

        public IncompatibleTypeException( string message )
            : base( message )
        { }

        public IncompatibleTypeException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a new DataTable cannot be added to a TmTableCollection due to over-
    /// shadowed by base class.
    /// </summary>
    [Serializable]
    public class DuplicateException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        protected DuplicateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public DuplicateException()
            : base()
        { }

        public DuplicateException(string message)
            : base(message)
        { }

        public DuplicateException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which occurs when an specified column is not found in a specified table.
    /// </summary>
    [Serializable]
    public class DataTableLookupException : DataComponentException
    {
        protected DataTableLookupException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public DataTableLookupException()
            : base()
        { }

        public DataTableLookupException( string msg )
            : base( msg )
        { }

        public DataTableLookupException( string msg, Exception inner )
            : base( msg, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the results info component encounters a system error.
    /// </summary>
    [Serializable]
    public class ResultsInfoTrackingException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        protected ResultsInfoTrackingException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ResultsInfoTrackingException() : base() { }

        public ResultsInfoTrackingException( string msg ) : base( msg ) { }

        public ResultsInfoTrackingException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the results info component attempts to find the assembly version number of an Agilent component
    /// component.
    /// </summary>
    [Serializable]
    public class MissingAssemblyVersionException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        protected MissingAssemblyVersionException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public MissingAssemblyVersionException() : base() { }

        public MissingAssemblyVersionException( string msg ) : base( msg ) { }

        public MissingAssemblyVersionException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the application is missing a TestMine for .NET entry in the Windows registry.
    /// </summary>
    [Serializable]
    public class MissingRegistryEntryException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        protected MissingRegistryEntryException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public MissingRegistryEntryException() : base() { }

        public MissingRegistryEntryException( string msg ) : base( msg ) { }

        public MissingRegistryEntryException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the object management subsystem in Results encounters a problem compiling an expression into a parser tree.
    /// </summary>
    [Serializable]
    public class ExpressionCompilationException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        protected ExpressionCompilationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ExpressionCompilationException() : base() { }

        public ExpressionCompilationException( string msg ) : base( msg ) { }

        public ExpressionCompilationException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Called when the object management subsystem in Results encounters a problem evaluating an expression.
    /// </summary>
    [Serializable]
    public class ExpressionEvaluationException : TMFramework.ComponentModel.Exceptions.ServiceException
    {
        protected ExpressionEvaluationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public ExpressionEvaluationException() : base() { }

        public ExpressionEvaluationException( string msg ) : base( msg ) { }

        public ExpressionEvaluationException( string msg, Exception inner ) : base( msg, inner ) { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a measurement encounters a problem.
    /// </summary>
    [Serializable]
    public class MeasurementException : TMFramework.ComponentModel.TmException
    {
        /// <summary>
        /// Derives from TmException directly rather than from ServiceException like most exceptions
        /// here. The measurement exceptions below all derive from it.
        /// </summary>
        protected MeasurementException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public MeasurementException()
            : base()
        { }

        public MeasurementException( string message )
            : base( message )
        { }

        public MeasurementException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the measurement source was unable to attain its specified output level.
    /// </summary>
    [Serializable]
    public class SignalUnleveledException : MeasurementException
    {
        protected SignalUnleveledException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public SignalUnleveledException()
            : base()
        { }

        public SignalUnleveledException( string message )
            : base( message )
        { }

        public SignalUnleveledException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the device under test was unable to be calibrated.
    /// </summary>
    [Serializable]
    public class OutOfAdjustmentException : MeasurementException
    {
        protected OutOfAdjustmentException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public OutOfAdjustmentException()
            : base()
        { }

        public OutOfAdjustmentException( string message )
            : base( message )
        { }

        public OutOfAdjustmentException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a signal fails to attain its specified output level.
    /// </summary>
    [Serializable]
    public class CouldNotConvergeException : MeasurementException
    {
        protected CouldNotConvergeException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public CouldNotConvergeException()
            : base()
        { }

        public CouldNotConvergeException( string message )
            : base( message )
        { }

        public CouldNotConvergeException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a signal fails to settle out.
    /// </summary>
    [Serializable]
    public class SignalUnsettledException : MeasurementException
    {
        protected SignalUnsettledException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public SignalUnsettledException()
            : base()
        { }

        public SignalUnsettledException( string message )
            : base( message )
        { }

        public SignalUnsettledException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when TestMine sweep component suffers from the
    /// failure of a point during a measurement and the failure policy was set to PolicyOptions.AbortSweep.
    /// </summary>
    [Serializable]
    public class PointFailureException : MeasurementException
    {
        protected PointFailureException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public PointFailureException()
            : base()
        { }

        public PointFailureException( string message )
            : base( message )
        { }

        public PointFailureException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a measurement result or input is out of the range specified by the specification limits.
    /// </summary>
    [Serializable]
    public class SpecificationOutOfRangeException : MeasurementException
    {
        protected SpecificationOutOfRangeException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public SpecificationOutOfRangeException()
            : base()
        { }

        public SpecificationOutOfRangeException( string message )
            : base( message )
        { }

        public SpecificationOutOfRangeException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a measurement result or input is out of the range specified by a custom component.
    /// </summary>
    [Serializable]
    public class MeasurementOutOfRangeException : MeasurementException
    {
        protected MeasurementOutOfRangeException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        { }

        public MeasurementOutOfRangeException()
            : base()
        { }

        public MeasurementOutOfRangeException( string message )
            : base( message )
        { }

        public MeasurementOutOfRangeException( string message, Exception inner )
            : base( message, inner )
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which is thrown when a result was not found in the specified table based on the
    /// given keys.
    /// </summary>
    [Serializable]
    public class ResultNotFoundException : DataComponentException
    {
        protected ResultNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public ResultNotFoundException()
            : base()
        { }

        public ResultNotFoundException(string message)
            : base(message)
        { }

        public ResultNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Exception which is thrown when a property has not been set.
    /// </summary>
    [Serializable]
    public class PropertyNotSetException : DataComponentException
    {
        protected PropertyNotSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public PropertyNotSetException()
            : base()
        { }

        public PropertyNotSetException(string message)
            : base(message)
        { }

        public PropertyNotSetException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
