/*
 * Implements a component whose lifecycle is driven by a state machine with the states UnAssembled,
 * Assembling, Assembled, Settingup, Setup, Running, Cleaningup, Cleanedup, Clearing, Error and
 * Disposing. Assemble, Setup, Cleanup and Clear each enter a transitioning state and check the
 * pause service. Each then runs an overridable User hook, which by default forwards the same
 * action to child components, and enters the finished state. Every change goes through
 * TransitionTo, which looks the target up in a state table kept in a static field, records the
 * overall destination, and raises StateChanged. Child state changes are re-raised as
 * ChildStateChanged. Failures go to HandleException, which either recovers from abort-style
 * exceptions or moves the component to Error, after which the caller rethrows.
 */
#region using sstatements

using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Reflection;
using System.Threading;

using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel.StateMachine;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Properties;
using StateDictionary = System.Collections.Generic.Dictionary<int, Agilent.TMFramework.ComponentModel.StateMachine.State>;

#endregion

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Represents the primary unit of test in the Test and Measurement framework and implements common
    /// transitions, properties, attributes, and methods that implement the basic function of Test and Measurement components.
    /// </summary>
	[ToolboxBitmap(typeof(TmComponent), "Runtime.TMComponent.bmp")]
	[Designer("Agilent.TMDeveloper.Design.TmComponentDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
	public class TmComponent : Component, ITmComponent, ITmRuntime
    {
        #region Private Fields

        /// <summary>
        /// Cached result of ComponentCategory; an empty value means it has not been resolved yet.
        /// </summary>
        string m_componentCategory = string.Empty;

        /// <summary>
        /// Static, so the state table is built on the first read of ImplementedStates and then
        /// reused by every instance whose ImplementedStates is not overridden.
        /// </summary>
        private static StateDictionary m_tmComponentStates;
        /// <summary>
        /// Lazily created containers for child components and data components; see Components and
        /// DataComponents.
        /// </summary>
        private TmContainer m_children;
        private TmContainer m_dataChildren;
        /// <summary>
        /// Binding flags that m_pIArray was last built with; a call with different flags rebuilds
        /// the array.
        /// </summary>
        private BindingFlags m_currentBindingFlags;
        /// <summary>
        /// Cached result of the parameterless GetProperties, built on the first call and not
        /// rebuilt afterwards.
        /// </summary>
        private PropertyDescriptorCollection m_pDCollection;
        private PropertyInfo[] m_pIArray;

        /// <summary>
        /// State object the component is in now; it is null only during construction, before the
        /// first transition to UnAssembled.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish), RuntimeBrowsable(false)]
        protected State CurrentState { get; private set; }
		
        /// <summary>
        /// State the component was in when it first failed. Clear reads it to choose between
        /// returning to UnAssembled or to Assembled, and InitializeProperties resets it to null.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish), RuntimeBrowsable(false)]
		protected State ErroredState { get; set; }
        /// <summary>
        /// Both services are looked up lazily by the PauseService and ConfigurationDataService
        /// properties and cached once found.
        /// </summary>
        IConfigurationDataService m_ConfigurationDataService;
        IPauseService m_PauseService;
        /// <summary>
        /// Set by HandleException only while it runs Clear after an abort during Assembling, so
        /// that Clear goes back to UnAssembled.
        /// </summary>
        internal bool m_abortInAssembling;
        /// <summary>
        /// Final state value recorded at the start of a transition path; the second pause check in
        /// each lifecycle method uses it to tell whether the current step ends the requested path.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish), RuntimeBrowsable(false)]
        protected int DestinationStateValue { get; set; }
        /// <summary>
        /// Set when Dispose runs with disposing true, before the transition to Disposing.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish), RuntimeBrowsable(false)]
        protected bool DisposeCalled { get; set; }
        /// <summary>
        /// Incremented once Dispose has run; after that TransitionTo throws and further Dispose
        /// calls return at once.
        /// </summary>
        private int m_disposeCount;

        [PublishAction(PublishActions.DoNotPublish)]
        protected string ComponentCategory
        {
            get
            {
                // Resolved on first read and then cached, so the category attribute is read only
                // once per instance.
                if (string.IsNullOrEmpty(m_componentCategory))
                {
                    // Try to get the component category from ComponentCategoryAttribute.Category.
                    TmComponentCategoryAttribute category =
                        (TmComponentCategoryAttribute)TypeDescriptor.GetAttributes(this)[typeof(TmComponentCategoryAttribute)];
                    if (category == null)
                    {
                        // If the category is not defined, fall back to the default category name.
                        m_componentCategory = "TmComponent";
                    }
                    else
                    {
                        // string.Compare against empty is negative for null and zero for empty, so
                        // both fall back. For example, a category "Power" is kept and gives the
                        // policy key "Power.ThrowOnInvalidTransition".
                        m_componentCategory = category.Category;

                        // If the category name is inappropriate(null or empty), fall back to the default category name.
                        if (string.Compare(m_componentCategory,string.Empty) <= 0)
                            m_componentCategory = "TmComponent";
                    }
                }

                return m_componentCategory;
            }
        }
        /// <summary>
        /// Lock taken by TransitionTo when allowAsynchronous is false, which is always the case for
        /// the TmComponentState overload.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// True while a transition path is under way and DestinationStateValue holds its target;
        /// cleared when CurrentState reaches that target.
        /// </summary>
        private bool m_destinationStateSet;
        [PublishAction(PublishActions.DoNotPublish), Browsable(false)]
        public TmComponentState State
        {
            // Converts the current State object to the enum value that AddStatesToEnum attached to
            // it.
            get { return (TmComponentState)this.CurrentState.GetEnumValue(typeof(TmComponentState)); }
        }

        /// <summary>
        /// Returns a dictionary containing all the states available in this component.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish), RuntimeBrowsable(false), Browsable(false)]
        public virtual StateDictionary ImplementedStates
        {
            get
            {
                // Built on first access through the virtual CreateAndAddStates and stored in the
                // static field for all later reads.
                if (m_tmComponentStates == null)
                    CreateAndAddStates(ref m_tmComponentStates);

                return m_tmComponentStates;
            }
        }
        #endregion Private Fields

        #region Construction

        /// <summary>
        /// Creates a TmComponent in the UnAssebled State
        /// </summary>
        public TmComponent(IContainer container)
        {
            // Adding the component to the container first means any site the container assigns is
            // in place before the rest of construction runs.
            container.Add(this);
            // This first transition is the only one accepted while CurrentState is null; see
            // TransitionToState.
            this.TransitionTo(TmComponentState.UnAssembled);

            // Locator is virtual, so a derived override that already returns a value keeps it;
            // otherwise the runtime type name is used.
            if (this.Locator == null)
                this.Locator = this.GetType().Name; ;
            this.ReportingName = this.GetType().Name; ;
            // Sets the default AutoTransitionChild flags and copies the descriptive class
            // attributes into properties.
            this.InitializeComponent();
            // InitializeProperties is virtual, so a derived override runs here, before the derived
            // constructor body.
            InitializeProperties();
        }

        /// <summary>
        /// Follows the same sequence as the container constructor but does not add the component to
        /// any container.
        /// </summary>
        public TmComponent()
        {
            this.TransitionTo(TmComponentState.UnAssembled);

            if (this.Locator == null)
                this.Locator = this.GetType().Name;
            this.ReportingName = this.GetType().Name;
            this.InitializeComponent();
            InitializeProperties();
        }

        /// <summary>
        /// The flags set here match the DefaultValue on AutoTransitionChild, so by default every
        /// child action is forwarded to the children.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoTransitionChild = AutoTransitionChild.Assemble | AutoTransitionChild.Setup | AutoTransitionChild.Cleanup | AutoTransitionChild.Clear;
            SetAttributesAsProperties();
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised for state changes of direct children. Because each child's ChildStateChanged is
        /// re-raised here as well, it also carries changes from deeper descendants.
        /// </summary>
        public event TmChildStateChangeEventHandler ChildStateChanged;

        /// <summary>
        /// Raised by OnStateChanged after each completed transition, outside the state lock.
        /// </summary>
        public event TmComponentStateChangeEventHandler StateChanged;

        #endregion // Events

        #region User API Properties

        /// <summary>
        /// Gets or sets the descriptive name used to identify this instance.
        /// </summary>
        [Description("The name used to identify this component instance in reporting systems.")]
        public string ReportingName { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for this instance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Identifies the location of this component instance in its component hierarchy."), Browsable(false)]
        public virtual string Locator { get; set; }

        #endregion // User API Properties

        #region ITmRuntime

        /// <summary>
        /// The explicit interface members forward to protected virtual versions, so derived classes
        /// can change what the runtime sees.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish), RuntimeBrowsable(false)]
        IContainer ITmRuntime.DataComponents
        {
            get { return DataComponents; }
        }

        ComponentCollection ITmRuntime.ChildComponents
        {
            get { return GetChildComponents(); }
        }

        PropertyDescriptorCollection ITmRuntime.GetProperties(BindingFlags bindingFlags, Attribute[] filterAttributes)
        {
            return GetProperties(bindingFlags, filterAttributes);
        }

        PropertyDescriptorCollection ITmRuntime.GetProperties()
        {
            return GetProperties();
        }

        /// <summary>
        /// Creates the children on first request, so a caller can enumerate them before Assemble
        /// has run.
        /// </summary>
        protected virtual ComponentCollection GetChildComponents()
        {
            if (this.ChildComponentsCreated == false)
                this.CreateChildComponents();

            return this.Components.Components;
        }

        /// <summary>
        /// Caches the PropertyInfo array per binding flags but builds new descriptors on every
        /// call. A descriptor is kept only if its attributes contain every attribute in
        /// filterAttributes.
        /// </summary>
        protected virtual PropertyDescriptorCollection GetProperties(BindingFlags bindingFlags, Attribute[] filterAttributes)
        {
            if (m_pIArray == null || bindingFlags != m_currentBindingFlags)
            {
                // Default is expanded to instance, public and non-public properties, and the
                // expanded value is what gets stored in m_currentBindingFlags.
                if (bindingFlags == BindingFlags.Default)
                    bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

                m_currentBindingFlags = bindingFlags;
                m_pIArray = this.GetType().GetProperties(m_currentBindingFlags);
            }

            PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);
            foreach (PropertyInfo info in m_pIArray)
            {
                PropertyDescriptor descriptor = TypeDescriptor.CreateProperty(this.GetType(), info.Name, info.PropertyType, null);
                // AttributeCollection.Contains with an array requires all listed attributes to
                // match, not just one.
                if (descriptor.Attributes.Contains(filterAttributes))
                    properties.Add(descriptor);
            }
            return properties;
        }

        /// <summary>
        /// Returns the properties marked as browsable at run time through
        /// RuntimeBrowsableAttribute(true); the collection is built on the first call and reused
        /// afterwards.
        /// </summary>
        protected virtual PropertyDescriptorCollection GetProperties()
        {
            if (m_pDCollection == null)
            {
                m_pDCollection = new PropertyDescriptorCollection(null);
                PropertyInfo[] infos = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Attribute[] filter = new Attribute[] { new RuntimeBrowsableAttribute(true) };
                foreach (PropertyInfo info in infos)
                {
                    PropertyDescriptor descriptor = TypeDescriptor.CreateProperty(this.GetType(), info.Name, info.PropertyType, null);
                    if (descriptor.Attributes.Contains(filter))
                        m_pDCollection.Add(descriptor);
                }
            }
            return m_pDCollection;
        }

        #endregion // ITmRuntime

        #region Protected Properties
        
        /// <summary>
        /// Typed wrapper over GetService. The cast throws InvalidCastException if the provider
        /// returns an object of another type, and gives null for a missing reference-type service.
        /// </summary>
        protected T GetService<T>()
        {
            return (T)this.GetService(typeof(T));
        }

        /// <summary>
        /// Implementation of IServiceProvide interface
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        protected override object GetService(Type service)
        {
            // Every lookup goes through TmDefaultServiceProvider, with this component passed as
            // the requester.
            return TmDefaultServiceProvider.GetService(this, service, false);
        }

        /// <summary>
        /// Flags read by the User hooks; each set flag makes the matching hook forward its action
        /// to the child components.
        /// </summary>
        [Description("Defines what transitions should be automated on the child components"),
            Editor(typeof(FlagsEnumUITypeEditor),typeof(System.Drawing.Design.UITypeEditor)),
            DefaultValue(AutoTransitionChild.Assemble | AutoTransitionChild.Setup | AutoTransitionChild.Cleanup | AutoTransitionChild.Clear)]
        protected virtual AutoTransitionChild AutoTransitionChild { get; set; }

        /// <summary>
        /// Set by CreateChildComponents and reset by UserDispose, so after a Clear back to
        /// UnAssembled the next Assemble builds the children again.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        protected bool ChildComponentsCreated { get; private set; }

        /// <summary>
        /// Follows the same life cycle as ChildComponentsCreated, driven by ObtainResources and
        /// UserDispose.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish)]
        protected bool ResourcesObtained { get; private set; }
        [PublishAction(PublishActions.DoNotPublish),
            RuntimeBrowsable(false)]
        protected IContainer Components
        {
            get
            {
                // The service provider is chosen on first access: the component itself if a
                // subclass implements IServiceProvider, otherwise its Site, otherwise the
                // framework default. Later changes to Site do not affect a container that already
                // exists.
                if (m_children == null)
                {
                    if (this is IServiceProvider)
                    {
                        m_children = new TmContainer(this as IServiceProvider);
                    }
                    else if (Site != null)
                    {
                        m_children = new TmContainer(Site as IServiceProvider);
                    }
                    else
                    {
                        m_children = new TmContainer(
                         TmDefaultServiceProvider.DefaultServiceProvider);
                    }
                }
                return this.m_children;
            }
        }

        /// <summary>
        /// Built the same way as Components but kept separate. It is exposed through
        /// ITmRuntime.DataComponents, and the lifecycle methods here never touch it.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish),
            RuntimeBrowsable(false)]
        protected virtual IContainer DataComponents
        {
            get
            {
                if (m_dataChildren == null)
                {
                    if (this is IServiceProvider)
                    {
                        m_dataChildren = new TmContainer(this as IServiceProvider);
                    }
                    else if (Site != null)
                    {
                        m_dataChildren = new TmContainer(Site as IServiceProvider);
                    }
                    else
                    {
                        m_dataChildren = new TmContainer(
                         TmDefaultServiceProvider.DefaultServiceProvider);
                    }
                }
                return this.m_dataChildren;
            }
        }
        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// Attaches to each state the enum member whose value equals state.Value; for example, the
        /// state with Value (int)TmComponentState.Setup gets TmComponentState.Setup. State and
        /// OnStateChanged rely on this mapping.
        /// </summary>
        protected static void AddStatesToEnum(Type enumType, ref StateDictionary states)
        {
            foreach (KeyValuePair<int, State> pair in states)
            {
                State state = pair.Value;
                state.SetEnumValue(enumType, Enum.ToObject(enumType, state.Value));

            }
        }

        /// <summary>
        /// Re-raises a child's own ChildStateChanged unchanged, which passes events from deeper
        /// levels up through each parent.
        /// </summary>
        protected virtual void TmChildEventListener(object sender, TmChildStateChangeEventArgs e)
        {
            this.OnChildStateChangeEvent(e);
        }

        /// <summary>
        /// Wraps a direct child's StateChanged in child event arguments naming that child; a sender
        /// that is not an ITmComponent is passed on as null.
        /// </summary>
        protected virtual void TmComponentChildEventListener(object sender, TmComponentStateChangeEventArgs e)
        {
            this.OnChildStateChangeEvent(new TmComponentChildStateChangeEventArgs(sender as ITmComponent, e.PreviousState, e.State));
        }

        protected virtual void TmExecutableChildEventListener(object sender, TmExecutableStateChangeEventArgs e)
        {
            this.OnChildStateChangeEvent(new TmExecutableChildStateChangeEventArgs(sender as ITmExecutable, e.PreviousState, e.State));
        }

        protected virtual void OnChildStateChangeEvent(TmChildStateChangeEventArgs e)
        {
            if (this.ChildStateChanged != null)
            {
                this.ChildStateChanged(this, e);
            }
        }

        /// <summary>
        /// Reverses a value that was binary-serialized and then Base64-encoded; a malformed Base64
        /// string throws FormatException before any deserialization starts.
        /// </summary>
        protected virtual object DeserializeObject(string serializedValue)
        {
            // Create a array of bytes from base 64 and place it in a memory stream
            // Create a stream based on the value
            byte[] array = Convert.FromBase64String(serializedValue);
            MemoryStream stream = new MemoryStream(array);

            // Deserialize the call
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            return formatter.Deserialize(stream);
        }

        /// <summary>
        /// Gets the pause service.
        /// </summary>
        [PublishAction(PublishActions.DoNotPublish),
            RuntimeBrowsable(false)]
        protected virtual IPauseService PauseService
        {
            get
            {
                // A null lookup result is not cached, so the service is requested again on the
                // next access.
                if (m_PauseService == null)
                {
                    m_PauseService = (IPauseService)GetService(typeof(IPauseService));
                }

                return m_PauseService;
            }
        }
        /// <summary>
        /// Gets the configuration data service.
        /// </summary>
        /// <value>The configuration data service.</value>
        [PublishAction(PublishActions.DoNotPublish),
            RuntimeBrowsable(false)]
        protected IConfigurationDataService ConfigurationDataService
        {
            get
            {
                // As with the pause service, a missing service is looked up again on every access.
                if (m_ConfigurationDataService == null)
                {
                    m_ConfigurationDataService = (IConfigurationDataService)GetService(typeof(IConfigurationDataService));
                }
                return m_ConfigurationDataService;

            }
        }
        /// <summary>
        /// Gets the policy.
        /// </summary>
        /// <param name="key">The policy key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        protected object GetPolicy(string key, object defaultValue)
        {
            // Falls back to defaultValue when no configuration service is available; otherwise the
            // service decides, with this component passed as context.
            if (ConfigurationDataService == null)
            {
                return defaultValue;
            }
            return ConfigurationDataService.GetData(this, key, defaultValue);
        }

        /// <summary>
        /// Central state change. It refuses to run after Dispose, looks the target up in
        /// ImplementedStates, makes the change under syncRoot unless allowAsynchronous is true, and
        /// then raises StateChanged outside the lock.
        /// </summary>
        protected virtual void TransitionTo(int toStateValue, bool allowAsynchronous)
        {
            if (m_disposeCount > 0)
                throw new ObjectExposeException(Resources.ObjectExposeException);

            // The dictionary indexer throws KeyNotFoundException for a value with no registered
            // state.
            State toState = ImplementedStates[toStateValue];
            State fromState;

            if (allowAsynchronous)
                fromState = this.TransitionToState(toState);
            else
            {
                lock (syncRoot)
                {
                    fromState = this.TransitionToState(toState);
                }                   
            }
            // Only reached if the change succeeded, so a failed transition raises no StateChanged.
            this.OnStateChanged(fromState, toState);
        }

        /// <summary>
        /// Returns the state that was left, which OnStateChanged reports as the previous state.
        /// </summary>
        private State TransitionToState(State toState)
        {
            if (CurrentState != null)
            {

                if (toState == null)
                {
                    throw new TmException(Resources.CriticalStateMachineError);
                }

                //Set transitioning value at beginning of transition
                if ((m_destinationStateSet == false) || (toState.Value == (int)TmComponentState.Error))
                {
                    this.DestinationStateValue = toState.TransitionedState;
                    this.m_destinationStateSet = true;
                }
                // The current State object carries out the move. If it throws, CurrentState is not
                // updated and the exception reaches the caller's HandleException.
                this.CurrentState.TransitionTo(toState, this);

                State prevState = this.CurrentState;
                this.CurrentState = toState;

                //If we've transitioned all the way to the destination state, reset destination state to false
                if (this.CurrentState.Value == this.DestinationStateValue)
                    m_destinationStateSet = false;

                return prevState;
            }
            else
            {
                //Current state is null.  It's being constructed
                if (toState.Value == (int)TmComponentState.UnAssembled)
                {
                    CurrentState = toState;
                    return toState;
                }

                throw new InvalidStateTransitionException(Resources.InvalidStateTransitionException);
            }
        }

        /// <summary>
        /// Convenience overload used by every lifecycle method here; it always takes the lock.
        /// </summary>
        protected void TransitionTo(TmComponentState state)
        {
            this.TransitionTo((int)state, false);
        }

        /// <summary>
        /// Moves to Error by default for exceptions that are not handled specially.
        /// </summary>
        protected virtual bool HandleException(Exception e)
        {
            return this.HandleException(e, true);
        }

        /// <summary>
        /// Decides the recovery for a failure in a lifecycle method. This implementation returns
        /// true on every path, so the callers' catch blocks always rethrow the original exception.
        /// </summary>
        protected virtual bool HandleException(Exception e, bool transitionToErrorState)
        {
            // if the exception is InvalidStateTransitionException, we need to transition to Error state here.
            if ((e is InvalidStateTransitionException) && (bool)GetPolicy(ComponentCategory + ".ThrowOnInvalidTransition", true))
            {
                // if the Current State is still transitioning state, then the Error State can be handled,
                // otherwise, an exception must have been handled;
                if (this.CurrentState.IsTransitioningState)
                {
                    ErroredState = CurrentState;
                    this.TransitionTo(TmComponentState.Error);
                }
                // if the Current State is not transitioning state, then do not do anything.
                // then just return true, don't need to transition to error state.
                return true;
            }
            // Abort-style and stop-style exceptions are recovered according to the current state
            // instead of always going to Error.
            if (e is ThreadStateException || e is System.Threading.ThreadAbortException || e is AbortedException || e is StoppedException)
            {
                if (State == TmComponentState.Assembling)
                {
                    // The flag makes Clear return to UnAssembled instead of Assembled, undoing the
                    // partial assembly. It is reset right after, so later Clear calls behave
                    // normally.
                    m_abortInAssembling = true;
                    this.Clear();
                    m_abortInAssembling = false;
                    return true;
                }

                if (State == TmComponentState.Settingup)
                {
                    // An abort while setting up runs Cleanup, which aims to finish in Cleanedup.
                    Cleanup();
                    return true;
                }

                // Running and Cleaningup are left as they are, and the settled states below need
                // no action.
                if (State == TmComponentState.Running || State == TmComponentState.Cleaningup)
                {
                    return true;
                }

                if (State == TmComponentState.UnAssembled || State == TmComponentState.Assembled || State == TmComponentState.Cleanedup)
                {
                    return true;
                }

                // The remaining states, such as Setup, Clearing, Error or Disposing, move to
                // Error. If that move is itself rejected, CurrentState is set directly and no
                // StateChanged is raised.
                try
                {
                    this.TransitionTo(TmComponentState.Error);
                }
                catch (Exception)
                {
                    this.CurrentState = ImplementedStates[(int)TmComponentState.Error];
                }
                return true;

            }

            // otherwise for other exceptions and the "transitionToErrorState" is set to true, 
            // the component will be transferred to Error State
            if (transitionToErrorState)
            {
                // First failure: record where it happened so Clear can use it, then move to Error.
                if (this.ErroredState == null)
                {
                    this.ErroredState = this.CurrentState;
                    try
                    {
                        this.TransitionTo(TmComponentState.Error);
                    }
                    catch (Exception)
                    {
                        this.CurrentState = ImplementedStates[(int)TmComponentState.Error];
                    }
                    return true;
                }

                //If we're already in the error state, go straight to the error state entry
                this.CurrentState = ImplementedStates[(int)TmComponentState.Error];

                return true;
            }

            // Reached only when transitionToErrorState is false; the state is left unchanged.
            return true;
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), PublishAction(PublishActions.DoNotPublish), Browsable(false)]
        public string SourceVersionAttributeValue { get; protected set; }

        /// <summary>
        /// Gets the nonlocalized description of the type handled by the designer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), PublishAction(PublishActions.DoNotPublish), Browsable(false)]
        public virtual string DescriptionAttributeValue { get; protected set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), PublishAction(PublishActions.DoNotPublish), Browsable(false)]
        public string AuthorAttributeValue { get; protected set; }

        /// <summary>
        /// Retrieves the value of OrganizationAttribute.Organization for the derived type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), PublishAction(PublishActions.DoNotPublish), Browsable(false)]
        public string OrganizationAttributeValue { get; protected set; }

        /// <summary>
        /// Retrieves the value of DocumentLocationAttribute.DocumentLocation for the derived type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), PublishAction(PublishActions.DoNotPublish), Browsable(false)]
        public string[] DocumentLocationAttributeValue { get; protected set; }

        /// <summary>
        /// Retrieves the value of KeywordsAttribute.Keywords for the derived type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), PublishAction(PublishActions.DoNotPublish), Browsable(false)]
        public string[] KeywordsAttributeValue { get; protected set; }

        private void SetAttributesAsProperties()
        {
            AttributeCollection attributes = TypeDescriptor.GetAttributes(this);

            SourceVersionAttribute sourceVersion = (SourceVersionAttribute)attributes[typeof(SourceVersionAttribute)];
            SourceVersionAttributeValue = sourceVersion == null ? this.GetType().Assembly.GetName().Version.ToString() : sourceVersion.SourceVersion;

            DescriptionAttribute description = (DescriptionAttribute)attributes[typeof(DescriptionAttribute)];
            DescriptionAttributeValue = description == null ? string.Empty : description.Description;

            AuthorAttribute author = (AuthorAttribute)attributes[typeof(AuthorAttribute)];
            AuthorAttributeValue = author == null ? string.Empty : author.Author;

            OrganizationAttribute organization = (OrganizationAttribute)attributes[typeof(OrganizationAttribute)];
            OrganizationAttributeValue = organization == null ? string.Empty : organization.Organization;

            DocumentLocationAttribute documentLocation = (DocumentLocationAttribute)attributes[typeof(DocumentLocationAttribute)];
            DocumentLocationAttributeValue = documentLocation == null ? new string[0] : documentLocation.DocumentLocation;

            KeywordsAttribute keywords = (KeywordsAttribute)attributes[typeof(KeywordsAttribute)];
            KeywordsAttributeValue = keywords == null ? new string[0] : keywords.Keywords;
        }

        #endregion // Protected Properties

        #region Protected Methods

        /// <summary>
        /// Resets per-run data. It is called at construction and by Clear after Clear has read
        /// ErroredState.
        /// </summary>
        protected virtual void InitializeProperties()
        {
            this.ErroredState = null;
        }

        /// <summary>
        /// Create the childComponents.
        /// </summary>
        protected virtual void CreateChildComponents()
        {
            // Creating children is refused once disposal has begun.
            if (this.State == TmComponentState.Disposing)
                throw new ObjectDisposedException(Resources.ObjectExposeException);

            // The flag is set before InitializeChildComponents, so a call to GetChildComponents
            // from inside it does not create the children again.
            this.ChildComponentsCreated = true;
            this.InitializeChildComponents();

            if (Components == null)
                return;
            foreach (Component t in Components.Components)
            {
                // A child implementing ITmExecutable is wired to the executable listener even if
                // it also implements ITmComponent.
                if (t is ITmExecutable)
                {
                    ITmExecutable tempExe = t as ITmExecutable;
                    // Removing the handler before adding it keeps exactly one subscription when
                    // children are wired again after a Clear to UnAssembled.
                    tempExe.StateChanged -= TmExecutableChildEventListener;
                    tempExe.StateChanged += TmExecutableChildEventListener;

                    tempExe.ChildStateChanged -= TmChildEventListener;
                    tempExe.ChildStateChanged += TmChildEventListener;
                }
                else if (t is ITmComponent)
                {
                    ITmComponent tempComp = t as ITmComponent;
                    tempComp.StateChanged -= TmComponentChildEventListener;
                    tempComp.StateChanged += TmComponentChildEventListener;

                    tempComp.ChildStateChanged -= TmChildEventListener;
                    tempComp.ChildStateChanged += TmChildEventListener;
                }
            }
        }

        protected virtual void ObtainResources()
        {
            // Refused once disposal has begun. The base only records that resources were obtained,
            // so Assemble does not call this again.
            if (this.State == TmComponentState.Disposing)
                throw new ObjectDisposedException(Resources.ObjectExposeException);

            this.ResourcesObtained = true;
        }

        /// <summary>
        /// Called after the child components have been created to initialize the child components as
        /// well.
        /// </summary>
        protected virtual void InitializeChildComponents()
        {
        }

        protected virtual void UserAssemble()
        {
            // Each default hook forwards its action to the children when the matching
            // AutoTransitionChild flag is set; an override that does not call the base replaces
            // this.
            if ((this.AutoTransitionChild & AutoTransitionChild.Assemble) == AutoTransitionChild.Assemble)
                this.ChildComponentAction("Assemble", false);
        }

        protected virtual void UserSetup()
        {
            if ((this.AutoTransitionChild & AutoTransitionChild.Setup) == AutoTransitionChild.Setup)
                this.ChildComponentAction("Setup", false);
        }

        protected virtual void UserCleanup()
        {
            if ((this.AutoTransitionChild & AutoTransitionChild.Cleanup) == AutoTransitionChild.Cleanup)
                this.ChildComponentAction("Cleanup", false);
        }
        /// <summary>
        /// The base hook ignores toUnassembled, so both Clear paths forward Clear to the children
        /// the same way.
        /// </summary>
        protected virtual void UserClear(bool toUnassembled)
        {
            if ((this.AutoTransitionChild & AutoTransitionChild.Clear) == AutoTransitionChild.Clear)
                this.ChildComponentAction("Clear", false);
        }
        /// <summary>
        /// Disposes child components and unregister any attached events.
        /// </summary>
        protected  virtual void UserDispose()
        {
            // Detaches this component's listeners from each Tm child. Other disposable children
            // are disposed here only outside a Dispose; during Dispose the whole container is
            // disposed instead.
            if (this.Components != null)
            {
                foreach (object obj in Components.Components)
                {
                    if (obj is ITmExecutable)
                    {
                        ITmExecutable tempExe = obj as ITmExecutable;
                        tempExe.StateChanged -= TmExecutableChildEventListener;
                        tempExe.ChildStateChanged -= TmChildEventListener;
                    }
                    else if (obj is ITmComponent)
                    {
                        ITmComponent tempComp = obj as ITmComponent;
                        tempComp.StateChanged -= TmComponentChildEventListener;
                        tempComp.ChildStateChanged -= TmChildEventListener;
                    }
                    else if (obj is IDisposable && this.State != TmComponentState.Disposing)
                    {
                        ((IDisposable)obj).Dispose();
                    }
                }

                // Container disposal happens only on the disposal path, so a Clear to UnAssembled
                // keeps the container object.
                if (this.State == TmComponentState.Disposing)
                    this.Components.Dispose();
            }

            // Resetting both flags makes the next Assemble create children and obtain resources
            // again.
            this.ChildComponentsCreated = false;
            this.ResourcesObtained = false;

        }

        /// <summary>
        /// Reports both states as TmComponentState values, using the enum mapping made by
        /// AddStatesToEnum.
        /// </summary>
        protected virtual void OnStateChanged(State fromState, State toState)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new TmComponentStateChangeEventArgs((TmComponentState)fromState.GetEnumValue(typeof(TmComponentState)), (TmComponentState)toState.GetEnumValue(typeof(TmComponentState))));
            }
        }

        /// <summary>
        /// Once a Dispose has completed, the counter makes any further call return at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //Double Check
            if (m_disposeCount > 0)
                return;

            // Only the disposing path changes state: it sets DisposeCalled, moves to Disposing,
            // then releases the children. A call with disposing false skips all of this.
            if (disposing)
            {
                DisposeCalled = true;
                this.TransitionTo(TmComponentState.Disposing);
                
                UserDispose();
            }

            // The counter is raised after the transition because TransitionTo refuses to run once
            // it is above zero. Only the call that takes it from 0 to 1 reaches base.Dispose.
            if (Interlocked.Increment(ref m_disposeCount) != 1)
                return;
                        
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the eleven lifecycle states keyed by their TmComponentState value and wraps any
        /// failure in a TmException.
        /// </summary>
        protected virtual void CreateAndAddStates(ref StateDictionary states)
        {
            try
            {
                RunningState tmCompRunningState = new RunningState();

                states = new StateDictionary
                 {
                     {(int)TmComponentState.UnAssembled,     new UnAssembledState()},
                     {(int)TmComponentState.Assembling,      new AssemblingState()},
                     {(int)TmComponentState.Assembled,       new AssembledState()},
                     {(int)TmComponentState.Settingup,       new SettingupState()},
                     {(int)TmComponentState.Setup,           new SetupState()},
                     {(int)TmComponentState.Running,         tmCompRunningState},
                     {(int)TmComponentState.Cleaningup,      new CleaningupState()},
                     {(int)TmComponentState.Cleanedup,       new CleanedupState()},
                     {(int)TmComponentState.Error,           new ErrorState()},
                     {(int)TmComponentState.Clearing,        new ClearingState()},
                     {(int)TmComponentState.Disposing,       new DisposingState() }
                 };

                // The Running state also accepts Running itself and the transition added by
                // AddCleanupToDisposeTransition. It gets paths to Clearing and to Settingup that
                // both list "Cleanup" as a step.
                tmCompRunningState.AddDirectTransition((int)TmComponentState.Running);
                tmCompRunningState.AddCleanupToDisposeTransition();
                tmCompRunningState.AddTransitionState(new TransitionPath((int)TmComponentState.Clearing, new List<string> { "Cleanup" }, typeof(TmComponent)));
                tmCompRunningState.AddTransitionState(new TransitionPath((int)TmComponentState.Settingup, new List<string> { "Cleanup" }, typeof(TmComponent)));

                // Must run after the dictionary is complete, so that every state gets its enum
                // value.
                AddStatesToEnum(typeof(TmComponentState), ref states);
            }
            catch (Exception e)
            {
                throw new TmException(string.Format(Resources.Culture, Resources.CriticalStateMachineError), e);
            }
        }

        /// <summary>
        /// Runs one lifecycle action on each direct ITmComponent child; other components are
        /// skipped.
        /// </summary>
        private void ChildComponentAction(string methodName, bool reverse)
        {
            if (Components == null)
                return;

            // The children are copied first, so the loop is not affected if the container changes
            // while the children run.
            IComponent[] children = new IComponent[Components.Components.Count];
            Components.Components.CopyTo(children, 0);
            ArrayList childList = new ArrayList(children);
            // Every caller here passes false, so children are handled in container order.
            if (reverse)
                childList.Reverse();

            foreach (IComponent child in childList)
            {
                ITmComponent tmChild = child as ITmComponent;
                if (tmChild == null)
                    continue;

                switch (methodName)
                {
                    case "Assemble":
                        // A child is driven only when its state machine allows the move, so a
                        // child that cannot make it is skipped instead of being called.
                        if (StateMachine.State.CanTransitionTo(tmChild, (int)TmComponentState.Assembling))
                            tmChild.Assemble();
                        break;
                    case "Setup":
                        if (StateMachine.State.CanTransitionTo(tmChild, (int)TmComponentState.Settingup))
                            tmChild.Setup();
                        break;
                    case "Clear":
                        if (StateMachine.State.CanTransitionTo(tmChild, (int)TmComponentState.Clearing))
                            tmChild.Clear();
                        break;
                    case "Cleanup":
                        if (StateMachine.State.CanTransitionTo(tmChild, (int)TmComponentState.Cleaningup))
                            tmChild.Cleanup();
                        break;
                    // Dispose is called without a state check; an unrecognized method name does
                    // nothing.
                    case "Dispose":
                        tmChild.Dispose();
                        break;
                }
            }
        }

        #endregion // Protected Methods

        #region User Creatable Methods

        /// <summary>
        /// Enters Assembling, checks for a pause, creates children and obtains resources if not
        /// already done, runs UserAssemble, checks for a pause again unless Assembled is the final
        /// destination, then enters Assembled.
        /// </summary>
        public void Assemble()
        {
            try
            {
                this.TransitionTo(TmComponentState.Assembling);

                if (PauseService != null)
                {
                    PauseService.Check(this);
                }

                // Both checks skip work already done, so assembling again after a Clear to
                // Assembled reuses the existing children and resources.
                if (this.ChildComponentsCreated == false)
                    this.CreateChildComponents();

                if (this.ResourcesObtained == false)
                    this.ObtainResources();

                this.UserAssemble();

                // The second pause check happens only when assembling is one step of a longer path
                // toward another destination.
                if (DestinationStateValue != (int)TmComponentState.Assembled && PauseService != null)
                {
                    //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                    PauseService.Check(this);
                }
                
                this.TransitionTo(TmComponentState.Assembled);
            }
            catch (Exception e)
            {
                // HandleException may change the state first; the bare rethrow keeps the original
                // stack trace.
                if (this.HandleException(e))
                    throw;
            }
        }

        /// <summary>
        /// Follows the same pattern as Assemble using Settingup and Setup, without creating
        /// children or obtaining resources.
        /// </summary>
        public void Setup()
        {
            try
            {

                this.TransitionTo(TmComponentState.Settingup);

                if (PauseService != null)
                {
                    PauseService.Check(this);
                }

                this.UserSetup();

                if (DestinationStateValue != (int)TmComponentState.Setup && PauseService != null)
                {
                    //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                    PauseService.Check(this);
                }

                this.TransitionTo(TmComponentState.Setup);
            }
            catch (Exception e)
            {
                if (this.HandleException(e))
                    throw;
            }
        }

        /// <summary>
        /// Follows the same pattern using Cleaningup and Cleanedup.
        /// </summary>
        public void Cleanup()
        {
            try
            {
                this.TransitionTo(TmComponentState.Cleaningup);

                if (PauseService != null)
                {
                    PauseService.Check(this);
                }

                this.UserCleanup();

                //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                if (DestinationStateValue != (int)TmComponentState.Cleanedup && DestinationStateValue != (int)TmComponentState.Disposing && DestinationStateValue != (int)TmComponentState.Error && PauseService != null)
                {
                    //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                    PauseService.Check(this);
                }

                this.TransitionTo(TmComponentState.Cleanedup);
            }
            catch (Exception e)
            {
                if (this.HandleException(e))
                    throw;
            }
        }

        /// <summary>
        /// Returns the component to UnAssembled when it failed in UnAssembled, Clearing or
        /// Assembling, or was aborted while assembling. Otherwise it returns to Assembled, keeping
        /// its children and initializing them again.
        /// </summary>
        public void Clear()
        {
            try
            {
                bool toUnassembled = false;
               
                // ErroredState must be read here, before InitializeProperties resets it further
                // down.
                if (this.ErroredState != null)
                {
                    if (this.ErroredState.Value == (int)TmComponentState.UnAssembled ||
                        this.ErroredState.Value == (int)TmComponentState.Clearing ||
                        this.ErroredState.Value == (int)TmComponentState.Assembling)
                    {
                        toUnassembled = true;
                    }
                }

                if (this.m_abortInAssembling)
                {
                    toUnassembled = true;
                }

                // If Clearing is rejected, nothing below runs and ErroredState keeps its value.
                this.TransitionTo(TmComponentState.Clearing);
                
                // Initialize Properties needs to be called AFTER the transition to Clearing because the Transition will
                // check the setting of the TmState before attempting to do anything.
                if (PauseService != null)
                {
                    PauseService.Check(this);
                }
                // After this call ErroredState is null, so the next failure is treated as a first
                // failure by HandleException.
                InitializeProperties();

                if (toUnassembled)
                {
                    this.UserClear(toUnassembled);

                    // Releases the children and resets the created and obtained flags, so a
                    // following Assemble starts from scratch.
                    this.UserDispose();

                    //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                    if (DestinationStateValue != (int)TmComponentState.Cleanedup && PauseService != null)
                    {
                        //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                        PauseService.Check(this);
                    }
                    
                    // The second pause check above is skipped only when the recorded destination
                    // is Cleanedup.
                    this.TransitionTo(TmComponentState.UnAssembled);

                }
                else
                {
                    this.UserClear(toUnassembled);

                    // The children stay in place; only the hook that initializes them runs again.
                    this.InitializeChildComponents();

                    //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                    if (DestinationStateValue != (int)TmComponentState.Cleanedup && PauseService != null)
                    {
                        //We're at a little branch here to exclude the "Pause" functionality from "Abort" and "Stop"
                        PauseService.Check(this);
                    }
                    
                    // From Assembled, Setup can run again without a new Assemble.
                    this.TransitionTo(TmComponentState.Assembled);
                }
            }
            catch (Exception e)
            {
                // The Clear that HandleException runs after an abort during Assembling also comes
                // through here if it fails.
                if (this.HandleException(e))
                    throw;
            }
        }


        #endregion

    }
}
