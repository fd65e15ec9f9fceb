using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMFramework.ComponentModel.Utility
{
    /// <summary>
    ///   This class provides a pause/resume/stop mechanism.  There is level to this class such that a pause request will not release until all
    ///   the assoicated lower level threads have responded to the pause request.  The lower level thread must continue to call the check function, this
    ///   class depends on it to determine when it has been paused.
    /// </summary>
    public class PauseProvider : IPauseService, IDisposable
    {
        #region Fields
        /// <summary>
        /// Blocks BreakCheck until Step, Stop or Abort sets it. BreakCheck resets it after waking
        /// so the next break blocks again.
        /// </summary>
        private readonly ManualResetEvent m_breakWait = new ManualResetEvent(false);
        /// <summary>
        /// Threads paused in Check wait on this. Pause resets it; ClearRequests, Resume, Stop and
        /// Abort set it.
        /// </summary>
        private readonly ManualResetEvent m_continueFromPause = new ManualResetEvent(false);
        private readonly IPauseService m_parentPauseService;
        /// <summary>
        /// Synchronized list, but Check and ThreadAcknowledged also lock its SyncRoot so that
        /// adding and CheckComplete run as one step.
        /// </summary>
        private readonly ArrayList m_threadsAcknowledged = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Registered threads; a request completes only when each one has acknowledged or is no
        /// longer alive.
        /// </summary>
        private readonly ArrayList m_threadsISupport = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// The parent thread waits on this in Check until SetRequestComplete sees every registered
        /// thread acknowledge a stop or abort.
        /// </summary>
        private readonly ManualResetEvent m_waitForParentStop = new ManualResetEvent(false);
        private bool m_aborted;
        private Thread m_parentThread;
        private bool m_paused;
        /// <summary>
        /// Holds one request at a time; Pause, Stop, Abort, ClearRequests and Resume write it under
        /// lock(this).
        /// </summary>
        private PausePointKind m_requestSemaphore;
        private bool m_stopped;
        private IComponent m_owner;
        private bool m_stepping;
        #endregion

        #region Constructors
        /// <summary>
        ///   Creates a pause provider without an owner or parent
        /// </summary>
        public PauseProvider()
        {
            m_parentPauseService = null;
        }

        /// <summary>
        ///   The Owner is for logging purposes
        /// </summary>
        /// <param name = "owner"></param>
        public PauseProvider(object owner, IPauseService parentPauseService)
        {
            // A non-null owner that is not an IComponent throws InvalidCastException here.
            m_owner = (IComponent)owner;
            m_parentPauseService = parentPauseService;
        }

        /// <summary>
        ///   The owner parameter can be for logging, or the watchdog service
        /// </summary>
        /// <param name = "owner"></param>
        public PauseProvider(object owner)
        {
            m_owner = (IComponent)owner;
            m_parentPauseService = null;
        }
        #endregion

        #region IPauseServiceOwner Members
        /// <summary>
        ///   This indicates whether all threads that need to be paused are paused.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return m_paused;
            }
        }

		/// <summary>
		///   This indicates whether all threads that need to be stopped are stopped.
		/// </summary>
		public bool IsStopped
		{
			get
			{
				return m_stopped;
			}
		}

        /// <summary>
        ///   This indicates whether all threads that need to be aborted are aborted.
        /// </summary>
        public bool IsAborted
        {
            get
            {
                return m_aborted;
            }
        }

        /// <summary>
        ///   The highest level current request.
        /// </summary>
        public PausePointKind CurrentRequest
        {
            get
            {
                return m_requestSemaphore;
            }
        }

        /// <summary>
        ///   If the current request is paused.  If this is true and CurrentRequest is pause, this object is waiting for its subordinate thread(s)
        ///   to pause or complete.
        /// </summary>
        public bool IsPauseRequested
        {
            get
            {
                return m_requestSemaphore == PausePointKind.Pause;
            }
        }

        /// <summary>
        ///   If the current request is stop.  If this is true and CurrentRequest is stop, this object is waiting for its subordinate thread(s)
        ///   to pause or complete.
        /// </summary>
        public bool IsStopRequested
        {
            get
            {
                return m_requestSemaphore == PausePointKind.Stop;
            }
        }

        /// <summary>
        ///   If the current request is abort.  If this is true and CurrentRequest is abort, this object is waiting for its subordinate thread(s)
        ///   to pause or complete.
        /// </summary>
        public bool IsAbortRequested
        {
            get
            {
                return m_requestSemaphore == PausePointKind.Abort;
            }
        }

        /// <summary>
        ///   This must be called when the top level class creates the pause service to assign a thread to monitor
        /// </summary>
        /// <param name = "thread"></param>
        public void SetParentThread(Thread thread)
        {
            m_parentThread = thread;
            // Clears every registered thread, so threads must be registered after this call.
            m_threadsISupport.Clear();
        }

        /// <summary>
        ///   Indicates whether the object should break at the next opportunity.  It would be active lower in the hierarchy, without being controlled by those
        ///   at the top level.
        /// </summary>
        public bool IsStepping
        {
            get
            {
                // Defers to the nearest PauseProvider parent, so the topmost provider's flag
                // decides. The local flag counts only at the top, or when the parent is another
                // IPauseService.
                if (m_parentPauseService != null)
                {
                    var provider = m_parentPauseService as PauseProvider;
                    if (provider != null)
                        return provider.IsStepping;
                }

                return m_stepping;
            }
            set
            {
                // Writes the local flag and every ancestor provider's flag in turn.
                m_stepping = value;

                if (m_parentPauseService != null)
                {
                    var provider = m_parentPauseService as PauseProvider;
                    if (provider != null)
                    {
                        provider.IsStepping = value;
                    }
                }
            }
        }

        /// <summary>
        /// For a break point to cause debugging using software to stop where needed,
        /// which includes moving forward in a program thru action sequences 
        /// (which includes Acquisitions) and down into the firmware a thread must exist
        /// and another thread on top of the "current" layer must be created recursively
        /// all, the way down to the firmware or Transition, and have this method called.
        /// 
        /// 22.1	Result Requirements #2
		/// 22.13	Visual Capabilities
		/// 22.14	Data Analysis
        /// </summary>
        /// <param name = "caller"></param>
        /// <param name = "breakNow"></param>
        public void BreakCheck(object caller, bool breakNow)
        {
            var configService = TmDefaultServiceProvider.GetService<IConfigurationDataService>(caller);
            if (configService == null)
                return;

            // Breakpoints are off unless the configuration returns a boolean true for this key; a
            // missing key falls back to false.
            if (!(bool)configService.GetData(caller, "Application.BreakPointsEnabled", false))
                return;
            var needParent = false;
            if (m_parentPauseService != null)
            {
                var provider = m_parentPauseService as PauseProvider;
                if (provider != null)
                {
                    // Passes the request up with this level's stepping, so only the topmost
                    // provider ever blocks.
                    provider.BreakCheck(caller, breakNow || IsStepping);
                    needParent = true;
                }
            }

            if (needParent)
                return;

            if (!breakNow && IsStepping == false)
                return;

            // Freezes the other registered threads while at the breakpoint. The calling thread is
            // skipped, because suspending itself would never reach WaitOne.
            foreach (Thread thread in m_threadsISupport)
            {
                if (Thread.CurrentThread != thread)
                    thread.Suspend();
            }

            if (BreakPointReached != null)
                BreakPointReached(caller, new EventArgs());

            // Reset right after waking so the next BreakCheck blocks until another Step, Stop or
            // Abort.
            m_breakWait.WaitOne();
            m_breakWait.Reset();

            if (BreakPointReleased != null)
                BreakPointReleased(caller, new EventArgs());

            // Resumes the same threads only after the release event has run.
            foreach (Thread thread in m_threadsISupport)
            {
                if (Thread.CurrentThread != thread)
                    thread.Resume();
            }
        }

        /// <summary>
        /// This is a versatile method for calling this service
        /// 22.1	Result Requirements #2
        /// 22.13	Visual Capabilities
        /// 22.14	Data Analysis 
        /// </summary>
        /// <param name="caller">The object that is calling this method</param>
        /// <param name="requestType">The types of requests that this method will check to see if they have
        /// been made.</param>
        /// <param name="throwException">True to throw an exception or code to return the results.</param>
        /// <returns>True to indicate a Pause, Stop, or Abort, has been issued by someone.</returns>
        public bool Check(object caller, PausePointKind requestType, bool throwException)
        {
            bool paused;
            // requestType is a mask. The branch runs only when the current request is Pause and
            // the mask includes its bits.
            if ((requestType & m_requestSemaphore) == PausePointKind.Pause)
            {
                object syncRoot = null;
                paused = false;
                try
                {
                    // The ref flag makes the finally release the lock only if it was actually
                    // taken.
                    Monitor.Enter(syncRoot = m_threadsAcknowledged.SyncRoot, ref paused);
                    m_threadsAcknowledged.Add(Thread.CurrentThread);
                    CheckComplete();
                }
                finally
                {
                    if (paused)
                    {
                        Monitor.Exit(syncRoot);
                    }
                }

                // Waits outside the lock so other threads can still acknowledge. Stop and Abort
                // set the event too, and the checks below re-read the request, so a pause released
                // by Stop continues into stop handling.
                m_continueFromPause.WaitOne();
            }

            if ((requestType & m_requestSemaphore) == PausePointKind.Stop)
            {
                object syncRoot = null;
                // Worker threads acknowledge and leave at once. The parent thread stays below
                // until every worker has acknowledged.
                if (Thread.CurrentThread != m_parentThread)
                {
                    paused = false;
                    try
                    {
                        Monitor.Enter(syncRoot = m_threadsAcknowledged.SyncRoot, ref paused);
                        m_threadsAcknowledged.Add(Thread.CurrentThread);
                        CheckComplete();
                    }
                    finally
                    {
                        if (paused)
                        {
                            Monitor.Exit(syncRoot);
                        }
                    }

                    if (throwException)
                        throw new StoppedException("Stopped");

                    return true;
                }

                {
                    paused = false;
                    try
                    {
                        Monitor.Enter(syncRoot = m_threadsAcknowledged.SyncRoot, ref paused);
                        m_threadsAcknowledged.Add(Thread.CurrentThread);
                        CheckComplete();
                    }
                    finally
                    {
                        if (paused)
                        {
                            Monitor.Exit(syncRoot);
                        }
                    }

                    // Set by SetRequestComplete. It is reset and the acknowledgements are cleared
                    // so the next request starts fresh.
                    m_waitForParentStop.WaitOne();
                    m_waitForParentStop.Reset();
                    m_threadsAcknowledged.Clear();

                    if (throwException)
                        throw new StoppedException("Stopped");

                    return true;
                }
            }

            // Same pattern as stop, raising AbortedException instead.
            if ((requestType & m_requestSemaphore) == PausePointKind.Abort)
            {
                object syncRoot = null;
                if (Thread.CurrentThread != m_parentThread)
                {
                    paused = false;
                    try
                    {
                        Monitor.Enter(syncRoot = m_threadsAcknowledged.SyncRoot, ref paused);
                        m_threadsAcknowledged.Add(Thread.CurrentThread);
                        CheckComplete();
                    }
                    finally
                    {
                        if (paused)
                        {
                            Monitor.Exit(syncRoot);
                        }
                    }

                    if (throwException)
                        throw new AbortedException("Aborted");

                    return true;
                }

                {
                    paused = false;
                    try
                    {
                        Monitor.Enter(syncRoot = m_threadsAcknowledged.SyncRoot, ref paused);
                        m_threadsAcknowledged.Add(Thread.CurrentThread);
                        CheckComplete();
                    }
                    finally
                    {
                        if (paused)
                        {
                            Monitor.Exit(syncRoot);
                        }
                    }

                    m_waitForParentStop.WaitOne();
                    m_waitForParentStop.Reset();
                    m_threadsAcknowledged.Clear();

                    if (throwException)
                        throw new AbortedException("Aborted");

                    return true;
                }
            }

            // With no local request, the parent's request is checked, so a stop issued higher up
            // reaches this thread.
            if (m_parentPauseService != null)
                return m_parentPauseService.Check(caller, requestType, throwException);

            return false;
        }

        /// <summary>
        /// This is an alternative way to call the check function which will bubble up a stop or an abort throwing either
        /// a Stopped exception or an Aborted exception.
        /// 9.5	Error Handling #3
        /// 22.1	Result Requirements #2
        /// 22.13	Visual Capabilities
        /// 22.14	Data Analysis 
        /// </summary>
        /// <param name="caller">The object that is calling this method</param>
        public void Check(object caller)
        {
            // throwException is true, so a stop or abort surfaces as an exception rather than a
            // return value.
            Check(caller, PausePointKind.All, true);
        }

        /// <summary>
        /// Required for threads NOT created using this class, so that they can play nice with it.
        /// 22.1	Result Requirements #2
        /// 22.13	Visual Capabilities
        /// 22.14	Data Analysis 
        /// </summary>
        /// <param name="thread"></param>
        public void RegisterThread(Thread thread)
        {
            // Registration propagates upward, so every ancestor provider also waits for this
            // thread.
            if (m_parentPauseService != null)
                m_parentPauseService.RegisterThread(thread);

            m_threadsISupport.Add(thread);
        }

        /// <summary>
        /// Returns a "Breaking" condition to break now into the software when the software is running, but the gui is not responding since your in the code..
        /// 22.1	Result Requirements #2
		/// 22.13	Visual Capabilities
		/// 22.14	Data Analysis
        /// </summary>
        public void Step()
        {
            var needParent = false;
            if (m_parentPauseService != null)
            {
                var provider = m_parentPauseService as PauseProvider;
                if (provider != null)
                {
                    provider.Step();
                    needParent = true;
                }
            }

            // Only the topmost provider releases m_breakWait, because only it blocks in
            // BreakCheck.
            if (!needParent)
                m_breakWait.Set();
        }

        /// <summary>
        /// Sets the Breaking condition to break into the software when the software is not running, but the next time it runs, it will break.
        /// 22.1	Result Requirements #2
        /// 22.13	Visual Capabilities
        /// 22.14	Data Analysis
        /// </summary>
        /// <param name="value"></param>
        public void SetStepping(bool value)
        {
            // Sets only the local flag; unlike the IsStepping setter, nothing reaches the parents.
            m_stepping = value;
        }

        /// <summary>
        /// A Break Point was reached
        /// 22.1	Result Requirements #2
		/// 22.13	Visual Capabilities
		/// 22.14	Data Analysis
        /// </summary>
        public event EventHandler BreakPointReached;

        /// <summary>
        /// Coming out of break point
        /// 22.1	Result Requirements #2
        /// 22.13	Visual Capabilities
		/// 22.14	Data Analysis
        /// </summary>
        public event EventHandler BreakPointReleased;
        #endregion

        #region IPauseService Members
        /// <summary>
        ///   This is an alternative way to call the check function which will bubble up a stop or an abort causing either a thrown exception (Stopped 
        ///   or Aborted) or an error code depending on the paramter throwException
        /// </summary>
        /// <param name="caller">The object that is calling this method</param>
        /// 9.5	Error Handling #3
        /// 22.1	Result Requirements #2
        /// 22.13	Visual Capabilities
        /// 22.14	Data Analysis 
        /// <param name="requestType">The types of requests that this method will check to see if they have
        /// been made.</param>
        public void Check(object caller, PausePointKind requestType)
        {
            Check(caller, requestType, true);
        }

        /// <summary>
        ///   Called to clear any requests
        /// </summary>
        public void ClearRequests()
        {
            // Unlike Resume, this needs no completed pause and leaves m_paused as it is; any
            // thread waiting in a pause is released.
            lock (this)
            {
                m_requestSemaphore = PausePointKind.None;
            }

            m_threadsAcknowledged.Clear();
            m_continueFromPause.Set();
        }

        /// <summary>
        ///   Sets the pause request for this object and all its associated working threads.
        /// </summary>
        public void Pause()
        {
            // Reset before the request is published, so a thread that sees Pause cannot pass a
            // still-set event.
            m_continueFromPause.Reset();
            lock (this)
            {
                m_requestSemaphore = PausePointKind.Pause;
            }
        }

        /// <summary>
        ///   Sets the Stop request for this object and all its associated working threads.
        /// </summary>
        public void Stop()
        {
            // Reset first so the parent thread waits for this stop rather than a stale signal.
            // Both events are set afterwards so threads blocked in a pause or a breakpoint wake
            // and see Stop.
            m_waitForParentStop.Reset();
            /*lint -e{454} */
            lock (this)
            {
                m_requestSemaphore = PausePointKind.Stop;
            }
            m_continueFromPause.Set();
            m_breakWait.Set();
	}

        /// <summary>
        ///   Sets the Abort request for this object and all its associated working threads.
        /// </summary>
        public void Abort()
        {
            // Same order as Stop, for the same reasons.
            m_waitForParentStop.Reset();
            /*lint -e{454} */
            lock (this)
            {
                m_requestSemaphore = PausePointKind.Abort;
            }
            m_continueFromPause.Set();
            m_breakWait.Set();
        }

        /// <summary>
        ///   Clears the pause request for this object and lets all its associated working threads continue.
        /// </summary>
        public void Resume()
        {
            // m_paused is set only by SetRequestComplete, so resuming a pause that is requested
            // but not yet complete throws.
            if (m_paused)
            {
                /*lint -e{454} */
                lock (this)
                {
                    m_requestSemaphore = PausePointKind.None;
                }
                m_threadsAcknowledged.Clear();
                m_paused = false;
                m_continueFromPause.Set();
            }
            else
            {
                throw new InvalidStateTransitionException(
                    string.Format(Resources.Culture, Resources.ResumeStateException));
            }
        }

        /// <summary>
        /// Called when a thread finishes and wants to inform the pause provider that the thread is done.
        /// </summary>
        /// <param name="thread"></param>
        public void ThreadCompleted(Thread thread)
        {
            // Called from CheckComplete for dead threads; an unregistered thread is ignored.
            if (m_threadsISupport.Contains(thread))
                /*lint -e{534} */
                m_threadsISupport.Remove(thread);
        }

        /// <summary>
        /// Informs the pause service that the caller has acknowledged the pause or stop request.
        /// </summary>
        public void ThreadAcknowledged(Thread thread)
        {
			/*lint -e{540} */
			object syncRoot = null;
            bool paused = false;
            try
            {
                // Same locking as Check; lets a thread acknowledge without blocking.
                Monitor.Enter(syncRoot = m_threadsAcknowledged.SyncRoot, ref paused);
                m_threadsAcknowledged.Add(thread);
                CheckComplete();
            }
            finally
            {
                if (paused)
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }

        // Used for stop, pause, and complete
        /// <summary>
        /// A pause was or is made.
        /// </summary>
        public event PauseCompleteEventHandler PauseCompleted;

        #endregion

        #region Private helper methods
        /// <summary>
        /// Runs with the m_threadsAcknowledged lock held. Registered threads that never
        /// acknowledged and are no longer alive get dropped so they cannot hold a request open.
        /// </summary>
        private void CheckComplete()
        {
            ArrayList threadsThatWereSuspended = new ArrayList();

            // Dead threads are collected first and removed afterwards, because removing from
            // m_threadsISupport during this foreach would throw.
            foreach (Thread thread in m_threadsISupport)
            {
                var found = m_threadsAcknowledged.Contains(thread);
                if (!found)
                {
                    if (!thread.IsAlive)
                    {
                        /* Wasn't found in the threads acknowledged, and 
                         * isn't alive, must be shutting down*/
                        threadsThatWereSuspended.Add(thread);
                    }
                }
            }

            /* Copy the stopped threads over to the acknowledged threads and complete*/
            foreach (Thread thread in threadsThatWereSuspended)
            {
                ThreadCompleted(thread);
            }

            // With no registered threads left, this stays true and the request completes at once.
            bool allThreadsComplete = true;

            foreach (Thread thread in m_threadsISupport)
            {
                if (!m_threadsAcknowledged.Contains(thread))
                    allThreadsComplete = false;
            }

            if (allThreadsComplete)
                SetRequestComplete();
        }

        private void SetRequestComplete()
        {
            // Each branch sets the request to None, so at most one branch runs per call.
            if ((m_requestSemaphore & PausePointKind.Pause) == PausePointKind.Pause)
            {
                m_paused = true;
                m_requestSemaphore = PausePointKind.None;
                // Pause clears acknowledgements here. For stop and abort the parent thread clears
                // them in Check after it wakes.
                m_threadsAcknowledged.Clear();

                // Handlers run on the acknowledging thread while it still holds the list lock.
                if (PauseCompleted != null)
                    PauseCompleted(this, new PauseCompleteEventArgs(PausePointKind.Pause));
            }

            if ((m_requestSemaphore & PausePointKind.Stop) == PausePointKind.Stop)
            {
                m_stopped = true;
                m_requestSemaphore = PausePointKind.None;

                if (PauseCompleted != null)
                    PauseCompleted(this, new PauseCompleteEventArgs(PausePointKind.Stop));

                // Raised after the event, so handlers finish before the parent thread leaves
                // Check.
                m_waitForParentStop.Set();
            }

            if ((m_requestSemaphore & PausePointKind.Abort) == PausePointKind.Abort)
            {
                m_aborted = true;
                m_requestSemaphore = PausePointKind.None;

                if (PauseCompleted != null)
                    PauseCompleted(this, new PauseCompleteEventArgs(PausePointKind.Abort));

                m_waitForParentStop.Set();
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Nothing needs to be released.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #endregion

    }
}
