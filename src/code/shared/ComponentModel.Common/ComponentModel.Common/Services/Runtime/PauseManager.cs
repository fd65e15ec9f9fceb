using System;
using System.Threading;
using Agilent.TMFramework.ComponentModel.Utility;
using System.ComponentModel.Design;
using Agilent.TMFramework.ComponentModel.Services.Utility;

namespace Agilent.TMFramework.ComponentModel.Services.Runtime
{
    /// <summary>
    /// Provides an implementation of IPauseService.
    /// </summary>
    public class PauseManager : TmServiceComponent, IPauseService
    {

        #region Fields

        /// <summary>
        /// The provider holds all the state. This class only forwards to it, so every flag, request
        /// and event reflects the provider's view.
        /// </summary>
        private readonly PauseProvider m_pauseProvider;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the PauseManager, using the shared, test executive wide TmServiceContainer.
        /// </summary>
        public PauseManager()
        {

            // The provider must exist before AddService publishes this instance. Otherwise a
            // component that pulls the service from the container could reach a null provider.
            m_pauseProvider = new PauseProvider(this);

            // Add this instance to the service container, so that it
            // becomes a runtime service for users. We also add this
            // instance under the class name of this class (PauseManager) 
            // so that system components (the executive) know when they
            // need to load this class and use it for their bookkeeping
            // purposes. Note that both can exist at the same time.
            if (ServiceContainer != null)
            {
                // Registration is skipped when there is no container. The instance then works only
                // through direct references.
                ServiceContainer.AddService(typeof(IPauseService), this);
                ServiceContainer.AddService(typeof(PauseManager), this);
            }

        }

        /// <summary>
        /// Creates a new instance of the PauseManager, using the specificed TmServiceContainer.
        /// </summary>
        /// <param name="serviceContainer">A parent container.</param>
        public PauseManager(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {

            // This follows the same order as the parameterless constructor: provider first, then
            // registration in the container the base class exposes.
            m_pauseProvider = new PauseProvider(this);

            // Add this instance to the service container, so that it
            // becomes a runtime service for users. We also add this
            // instance under the class name of this class (PauseManager) 
            // so that system components (the executive) know when they
            // need to load this class and use it for their bookkeeping
            // purposes. Note that both can exist at the same time.
            if (ServiceContainer != null)
            {
                ServiceContainer.AddService(typeof(IPauseService), this);
                ServiceContainer.AddService(typeof(PauseManager), this);
            }

        }

        #endregion

        #region Properties

        /// <summary>
        /// Indicates if a test thread has indicated that it has honored a pause.
        /// </summary>
        /// <returns>True if all test threads are paused.</returns>
        public bool IsPaused
        {
            // These report completed requests. The Is*Requested properties below turn false once
            // the matching request has completed.
            get { return m_pauseProvider.IsPaused; }
        }

        /// <summary>
        /// Indicates if a test thread has indicated that it has honored a stop.
        /// </summary>
        /// <returns>True if all test threads are stopped.</returns>
        public bool IsStopped
        {
            get { return m_pauseProvider.IsStopped; }
        }

        /// <summary>
        /// Indicates if a test thread has indicated that it has honored an abort.
        /// </summary>
        /// <returns>True if all test threads are aborted.</returns>
        public bool IsAborted
        {
            get { return m_pauseProvider.IsAborted; }
        }

        /// <summary>
        /// Returns the current type of request.
        /// </summary>
        /// <returns></returns>
        public PausePointKind CurrentRequest
        {
            get { return m_pauseProvider.CurrentRequest; }
        }

        /// <summary>
        /// Indicates if the executive is in the process of requesting a thread to pause.
        /// </summary>
        /// <remarks>If a pause has already been completed, this property will return false.</remarks>
        public bool IsPauseRequested
        {
            get { return m_pauseProvider.IsPauseRequested; }
        }

        /// <summary>
        /// Indicates if the executive is in the process of requesting a thread to stop.
        /// </summary>
        /// <remarks>If a stop has already been completed, this property will return false.</remarks>
        public bool IsStopRequested
        {
            get { return m_pauseProvider.IsStopRequested; }
        }

        /// <summary>
        /// Indicates if the executive is in the process of requesting a thread to abort.
        /// </summary>
        /// <remarks>If an abort has already been completed, this property will return false.</remarks>
        public bool IsAbortRequested
        {
            get { return m_pauseProvider.IsAbortRequested; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Associates the parent thread of an asynchronous thread with the asynchronous thread for use in thread accounting.
        /// </summary>
        /// <param name="thread">The parent thread.</param>
        public void SetParentThread(Thread thread)
        {

            // Only the parent thread is passed in. The provider records the association for its
            // thread accounting.
            m_pauseProvider.SetParentThread(thread);

        }

        /// <summary>
        /// The throwException flag and the return value are reachable only through IPauseService,
        /// not through the public Check overload.
        /// </summary>
        bool IPauseService.Check(object caller, PausePointKind requestType, bool throwException)
        {
            return m_pauseProvider.Check(caller, requestType, throwException);
        }

        void IPauseService.Check(object caller)
        {

            // The single-argument interface form checks every request kind.
            m_pauseProvider.Check(caller, PausePointKind.All);

        }

        void IPauseService.RegisterThread(Thread thread)
        {

            // The public RegisterThread reaches the provider through this method via an interface
            // cast, so both entry points share one path.
            m_pauseProvider.RegisterThread(thread);

        }

        void IPauseService.BreakCheck(object caller, bool breakNow)
        {

            throw new TmException("Not implemented");

        }

        /// <summary>
        /// Checks the current state to see if any pauses or aborts are needed.
        /// </summary>
        /// <param name="caller">The caller that requested the break check.</param>
        /// <param name="requestType">The types of responses to check for.</param>
        /// <exception cref="TmPauseException">Thrown if the execution thread should pause.</exception>
        /// <exception cref="TmAbortException">Thrown if the execution thread should abort.</exception>
        public void Check(object caller, PausePointKind requestType)
        {

            // A pending pause or abort is reported by throwing rather than returning, so callers
            // must be ready to unwind at every check point.
            m_pauseProvider.Check(caller, requestType);

        }

        /// <summary>
        /// Registers a thread by adding it to the back end list of accounted threads.
        /// </summary>
        /// <param name="thread">The thread that is being associated with the current executive.</param>
        public void RegisterThread(Thread thread)
        {

            ((IPauseService)this).RegisterThread(thread);

        }

        /// <summary>
        /// Indicates to all test execution threads that they should pause.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this executive instance is not registered to control the
        /// process it hosted in.
        /// </exception>
        public void Pause()
        {

            // Pause, Stop, Abort and Resume only signal the threads. Completion shows later in
            // IsPaused, IsStopped, IsAborted and the PauseCompleted event.
            m_pauseProvider.Pause();

        }

        /// <summary>
        /// Indicates to all test execution threads that they should stop.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this executive instance is not registered to control the
        /// process it hosted in.
        /// </exception>
        public void Stop()
        {

            m_pauseProvider.Stop();

        }

        /// <summary>
        /// Indicates to all test execution threads that they should abort.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this executive instance is not registered to control the
        /// process it hosted in.
        /// </exception>
        public void Abort()
        {

            m_pauseProvider.Abort();

        }

        /// <summary>
        /// Clears the pause from all test execution threads.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this executive instance is not registered to control the
        /// process it hosted in.
        /// </exception>
        public void Resume()
        {

            m_pauseProvider.Resume();

        }

        /// <summary>
        /// This should only be called from within the test execution thread once AFTER the last
        /// call to break check. 
        /// </summary>
        public void ThreadCompleted(Thread thread)
        {

            // Call this once per thread and only after that thread's last check.
            m_pauseProvider.ThreadCompleted(thread);

        }

        /// <summary>
        /// Occurs when a Pause has been fully issued.
        /// </summary>
        public event PauseCompleteEventHandler PauseCompleted
        {
            // Handlers are attached to the provider, not stored here. They run wherever the
            // provider raises the event.
            add { m_pauseProvider.PauseCompleted += value; }
            remove { m_pauseProvider.PauseCompleted -= value; }
        }

        #endregion


    }

}
