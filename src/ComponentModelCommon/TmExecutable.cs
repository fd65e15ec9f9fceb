/*
 * Extends the base component state machine with pausing, paused, stopping and stopped states, and
 * adds Run, Abort, Stop, Pause and Resume as the public ways to drive it. Outcome is kept in a
 * local field and, when a test status service exists, read from and written to that service. A
 * results record is opened during assemble or setup and published during cleanup through the
 * results service. The pause and run-info services are wrapped in local providers that are created
 * on first use and handed back through GetService. Request flags and the saved pre-pause state are
 * shared by the control methods, HandleException and TransitionTo, which resets them on reaching a
 * final destination or Error.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel.StateMachine;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Properties = Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// The base class for creating executable components than run within a context (sequence) and adhere to a predefined set of states and transitions.
    /// </summary>
    public class TmExecutable : TmComponent, ITmExecutable, IServiceProvider
    {
        /// <summary>
        /// Initializes a new instance of the TmExecutable class.
        /// </summary>
        /// <param name="container">An IContainer that represents the container for the Component.</param>
        public TmExecutable(IContainer container)
            : base(container)
        {
            // AutoCleanup starts true, matching its DefaultValue attribute, so Run calls Cleanup
            // by itself after reaching Stopped.
            AutoCleanup = true;
        }
        /// <summary>
        /// Initializes a new instance of the TmExecutable class.
        /// </summary>
        public TmExecutable()
        {
            // Same default as the container constructor, so both ways of creating the component
            // behave alike after Run.
            AutoCleanup = true;
        }
        /// <summary>
        /// Gets a value indicating whether pausing was requested for this object.  This property is used internally
        /// and is not visible outside the class.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        protected bool PauseRequested { get; set; }
        /// <summary>
        /// Gets a value indicating whether an abort has been requested for this object.  This property is used internally
        /// and is not visible outside the class.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        protected bool AbortRequested { get; set; }
        /// <summary>
        /// Gets a value indicating whether a stop has been requested for this object.  This property is used internally
        /// and is not visible outside the class.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        protected bool StopRequested { get; set; }

        /// <summary>
        /// Created once and cached; the wrapped parent service is fetched through base.GetService
        /// because this class's own GetService override returns this property for IPauseService and
        /// would recurse.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        [RuntimeBrowsable(false)]
        protected override IPauseService PauseService
        {
            get
            {
                if (m_pauseProvider == null)
                {
                    m_pauseProvider = new PauseProvider(this, (IPauseService)base.GetService(typeof(IPauseService)));
                    // The three handlers are attached only once, when the provider is first
                    // created, so no handler is registered twice.
                    m_pauseProvider.PauseCompleted += new PauseCompleteEventHandler(PauseCompleted);
                    m_pauseProvider.BreakPointReached += new EventHandler(m_pauseProvider_BreakPointReached);
                    m_pauseProvider.BreakPointReleased += new EventHandler(m_pauseProvider_BreakPointReleased);
                }
                return m_pauseProvider;
            }
        }

        /// <summary>
        /// Stays null until PauseService is first read; TransitionTo, Run and the control methods
        /// read PauseService and so create it as a side effect.
        /// </summary>
        private PauseProvider m_pauseProvider = null;

        /// <summary>
        /// Wraps any parent run-info service, rooted at this component's Locator; the Locator
        /// setter keeps that root in step if the locator changes later.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected virtual IRunInfoService RunInfoService
        {
            get
            {
                if (m_RunInfoProvider == null)
                {
                    m_RunInfoProvider = new RunInfoProvider(this, Locator,
                        (IRunInfoService)base.GetService(typeof(IRunInfoService)));
                }
                return m_RunInfoProvider;
            }
        }

        /// <summary>
        /// A null result from GetService is not cached, so the lookup is repeated on each read
        /// until a service is found.
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected ITmDataService TmDataService
        {
            get
            {
                if (m_tmDataService == null)
                {
                    m_tmDataService = (ITmDataService)GetService(typeof(ITmDataService));
                }
                return m_tmDataService;
            }
        }

        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected IResourceNameService ResourceNameService
        {
            get
            {
                if (m_resourceNameService == null)
                {
                    m_resourceNameService = (IResourceNameService)GetService(typeof(IResourceNameService));
                }
                return m_resourceNameService;
            }
        }

        [PublishAction(PublishActions.DoNotPublish)]
        [RuntimeBrowsable(false)]
        protected IResultsService ResultsService
        {
            get
            {
                if (m_resultService == null)
                {
                    m_resultService = (IResultsService)GetService(typeof(IResultsService));
                }
                return m_resultService;
            }
        }

        /// <summary>
        /// If RunInfoService is null, only the cached field is returned and no lookup happens; this
        /// class's RunInfoService getter creates a provider whenever the field is null, so that
        /// branch is reached only through an override.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        [RuntimeBrowsable(false)]
        protected virtual ITestStatusService TestStatusService
        {
            get
            {
                if (RunInfoService == null)
                {
                    return m_TestStatusService;
                }
                if (m_TestStatusService == null)
                {
                    // May return null, in which case we implement locally
                    m_TestStatusService = (ITestStatusService)GetService(typeof(ITestStatusService));
                }
                return m_TestStatusService;
            }
        }

        /// <summary>
        /// The backing field is static, so the table built on first access by any instance is
        /// shared by every instance afterwards.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        [RuntimeBrowsable(false)]
        public override Dictionary<int, State> ImplementedStates
        {
            get
            {
                if (m_executableStates == null) CreateAndAddStates(ref m_executableStates);
                return m_executableStates;
            }
        }

        public event TmExecutableStateChangeEventHandler StateChanged;

        /// <summary>
        /// Translates the generic states into TmExecutableState values for subscribers before the
        /// base class does its own notification.
        /// </summary>
        protected override void OnStateChanged(State fromState, State toState)
        {
            if (StateChanged != null)
            {
                StateChanged(this, new TmExecutableStateChangeEventArgs(
                    (TmExecutableState)fromState.GetEnumValue(typeof(TmExecutableState)),
                    (TmExecutableState)toState.GetEnumValue(typeof(TmExecutableState))));
            }
            base.OnStateChanged(fromState, toState);
        }

        /// <summary>
        /// State vector that are implemented in TmExecutable.
        /// </summary>
        /// <param name="states">A state collection object.</param>
        protected override void CreateAndAddStates(ref Dictionary<int, State> states)
        {
            // TmException passes through unchanged; any other failure while building the table is
            // wrapped as a critical state machine error with the original as inner exception.
            try
            {
                base.CreateAndAddStates(ref states);

                // Add Transitioning States of TmExecutable
                states.Add(910, new PausingState());
                states.Add(920, new PausedState());
                states.Add(930, new StoppingState());
                states.Add(960, new StoppedState());

                // Add transitions from stable states to TmExecutable transitioning states/
                states[600].AddDirectTransition(910);
                states[600].AddDirectTransition(930);
                states[200].AddDirectTransition(910);
                states[200].AddDirectTransition(930);
                states[300].AddDirectTransition(910);
                states[300].AddDirectTransition(930);
                states[800].AddDirectTransition(910);
                states[800].AddDirectTransition(930);

                // Clear Outcome when entering settingup
                states[500].RemoveTransition(600);
                states[500].RemoveTransition(900);
                states[500].AddTransitionState(new TransitionPath(600, new string[] { "ClearOutcome" }, typeof(TmExecutable)));
                states[500].AddTransitionState(new TransitionPath(900, new string[] { "ClearOutcome", "Setup", "AutoTransitionAbortCheck" }, typeof(TmExecutable)));

                // Modify Running State.  Remove start to start transition.  add PublishResult state
                State RunningState = states[900];
                RunningState.AddDirectTransition(930);  // to Stopping
                RunningState.AddDirectTransition(960);  // to Stopped
                RunningState.RemoveTransition(900);  // remove to start
                RunningState.RemoveTransition(300);
                RunningState.RemoveTransition(600);
                RunningState.RemoveTransition(800);
                RunningState.AddTransitionState(new TransitionPath(800, new string[] { "PublishResult" }, typeof(TmExecutable)));
                RunningState.AddDirectTransition(910);  // to Pausing

                // Add values of this enum to base
                TmComponent.AddStatesToEnum(typeof(TmExecutableState), ref states);
                AddMyStatesToBaseEnum(states);
            }
            catch (TmException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new TmException(Properties.Resources.CriticalStateMachineError, e);
            }
        }
        /// <summary>
        /// Expects keys 910, 920, 930 and 960 to be present, so it has to run after they are added
        /// in CreateAndAddStates.
        /// </summary>
        private static void AddMyStatesToBaseEnum(IDictionary<int, State> states)
        {
            states[910].SetEnumValue(typeof(TmComponentState), TmComponentState.Running);
            states[920].SetEnumValue(typeof(TmComponentState), TmComponentState.Running);
            states[930].SetEnumValue(typeof(TmComponentState), TmComponentState.Running);
            states[960].SetEnumValue(typeof(TmComponentState), TmComponentState.Running);
        }

        /// <summary>
        /// The outcome is left alone while an abort in Assembling is being cleared, so the Abort
        /// outcome set by HandleException is kept; the request flags and saved state are always
        /// reset.
        /// </summary>
        protected override void InitializeProperties()
        {
            if (!m_abortInAssembling)
            {
                SetOutcome(Outcome.NotRun);
            }
            AbortRequested = false;
            StopRequested = false;
            PauseRequested = false;
            m_stateBeforePausing = null;
            base.InitializeProperties();
        }

        /// <summary>
        /// A true result tells the caller to rethrow, as the callers here do with "if
        /// (HandleException(e)) throw". An invalid transition, under the ThrowOnInvalidTransition
        /// policy (default true), always returns true and moves to Error only when the failure
        /// happened mid-transition.
        /// </summary>
        protected override bool HandleException(Exception e, bool transitionToErrorState)
        {
            if (e is InvalidStateTransitionException && (bool)GetPolicy(ComponentCategory + ".ThrowOnInvalidTransition", true))
            {
                if (CurrentState.IsTransitioningState)
                {
                    SetOutcome(Outcome.Error);
                    ErroredState = CurrentState;
                    TransitionTo(TmExecutableState.Error);
                }
                return true;
            }

            // Every path below starts from an Error outcome; the abort branches then overwrite it
            // with Abort.
            SetOutcome(Outcome.Error);

            // Thread, abort and stop exceptions are treated as interruptions. When in Stopping,
            // the saved pre-pause state tells where the stop began. That value is read only when
            // State is Stopping, and Abort and Stop set it before moving there.
            if (e is System.Threading.ThreadStateException || e is System.Threading.ThreadAbortException ||
                e is AbortedException || e is StoppedException)
            {
                // Abort is recorded, and m_abortInAssembling is raised only around Clear so that
                // InitializeProperties skips resetting the outcome; returning false swallows the
                // exception.
                if (State == TmExecutableState.Stopping && m_stateBeforePausing.Value == (int)TmExecutableState.Assembling
                    || State == TmExecutableState.Assembling)
                {
                    // Aborting or stopping in assembling shouldn't transition to error state since assembling might call ForCleanup.
                    SetOutcome(Outcome.Abort);
                    m_abortInAssembling = true;
                    Clear();
                    m_abortInAssembling = false;
                    return false;
                }
                else if ((State == TmExecutableState.Stopping && m_stateBeforePausing.Value == (int)TmExecutableState.Settingup)
                    || State == TmExecutableState.Settingup)
                {
                    // An interruption during setup runs Cleanup and swallows the exception with an
                    // Abort outcome.
                    SetOutcome(Outcome.Abort);
                    Cleanup();
                    return false;
                }
                else if (State == TmExecutableState.Stopping && m_stateBeforePausing.Value == (int)TmExecutableState.Running ||
                    State == TmExecutableState.Running)
                {
                    // The run results are published before stopping. AbortRequested is read before
                    // the transition because TransitionTo may clear the request flags. For
                    // example, Stop during Running with AutoCleanup true ends in Cleanup, while
                    // Abort skips it.
                    SetOutcome(Outcome.Abort);
                    PublishResult();
                    bool performCleanup = AbortRequested;
                    TransitionTo(TmExecutableState.Stopped);
                    if (AutoCleanup && !performCleanup)
                    {
                        Cleanup();
                    }
                    return false;
                }
                else if (State == TmExecutableState.Cleanedup || State == TmExecutableState.UnAssembled || State == TmExecutableState.Assembled)
                {
                    // In these resting states there is nothing to unwind, so only the Abort
                    // outcome is recorded.
                    SetOutcome(Outcome.Abort);
                    return false;
                }
                else return base.HandleException(e, transitionToErrorState);
            }
            else
            {
                bool rethrow; // This is just clutter added to prevent ReSharper warnings about throwing disposed objects.
                if (transitionToErrorState)
                {
                    // Only the first error records ErroredState. When pausing or stopping, the
                    // state before pausing is recorded, not the transitional one. If the move to
                    // Error itself throws, the base handler decides whether to rethrow.
                    if (ErroredState == null)
                    {
                        if (State == TmExecutableState.Pausing || State == TmExecutableState.Stopping)
                        {
                            ErroredState = m_stateBeforePausing;
    }
                        else
                        {
                            ErroredState = CurrentState;
                        }
                        try
                        {
                            TransitionTo(TmExecutableState.Error);
                            rethrow = true;
                        }
                        catch (Exception)
                        {
                            rethrow = base.HandleException(e, transitionToErrorState);
                        }
                    }
                    else
                    {
                        // When an errored state is already recorded, the base handler takes over.
                        return base.HandleException(e, transitionToErrorState);
                    }
                }
                else // do not transition to error state
                {
                    // Without an error transition, a failure during Running still publishes and
                    // stops, and the exception is rethrown.
                    if (State == TmExecutableState.Running)
                    {
                        PublishResult();
                        TransitionTo(TmExecutableState.Stopped);
                        return true;
                    }
                    return base.HandleException(e, transitionToErrorState);
                }
                return rethrow;
            }
        }

        /// <summary>
        /// Always synchronous; the asynchronous form is used directly by Abort, Stop, Pause and
        /// Resume.
        /// </summary>
        protected void TransitionTo(TmExecutableState state)
        {
            TransitionTo((int)state, false);
        }
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the reset runs either when reaching Error or
        /// when reaching a transitioned state that is the current destination. Paused is excluded
        /// so that Resume can still read the saved pre-pause state.
        /// </summary>
        protected override void TransitionTo(int toStateValue, bool allowAsynchronous)
        {
            // When we reach a destination transitioned state or the error state we reset the requests.
            if (ImplementedStates[toStateValue] != null && ImplementedStates[toStateValue].IsTransitionedState &&
                toStateValue != (int)TmExecutableState.Paused && DestinationStateValue == toStateValue ||
                toStateValue == (int)TmComponentState.Error)
            {
                AbortRequested = false;
                PauseRequested = false;
                StopRequested = false;
                m_stateBeforePausing = null;
                // The pause provider's pending requests are cleared along with the flags.
                PauseProvider p = PauseService as PauseProvider;
                if (p != null)
                {
                    p.ClearRequests();
                }
            }
            base.TransitionTo(toStateValue, allowAsynchronous);
        }

        /// <summary>
        /// Lets a child's state changes drive this component according to policy. Policies default
        /// to false, so by default only the Paused acknowledgement happens.
        /// </summary>
        protected override void TmExecutableChildEventListener(object sender, TmExecutableStateChangeEventArgs e)
        {
            TmExecutable p = sender as TmExecutable;
            switch (e.State)
            {
                case TmExecutableState.Pausing:
                    // With PauseWithChild set, a child starting to pause pauses this component
                    // too.
                    if ((bool)GetPolicy(ComponentCategory + ".PauseWithChild", false))
                    {
                        Pause();
                    }
                    break;
                case TmExecutableState.Paused:
                    // A child reaching Paused acknowledges the current thread to this component's
                    // pause provider.
                    PauseProvider pp = PauseService as PauseProvider;
                    if (pp != null)
                        pp.ThreadAcknowledged(System.Threading.Thread.CurrentThread);
                    break;
                case TmExecutableState.Stopping:
                    // With either policy set, the child's own request flag picks the matching
                    // action, so a Stop is mirrored as Stop and an Abort as Abort. A child that
                    // stops with neither flag set is not mirrored.
                    if ((bool)GetPolicy(ComponentCategory + ".StopWithChild", false) ||
                         (bool)GetPolicy(ComponentCategory + ".AbortWithChild", false))
                    {
                        if (p != null && p.StopRequested)
                        {
                            Stop();
                        }
                        else if (p != null && p.AbortRequested)
                        {
                            Abort();
                        }
                    }
                    break;
                case TmExecutableState.Stopped: break;
            }

            base.TmExecutableChildEventListener(sender, e);
        }

        /// <summary>
        /// Only a completed Pause request finishes the move to Paused; other completed request
        /// kinds cause no transition here.
        /// </summary>
        protected virtual void PauseCompleted(object sender, PauseCompleteEventArgs e)
        {
            if (e.CompletedRequest == PausePointKind.Pause)
            {
                TransitionTo(TmExecutableState.Paused);
            }
        }

        /// <summary>
        /// Set by UserAssemble after it opens a record, so that the next UserSetup uses that record
        /// instead of opening a second one.
        /// </summary>
        private bool m_assembleRecordOpen = false;
        /// <summary>
        /// Marks that a results record is open. SetOutcome sends notifications only while it is
        /// set, and PublishAfterCleanup publishes once and then clears it.
        /// </summary>
        private bool m_recordOpen = false;
        /// <summary>
        /// Local outcome, used when no test status service is found and as the value
        /// PublishAfterCleanup and AutoTransitionAbortCheck inspect.
        /// </summary>
        private Outcome m_outcome = Outcome.NotRun;

        /// <summary>
        /// Gets or sets a string containing user entered text about this component.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets the outcome of the component.
        /// </summary>
        public Outcome Outcome
        {
            get
            {
                // When a test status service exists, it is the source of the outcome and the local
                // field is ignored.
                if (TestStatusService != null)
                {
                    return TestStatusService.GetStatus(this, string.Empty);
                }
                else
                {
                    return m_outcome;
                }
            }
        }

        /// <summary>
        /// Clears the Outcome property.
        /// </summary>
        public virtual void ClearOutcome()
        {
            // While in the Error state, the Error outcome is kept and not cleared.
            if (State == TmExecutableState.Error) return;
            SetOutcome(Outcome.NotRun);
        }

        /// <summary>
        /// Sets the Outcome property.
        /// </summary>
        /// <param name="outcome">The Outcome</param>
        protected virtual void SetOutcome(Outcome outcome)
        {
            if (State == TmExecutableState.Clearing)
            {
                SetOutcome(outcome, false);
            }
            // The local field is written before any service call, so a FieldPathException from the
            // services is swallowed with the outcome already recorded locally.
            try
            {
                SetOutcome(outcome, true);
            }
            catch (FieldPathException)
            {
            }
        }
        protected virtual void SetOutcome(Outcome outcome, bool notifyTestStatusManager)
        {
            // Indeterminate is replaced by the SetIndeterminateTo policy value, defaulting to
            // Indeterminate itself. Any other outcome is stored as given.
            if (outcome == TMFramework.ComponentModel.Outcome.Indeterminate)
            {
                m_outcome = (Outcome)GetPolicy(ComponentCategory + ".SetIndeterminateTo", Outcome.Indeterminate);
            }
            else
            {
                m_outcome = outcome;
            }
            // The test status service receives the outcome argument unmapped, while the results
            // record receives the Outcome property, which may come from that service.
            if (notifyTestStatusManager && m_recordOpen)
            {
                if (TestStatusService != null)
                {
                    TestStatusService.SetStatus(this, string.Empty, outcome);
                }
                if (ResultsService != null)
                {
                    ResultsService.AddValue(this, "Outcome", Outcome, new PropertyStateAttribute(PropertyState.Run), new ParametricAttribute(Parametric.Dependent));
                }
            }
        }

        /// <summary>
        /// Gets or sets a string that indicates the locator for this object.
        /// </summary>
        /// <remarks>
        /// This member is used by our framework internally and normally not used by the user code.
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override string Locator
        {
            get { return base.Locator; }
            set
            {
                base.Locator = value;
                // If the provider does not exist yet, its root comes from Locator when it is
                // created, so only an existing provider needs updating.
                if (m_RunInfoProvider != null)
                    m_RunInfoProvider.RootFieldPath = base.Locator;
            }
        }

        /// <summary>
        /// Called by the framework to perform the setup of the component.
        /// </summary>
        protected override void UserSetup()
        {
            // Opens a record only if assemble did not already open one; the flag is cleared so
            // that a later setup opens a fresh record.
            if (!m_assembleRecordOpen)
            {
                OpenResultsRecord();
            }
            else
            {
                m_assembleRecordOpen = false;
            }
            base.UserSetup();

            SetOutcome(Outcome.NotRun);
            // Field path is reset to the root before publishing, so these values are written at
            // the component level.
            RunInfoService.CurrentFieldPath = RunInfoService.RootFieldPath;
            if (ResultsService != null)
            {
                // Published in order: assemble-phase properties, ReportingName, RunID, a start
                // time marked to notify on change, then setup-phase properties.
                ResultsService.AddProperties(this, this, new PropertyStateAttribute(PropertyState.Assemble));
                ResultsService.AddValue(this, "ReportingName", ReportingName, (Attribute[])null);
                ResultsService.AddValue(this, "RunID", RunInfoService.RunId, (Attribute[])null);
                ResultsService.AddValue(this, "StartTime", DateTime.Now, new PublishActionAttribute(PublishActions.NotifyOnChange));
                ResultsService.AddProperties(this, this, new PropertyStateAttribute(PropertyState.Setup));
            }
        }

        // Helper function to publish attributes
        private void AddAttributesToResults()
        {
            // SourceVersion is always added; Description, Author and Organization only when not
            // null or empty; DocumentLocation and Keywords only when longer than zero.
            if (ResultsService == null) return;
            ResultsService.AddValue(this, "SourceVersion", SourceVersionAttributeValue, string.Empty);
            if (!string.IsNullOrEmpty(DescriptionAttributeValue))
            {
                ResultsService.AddValue(this, "Description", DescriptionAttributeValue, string.Empty);
            }
            if (!string.IsNullOrEmpty(AuthorAttributeValue))
            {
                ResultsService.AddValue(this, "Author", AuthorAttributeValue, string.Empty);
            }
            if (!string.IsNullOrEmpty(OrganizationAttributeValue))
            {
                ResultsService.AddValue(this, "Organization", OrganizationAttributeValue, string.Empty);
            }
            if (DocumentLocationAttributeValue.Length > 0)
            {
                ResultsService.AddValue(this, "DocumentLocation", DocumentLocationAttributeValue, string.Empty);
            }
            if (KeywordsAttributeValue.Length > 0)
            {
                ResultsService.AddValue(this, "Keywords", KeywordsAttributeValue, string.Empty);
            }
        }

        /// <summary>
        /// Called by the framework to perform the assembly of the component.
        /// </summary>
        protected override void UserAssemble()
        {
            // The record opened here is taken over by the next UserSetup through
            // m_assembleRecordOpen.
            OpenResultsRecord();
            m_assembleRecordOpen = true;
            base.UserAssemble();
        }

        /// <summary>
        /// Initializes the run-info provider, then opens a record tagged with the type's
        /// ReportTemplate attributes, inherited ones included, plus a Publish action. For example,
        /// two template attributes give an array of three, with Publish at index 2.
        /// </summary>
        protected void OpenResultsRecord()
        {
            ((RunInfoProvider)RunInfoService).Initialize();
            if (ResultsService != null)
            {
                var attributes = GetType().GetCustomAttributes(typeof(ReportTemplateAttribute), true);
                var recordAttributes = new Attribute[attributes.Length + 1];
                attributes.CopyTo(recordAttributes, 0);
                recordAttributes[attributes.Length] = new PublishActionAttribute(PublishActions.Publish);
                ResultsService.Open(this, string.Empty, null, recordAttributes);
                AddAttributesToResults();
            }
            // Set even when no results service exists, so outcome notifications and cleanup
            // publishing still use the test status service.
            m_recordOpen = true;
        }
        protected override void UserCleanup()
        {
            // Results are published before the base cleanup runs.
            PublishAfterCleanup();
            base.UserCleanup();
        }
        /// <summary>
        /// Performs the user clear
        /// </summary>
        /// <param name="toUnAssembled">
        /// A boolean value indicating whether the primary clear transition goes to the cleanup state (<b>false</b>) or
        /// to the unassembled state (<b>true</b>).
        /// </param>
        protected override void UserClear(bool toUnAssembled)
        {
            // An aborted status is kept; any other is cleared. A new record is opened only when
            // the clear targets the cleanup state rather than unassembled.
            base.UserClear(toUnAssembled);
            if (TestStatusService != null)
            {
                if (Outcome.PrimaryOutcome != PrimaryOutcome.Abort)
                {
                    TestStatusService.ClearStatus(this, string.Empty, true);
                }
            }
            if (!toUnAssembled)
            {
                OpenResultsRecord();
            }
        }

        protected override void UserDispose()
        {
            // The backing field is checked instead of the property, so dispose never looks up a
            // service that was never used.
            if (m_resourceNameService != null)
            {
                m_resourceNameService.Remove(this, ResourceKind.Asset);
                m_resourceNameService.Remove(this, ResourceKind.Connection);
                m_resourceNameService.Remove(this, ResourceKind.DriverSession);
                m_resourceNameService.Remove(this, ResourceKind.DrivingData);
                m_resourceNameService.Remove(this);
            }
            if (m_RunInfoProvider != null)
            {
                // The provider is disposed and the field cleared; a later read of RunInfoService
                // would create a new one.
                m_RunInfoProvider.Dispose();
                m_RunInfoProvider = null;
            }
            base.UserDispose();
        }

        /// <summary>
        /// Adds run-phase properties as dependent parametric values; Run, HandleException and the
        /// 900-to-800 transition path call it.
        /// </summary>
        internal protected virtual void PublishResult()
        {
            if (ResultsService != null)
            {
                ResultsService.AddProperties(this, this,
                    new PropertyStateAttribute(PropertyState.Run), new ParametricAttribute(Parametric.Dependent));
            }
        }
        protected void PublishAfterCleanup()
        {
            try
            {
                // Runs at most once per open record. An Error or Abort outcome is sent again with
                // notification before the tracking data, cleanup-phase properties and StopTime are
                // added and the record is published.
                if (m_recordOpen)
                {
                    RunInfoService.CurrentFieldPath = RunInfoService.RootFieldPath;
                    if (m_outcome == Outcome.Error || m_outcome == Outcome.Abort)
                    {
                        SetOutcome(m_outcome, true);
                    }
                    if (ResultsService != null)
                    {
                        RunInfoService.PublishTracking();
                        ResultsService.AddProperties(this, this, new PropertyStateAttribute(PropertyState.Cleanup));
                        ResultsService.AddValue(this, "StopTime", DateTime.Now, (Attribute[])null);
                        ResultsService.Publish(this);
                    }
                    // If any step above throws, this line is skipped and the record stays marked
                    // open.
                    m_recordOpen = false;
                }
            }
            catch (Exception e)
            {
                // Exceptions go to the base one-argument handler and are rethrown only when it
                // asks.
                if (HandleException(e)) throw;
            }
        }

        /// <summary>
        /// Last step of the path from 500 to 900, so a component whose outcome is already Abort
        /// never enters Running.
        /// </summary>
        internal virtual void AutoTransitionAbortCheck()
        {
            if (m_outcome == Outcome.Abort)
            {
                throw new AbortedException();
            }
        }

        /// <summary>
        /// External callers asking through IServiceProvider get the same answers as the protected
        /// override, including the local providers.
        /// </summary>
        object System.IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        protected override object GetService(Type service)
        {
            // Run-info and pause requests get the local wrapping providers; everything else goes
            // to the base lookup.
            if (service == typeof(IRunInfoService))
            {
                return RunInfoService;
            }
            else if (service == typeof(IPauseService))
            {
                return PauseService;
            }
            return base.GetService(service);
        }

        private static Dictionary<int, State> m_executableStates;
        private IResourceNameService m_resourceNameService;
        private IResultsService m_resultService;
        private RunInfoProvider m_RunInfoProvider;
        private ITestStatusService m_TestStatusService;
        /// <summary>
        /// State to return to after Resume or a breakpoint release. It also tells HandleException
        /// which state a stop or pause began from.
        /// </summary>
        private State m_stateBeforePausing;
        private ITmDataService m_tmDataService; 

        #region Public Properties
        // Hide from designer
        [Browsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        public new TmExecutableState State
        {
            // Hides the base State and reports the current state as a TmExecutableState value.
            get { return (TmExecutableState)CurrentState.GetEnumValue(typeof(TmExecutableState)); }
        }

        [PublishAction(PublishActions.DoNotPublish)]
        [DefaultValue(true)]
        public bool AutoCleanup { get; set; }
        #endregion

        /// <summary>
        /// Set while a breakpoint holds the component, so Resume steps past it instead of doing a
        /// normal resume.
        /// </summary>
        private bool m_pauseByBreakPoint = false;
        protected virtual void m_pauseProvider_BreakPointReached(object sender, EventArgs e)
        {
            // The saved state is overwritten here without checking for an earlier one, then the
            // component goes through Pausing to Paused synchronously.
            m_stateBeforePausing = CurrentState;
            TransitionTo(TmExecutableState.Pausing);
            TransitionTo(TmExecutableState.Paused);
            m_pauseByBreakPoint = true;
        }

        protected virtual void m_pauseProvider_BreakPointReleased(object sender, EventArgs e)
        {
            // Returns to the state saved when the breakpoint was reached.
            m_pauseByBreakPoint = false;
            TransitionTo(m_stateBeforePausing.Value, false);
        }
        #region Public Methods

        /// <summary>
        /// Runs a test component.
        /// </summary>
        /// <remarks>Assembles, runs, and cleans up the component.</remarks>
        public virtual void Run()
        {
            // Set only after UserRun returns, so a failure while publishing or stopping still
            // forces Stopped before the exception is handled.
            bool running = false;
            PauseProvider p = PauseService as PauseProvider;
            try
            {
                // Running from Pausing or Paused is rejected; the resulting exception goes through
                // the catch block below.
                if (State == TmExecutableState.Pausing || State == TmExecutableState.Paused)
                {
                    string msg = string.Format(Properties.Resources.Culture, Properties.Resources.TransitionStateInvalid, "Running", State);
                    throw new InvalidStateTransitionException(msg);
                }
                if (p != null) 
                {
                    // The calling thread is registered with the pause provider as both the parent
                    // thread and a participating thread.
                    p.SetParentThread(System.Threading.Thread.CurrentThread);
                    p.RegisterThread(System.Threading.Thread.CurrentThread);
                }
                TransitionTo(TmExecutableState.Running);
                // Incomplete marks a run in progress. If UserRun leaves the outcome there, it
                // becomes Complete; an outcome that UserRun set, such as an error, is kept.
                SetOutcome(Outcome.Incomplete);
                UserRun();
                if (Outcome == Outcome.Incomplete)
                {//Default action if the developer/user does not override
                    SetOutcome(Outcome.Complete);
                }
                running = true;
                PublishResult();
                if (p != null)
                {
                    // Stepping is turned off before stopping, and also on the failure path.
                    p.SetStepping(false);
                }
                TransitionTo(TmExecutableState.Stopped);
                
                if (AutoCleanup)
                {
                    Cleanup();
                }
            }
            catch (Exception e)
            {
                if (p != null)
                {
                    p.SetStepping(false);
                }
                // With AutoCleanup on and the component already in Error, the exception is
                // rethrown without a second pass through HandleException.
                if (AutoCleanup && State == TmExecutableState.Error) throw;
                if (running)
                {
                     TransitionTo(TmExecutableState.Stopped);
                }
                // The TransitionToErrorStateOnException policy defaults to true and decides which
                // HandleException branch applies.
                bool transitionState = (bool)GetPolicy(ComponentCategory + ".TransitionToErrorStateOnException", true);
                if (HandleException(e, transitionState))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Called by the framework to run the user code of test component.
        /// </summary>
        protected virtual void UserRun()
        {
        }

        /// <summary>
        /// Aborts the running component.
        /// </summary>
        /// <remarks>
        /// This method is used to transition the component to abort state.
        /// </remarks>
        public virtual void Abort()
        {
            try
            {
                // Abort is ignored once stopping, stopped or cleaning up.
                if ((int)CurrentState.Value == (int)TmExecutableState.Stopping ||
                     CurrentState.Value == (int)TmExecutableState.Stopped ||
                    (int)CurrentState.Value == (int)TmExecutableState.Cleaningup)
                {
                    return;
                }
                AbortRequested = true;
                // Only the earliest state is kept. For example, Pause from Running followed by
                // Abort leaves Running saved, not Pausing.
                if (m_stateBeforePausing == null)
                {
                    m_stateBeforePausing = CurrentState;
                }
                // The move to Stopping may complete asynchronously; the pause provider is then
                // told to abort so that waiting threads can react.
                TransitionTo((int)TmExecutableState.Stopping, true);
                PauseProvider p = PauseService as PauseProvider;
                if (p != null)
                {
                    p.Abort();
                }
            }
            catch (Exception e)
            {
                if (HandleException(e)) throw;
            }
        }
        /// <summary>
        /// Stops the running component.
        /// </summary>
        /// <remarks>
        /// This method is used to transition the component to Stopping state.
        /// </remarks>
        public virtual void Stop()
        {
            try
            {
                // Same guards and saved-state rule as Abort, but it sets StopRequested, which
                // later lets HandleException run automatic cleanup.
                if ((int)CurrentState.Value == (int)TmExecutableState.Stopping ||
                     CurrentState.Value == (int)TmExecutableState.Stopped ||
                    (int)CurrentState.Value == (int)TmExecutableState.Cleaningup)
                {
                    return;
                }
                StopRequested = true;
                if (m_stateBeforePausing == null)
                {
                    m_stateBeforePausing = CurrentState;
                }
                TransitionTo((int)TmExecutableState.Stopping, true);
                PauseProvider p = PauseService as PauseProvider;
                if (p != null)
                {
                    p.Stop();
                }
            }
            catch (Exception e)
            {
                if (HandleException(e)) throw;
            }
        }
        /// <summary>
        /// Pauses the component.
        /// </summary>
        public virtual void Pause() 
        {  
            try
            {
                // Pausing is ignored while stopping, stopped or already pausing; Paused is not in
                // this list.
                if ((int)CurrentState.Value == (int)TmExecutableState.Stopping ||
                    CurrentState.Value == (int)TmExecutableState.Stopped ||
                    (int)CurrentState.Value == (int)TmExecutableState.Pausing)
                {
                    return;
                }
                PauseRequested = true;
                if (m_stateBeforePausing == null)
                {
                    m_stateBeforePausing = CurrentState;
                }
                TransitionTo((int)TmExecutableState.Pausing, true);
                PauseProvider p = PauseService as PauseProvider;
                if (p != null)
                {
                    p.Pause();
                }
            }
            catch (Exception e)
            {
                if (HandleException(e)) throw;
            }
        }
        /// <summary>
        /// Resumes the paused component.
        /// </summary>
        public virtual void Resume()
        {
            try
            {
                PauseProvider p = PauseService as PauseProvider;
                // A disposed component cannot resume; the exception goes through HandleException.
                if (DisposeCalled) throw new ObjectExposeException((Properties.Resources.ObjectExposeException));
                // At a breakpoint, stepping is turned off and one Step releases it; the state
                // change back happens in the breakpoint-released handler.
                if (m_pauseByBreakPoint)
                {
                    if (p != null)
                    {
                        p.IsStepping = false;
                        p.Step();
                    }
                    return;
                }
               
                // A normal resume is allowed only from Paused or Pausing. The flags are cleared,
                // the saved state is restored, the provider is resumed, and only then is the saved
                // state dropped.
                if ((int)CurrentState.Value == (int)TmExecutableState.Paused ||
                     CurrentState.Value == (int)TmExecutableState.Pausing)
                {
                    PauseRequested = false;
                    StopRequested = false;
                    AbortRequested = false;
                    TransitionTo(m_stateBeforePausing.Value, true);
                    if (p != null)
                    {
                        p.Resume();
                    }
                    m_stateBeforePausing = null;
                }
                else
                {
                    // Resuming from any other state raises an invalid transition naming the
                    // current state.
                    throw new InvalidStateTransitionException(
                        string.Format(
                        Properties.Resources.Culture,
                        Properties.Resources.TransitionStateInvalid,
                        "Resume",
                        CurrentState.Name));
                }

            }
            catch (Exception e)
            {
                if (HandleException(e)) throw;
            }
        }
        #endregion
    }
}
