using System;
using System.Collections;

using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>Enumerates the kinds of direct transitions of a connection state</summary>
    public enum DirectTransitionEnum : int
    {
        /// <summary>
        /// The values are explicit integers, so reordering or inserting members leaves each
        /// existing member's numeric value unchanged.
        /// </summary>
        ClearOnly = 0,
        ActionOnly = 1,
        SetNameOnly = 2,
        ClearThenAct = 3,
        ClearandSetName = 4,
    }

    /// <summary>A connection defined in a Test Application</summary>
    [TmComponentCategory("ConnectionInterface")]
    public interface IConnection
    {
        ConnectionStatus Status { get; }

        event ConnectionStatusChangeEventHandler StatusChanged;

        void ConnectionFailed();
        /// <summary>
        /// This overload adds a failure message and whether ignoring the connection may still be
        /// offered; the parameterless overload supplies neither.
        /// </summary>
        void ConnectionFailed(string failMessage, bool disableIgnore);
        void ConnectionValidated();
    }

    /// <summary>Service for inherited connection elements</summary>
    public interface IConnectionInheritanceService
    {
        Attribute[] GetAttributes(object domElement, System.ComponentModel.PropertyDescriptor propertyDescriptor);
        bool IsImported(object domElement);
    }

    /// <summary>Provides filters for connection elements</summary>
    public interface IFilterProvider
    {
        object ApplyFilter(ICollection collection);
        IExpressionEvaluator MakeExpression(string filter);
        bool ValidateFilter(IExpressionEvaluator filterExpression);
        string FormatAsset(string text);
        /// <summary>
        /// numberOfChanges is an out parameter, so it is assigned on every normal return; the
        /// one-argument overload reports no count.
        /// </summary>
        string FormatAsset(string text, out int numberOfChanges, bool throwException);
    }

    /// <summary>A connection element that can be filtered</summary>
    public interface IFilterableConnectionElement
    {
        string Filter { get; }
        IExpressionEvaluator GetFilterExpression(IFilterProvider filterProvider);
    }

    /// <summary>Replaces logical assets on connection paths</summary>
    public interface ILogicalAssetReplacer
    {
        bool IsLogicalAsset(string assetName);
        /// <summary>
        /// Both take a path and an end: this one yields a single name, LogicalAssetReplacements an
        /// array of them.
        /// </summary>
        string ReplaceLogicalAsset(Path path, PathEnd end);
        string[] LogicalAssetReplacements(Path path, PathEnd end);
    }

    /// <summary>Enumerates the kinds of prompts of a connection</summary>
    public enum PromptKind : int
    {
        /// <summary>
        /// None is zero, so a default-initialized PromptKind means no prompt.
        /// </summary>
        None = 0,
        Simple = 1,
        Filtered = 2,
    }
}
