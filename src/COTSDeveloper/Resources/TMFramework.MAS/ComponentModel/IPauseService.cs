using System.Threading;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// BreakCheck may arrive on a different thread from the one calling Check, such as the UI or
    /// command thread. Any request state an implementation keeps must therefore be visible across
    /// threads. Check filters requests by the PausePointKind flags Pause 1, Stop 2 and Abort 4, or
    /// All 7 for every kind.
    /// </summary>
    public interface IPauseService
    {
        /// <summary>
        /// Called by framework components/services when pause and stop requests are to honored.
        /// </summary>
        /// <param name="breakNow">If true, pause on the next call to Check, if false, allow the component / service is
        /// prepared to pause. This parameter is ignored if a previous Pause call has been made but no previous Check call
        /// recieved a break request.</param>
        /// <remarks>
        /// The thread calling BreakCheck is also not specified, and may be another thread (such as the UI or command thread) that
        /// is receiving the pause or stop request from an external source.
        /// </remarks>
        void BreakCheck(object caller, bool breakNow);

        /// <summary>
        /// Called to check if we should pause execution requests.
        /// </summary>
        /// <param name="pointKind">Which types of pauses should result in a break.</param>
        /// <param name="throwException">Throws TmPauseInvokedException if Pause requested and pointKind specifies Pause execution.</param>
        /// <returns>True if Stop should end execution, false if continuing execution is instead reconfigured.</returns>
        /// <exception cref="TmPauseInvokedException">The pause invoked a break in execution.</exception>
        /// <remarks>
        /// A pause may break execution without stopping it, if configured using SetContinue.
        /// </remarks>
        bool Check(object caller, PausePointKind pointKind, bool throwException);

        /// <summary>
        /// Same as result = Check(sender, PausePointKind.Any, true).
        /// </summary>
        void Check(object caller);

        /// <summary>
        /// Called by framework components that break operation without executing the command.
        /// </summary>
        /// <remarks>
        /// The method may optionally be implemented by instruments used with framework, so that the instrument will
        /// be recognized as paused by the OS and pause service.
        /// </remarks>
        void RegisterThread(Thread thread);
    }
}
