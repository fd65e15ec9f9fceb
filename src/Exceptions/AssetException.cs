using System;
using System.Runtime.Serialization;


namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    /// <summary>
    /// Represents errors that are related to asset exceptions.  An asset is something
    /// that is used but should not have it's configuration changed.  Indigo Driver and
    /// Attributes are examples of Assets.
    /// </summary>
    /// <seealso cref="System.Exception"/>
    [Serializable()]
    public class AssetException : Agilent.TMFramework.ComponentModel.Exceptions.ServiceException
    {
        public AssetException() {}
        public AssetException(string message) : base(message) { }
        /// <summary>
        /// Keeps the original failure as InnerException, so callers that catch the asset error
        /// still see the cause.
        /// </summary>
        public AssetException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// The runtime serializer rebuilds the exception through this exact constructor signature.
        /// Without it, deserializing a serialized AssetException fails. Each derived type needs its
        /// own copy.
        /// </summary>
        protected AssetException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    

    /// <summary>
    /// The exception that is thrown when an asset's information could not be set
    /// during a TestModel.SetInformation call.
    /// </summary>
    [Serializable()]
    public class AssetInformationSetException : AssetException
    {
        public AssetInformationSetException() { }
        public AssetInformationSetException(string msg) : base(msg) { }
        public AssetInformationSetException(string msg, Exception inner) : base(msg, inner) { }

        /// <summary>
        /// Required for deserialization, for the same reason as the base constructor.
        /// </summary>
        protected AssetInformationSetException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// Represents an exception that the a DIL description can not be found.
    /// </summary>
    [Serializable()]   
    public class AssetInformationNotFoundException : AssetException
    {
        public AssetInformationNotFoundException() { }
        public AssetInformationNotFoundException(string msg) : base(msg) { }
        public AssetInformationNotFoundException(string msg, Exception inner) : base(msg, inner) { }

        /// <summary>
        /// Same deserialization constructor. Handlers that catch AssetException also catch this
        /// type.
        /// </summary>
        protected AssetInformationNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
