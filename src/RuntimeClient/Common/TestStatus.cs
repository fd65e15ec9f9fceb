using System;

using Agilent.TMDeveloper.ComponentModel.Services.Runtime;

using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{

    /// <summary>
    /// Interface for implementing a service that can be used by clients and test module components to
    /// query whether a test should pass/fail based on rules specified by the user.
    /// </summary>
    public interface ITestStatusService
    {

        /// <summary>
        /// Returns whether the specified status is defined.
        /// </summary>
        /// <param name="caller">The caller requestor</param>
        /// <param name="testStatusKey">The unique key that identifies the status to return.</param>
        /// <returns>True if the status is defined.</returns>
        bool IsStatusDefined(object caller, string testStatusKey);

        /// <summary>
        /// Returns the current status of the specified test with the provided key
        /// </summary>
        /// <param name="caller">The caller requestor</param>
        /// <param name="testStatusKey">The unique key that identifies the status to return.</param>
        /// <returns>An <see cref="Agilent.TMFramework.ComponentModel.Outcome"/> that represents the current state of the test.</returns>
        Outcome GetStatus(object caller, string testStatusKey);

        /// <summary>
        /// Sets the current status of the specified test with the provided key
        /// </summary>
        /// <param name="caller">The caller requestor</param>
        /// <param name="testStatusKey">The unique key that identifies the status to return.</param>
        /// <param name="status">The new status to be updated</param>
        void SetStatus(object caller, string testStatusKey, Outcome status);

        /// <summary>
        /// Clears the status for the specified status key.
        /// </summary>
        /// <param name="caller">The caller requestor</param>
        /// <param name="testStatusKey">The unique key that identifies the status to return.</param>
        /// <param name="clearSubstatuses">Determines whether the substatuses are also cleared.</param>
        void ClearStatus(object caller, string testStatusKey, bool clearSubstatuses);

        /// <summary>
        /// Determines whether the specified requestor status implementation should update to 'Fail'.
        /// </summary>
        /// <param name="requestor">The requestor for this check.</param>
        /// <param name="description">A description of the failure.</param>
        /// <param name="retry">Whether this failure condition may be remedied through retry and therefore cannot yet be true.</param>
        /// <returns></returns>
        bool CheckOnFail(object requestor, object description, bool retry);

        /// <summary>
        /// Determines whether the specified requestor status implementation should update to 'Error'.
        /// </summary>
        /// <param name="requestor">The requestor for this check.</param>
        /// <param name="exception">The exception representing the error condition.</param>
        /// <param name="retry">Whether this error condition may be remedied through retry and therefore cannot yet be true.</param>
        /// <returns></returns>
        bool CheckOnError(object requestor, Exception exception, bool retry);

        /// <summary>
        /// Determines whether the specified requestor status implementation should update to 'Fail'.
        /// </summary>
        /// <param name="requestor">The requestor for this check.</param>
        /// <returns></returns>
        bool CheckOnFail(object requestor);
    }
}

namespace Agilent.TMDeveloper.ComponentModel.Services.Runtime
{
    /// <summary>
    /// Delegate for the event handler called whenever test status changes
    /// </summary>
    /// <param name="caller">The object that called the method that raised the event.</param>
    /// <param name="args">TestStatusChangedEventArgs</param>
    public delegate void TestStatusChangedHandler(object caller, TestStatusChangedEventArgs args);

}
