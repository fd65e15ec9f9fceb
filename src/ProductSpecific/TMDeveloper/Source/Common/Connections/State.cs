using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	#region Documentation

	/// <summary>
	/// <p> This class provides meta data about a connection path state. Each connection path is automated using states. As the connection path connects and disconnects </p>
    /// from an AssetPath object, it calls State.Change() [some more detail], which changes the states of the connection path components, taking the connection path from one state 
    /// <p>to another. State.</p>
    /// <p>If State.Change was implemented by the user, the user may call StateChanged() [some more detail], if the state of the connection path has been successfully changed; 
    /// <p>or call StateChangeFailed() [some more detail], if State.Change did not complete its task.</p>
	/// <p>If State.Change was not implemented by the user, State.Change simply calls StateChanged() to successfully complete its task.[some more detail]</p>
	///  
	/// <p>Note: Employ a sufficiently long time out in between steps so as to stagger the transition between the states.</p>
    /// </summary>
	#endregion

	[Designer("Agilent.TMDeveloper.Design.Connections.States.StateDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
	[DesignerSerializer(typeof(StateConnectionSerializer), typeof(ConnectionSerializer))]
	public class State : Component, IFilterableConnectionElement, ICloneable
	{
		#region Private Members

		/// <summary>
		/// Built on the first GetFilterExpression call and then reused. A later change to Filter,
		/// or a different provider, does not rebuild it.
		/// </summary>
		private IExpressionEvaluator m_FilterExpression;

		private StateTransitions m_StateTransitions;
		private readonly PathNameCollection m_paths = new PathNameCollection();
		private string m_acquisitionName = string.Empty;
		private  DirectTransitionEnum m_directTransition = DirectTransitionEnum.ActionOnly;
		private string m_Filter = string.Empty;
		private Prompt m_Prompt = new Prompt();
		private string m_type = string.Empty;
		#endregion

		#region TestConnection State constructors

		public State()
		{
		}

		/// <summary>
		/// Test connection state constructor.  
		/// </summary>
		/// <param name="restrictTransition">Determines if the transition should be restricted only to the transition defined.</param>
		public State(bool restrictTransition)
		{
			this.RestrictTransition = restrictTransition;
		}

		/// <summary>
		/// Overloaded test connection State constructor.
		/// </summary>
		/// <param name="restrictTransition">Determines if the transition should be restricted only to the transition defined.</param>
		/// <param name="noPrompt">Determines if the State can have no default prompt.</param>
		public State(bool restrictTransition, bool noPrompt)
		{
			this.RestrictTransition = restrictTransition;
			this.NoPrompt = noPrompt;
		}

		public State(bool restrictTransition, bool noPrompt, DirectTransitionEnum directTransition, string type)
		{
			this.RestrictTransition = restrictTransition;
			this.NoPrompt = noPrompt;
			m_directTransition = directTransition;
			m_type = type;
		}
		#endregion

		#region TestConnection State properties

		/// <summary>
		/// <p> This property allows the user to define whether the transition should be restricted only to the transition defined. </p>
		///  
		/// <p>Note: User defined transition sequences do not affect a connection path. This is because the AssetPath class by implementing ConnectionPathProvider
		///  employs the ConnectionPath.TransitionSequence property by default. </p>
		///  
		/// </summary>
		/// <postcondition>Employs ConnectionPath.TransitionSequence() to transition. </postcondition>
		/// 
		/// <seealso cref="ConnectionPath.TransitionSequence"/>
		[ConnectionInheritance(true)]
		[DefaultValue(false)]
		[Description("Defines whether the transition to this state should be restricted only to the transition defined.")]
		public bool RestrictTransition { get; set; }

		/// <summary>
		/// AcquisitionName is the name used by the Connection configuration to identify the State.  It should always match the map file.  Use whenever originating information about this State will
		/// go to the Connection configuration.
		/// </summary>
		[TypeConverterAttribute("Agilent.TMDeveloper.Design.NoEmptyStringConverter, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Description("Name used by the Connection configuration to define the State.")]
		public string AcquisitionName
		{
			get { return m_acquisitionName; }
			set 
			{ 
				// An empty string is ignored and the old name is kept, while a null value is
				// stored.
				m_acquisitionName = value == string.Empty ? m_acquisitionName : value;
			}
		}

		/// <summary>
		/// <p> This property allows the user to define whether the TestConnection.State can have no default prompt. </p>
		///  
		/// <p>Note: The component programmer can choose to employ this functionality, or allow a User Prompt to be displayed by the ConnectionPath object. </p>
		///  
		/// </summary>
		[ConnectionInheritance(true)]
		[DefaultValue(false)]
		[Description("Defines whether the State can have no default prompt.")]
		public bool NoPrompt { get; set; }
		/// <summary>
		/// On a failure, fail prompts for failed paths in an appropriate state are grouped together.
		/// </summary>
		[ConnectionInheritance(true)] 
		[DefaultValue(false)]
		[Description("Defines whether the Fail prompts from connection checks of individual paths should be grouped as well.")]
		public bool GroupFailure { get; set; }

		/// <summary>
		/// Directoy transition action to be taken if state is reached by calls to  Initialize() or ChangeToState()[some more detail].
		/// </summary>
		/// <postcondition>Takes action specified by the component programmer.</postcondition>
		[ConnectionInheritance(true)]
		[DefaultValue(DirectTransitionEnum.ActionOnly)]
		[Description("Defines the activity to be performed when a transition to this state is called from ConnectionService through Intialize and/or ChangeToState.")]
		public DirectTransitionEnum DirectTransition
		{
			get
			{
				return m_directTransition;
			}
			set
			{
				m_directTransition = value;
			}
		}

		[Description("The type of the class which should be called when this state is reached.")]
		[DefaultValue("")]
		[ConnectionInheritance(true)]
		public string Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		/// <summary>
		/// Prompt holds the default prompt information of the State.
		/// </summary>
		[ConnectionInheritance(true)]
		[Description("The default prompt information of the State.")]
		public virtual Prompt Prompt
		{
			get
			{
				return (m_Prompt);
			}
			set 
			{
				m_Prompt = value;
			}
		}
		
		[ConnectionInheritance(true)]
		[Description("The transitions defined from other states to this state.")]
		public StateTransitions StateTransitions
		{
			get 
			{
				// Created lazily with this State as its owner.
				if (m_StateTransitions == null)
				{
					m_StateTransitions = new StateTransitions(this);
				}
				return m_StateTransitions; 
			}
		}

		#region Paths
		/// <summary>
		/// <p> This property allows the user to define what connection path the TestConnection.State class will support. The component programmer may define a set of 
		/// connection paths at any given State.</p>
		///  
		/// <p>Note: User defined transition sequences do not affect a connection path. This is because the AssetPath class by implementing ConnectionPathProvider
		///  employs the ConnectionPath.TransitionSequence property by default. </p>
		///  
		/// </summary>
		/// <postcondition>Sets a connection path</postcondition>
		/// 
		/// <seealso cref="ConnectionPath.TransitionSequence"/>
		[ConnectionInheritance(true)]
		[Description("The Paths that make up the State.")]
		public virtual PathNameCollection Paths
		{
			get
			{
				return m_paths;
			}
		}
		#endregion

		#endregion

		#region IConnectionElement Members
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Transitions are cloned and re-owned by the copy before they are added, so they never
		/// point back at this State. The cached filter expression is not copied, so the copy builds
		/// its own.
		/// </summary>
		public object Clone()
		{
			State element = new State(this.RestrictTransition, this.NoPrompt, this.DirectTransition, this.Type);
			element.AcquisitionName = AcquisitionName;
			element.GroupFailure = GroupFailure;
			element.Filter = Filter;
			foreach (string p in Paths)
			{
				element.Paths.Add(p);
			}
			foreach (StateTransition t in StateTransitions)
			{
				StateTransition st = t.Clone();
				st.SetOwner(element);
				element.StateTransitions.Add(st);
			}
			element.Prompt = Prompt.Clone();
			return element;
		}
		#endregion
		#region IFilterableConnectionElement Members

		/// <summary>
		/// Filter is an expression that is evaluated to determine which connection state should be used.
		/// Examples:
		///		filter="option.IsInstalled('002') == false"
		///		filter="(pnaasset.Model == 'E8364B') &amp; (pnaasset.HasOption('085')"
		/// </summary>
		[DefaultValue("")]
		[Editor(typeof(Utility.FilterExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Agilent.TMDeveloper.ComponentModel.Utility.FilterExpressionHelp(" Expression syntax: Any C-sharp expression.  TO use assets follow the syntax asset.IsModel, asset.HasOptions or asset.<any property or method>. Asset is the name of the asset added to the current connection file.")]
		[Description("An expression that is evaluated to determine which connection state to use. ")]
		[ConnectionInheritance(true)]
		public virtual string Filter
		{
			get
			{
				return m_Filter;
			}
			set
			{
				m_Filter = value;
			}
		}
		
		public virtual IExpressionEvaluator GetFilterExpression(IFilterProvider filterProvider)
		{
			if (m_FilterExpression == null)
			{
				m_FilterExpression = filterProvider.MakeExpression(this.Filter);
			}
			return m_FilterExpression;
		}

		/// <summary>
		/// Returns the prompt that will be shown at a state.  Could be chosen by transition or default state
		/// prompt.
		/// </summary>
		/// <param name="previousState"></param>
		/// <param name="filterProvider"></param>
		/// <param name="prompt"></param>
		/// <returns></returns>
		public virtual bool GetPrompt(string previousState, IFilterProvider filterProvider, out PromptInfo prompt)
		{
			//if there is a transition any prompt for that transition is returned
			StateTransition transition = this.GetStateTransition(previousState, filterProvider);
			prompt = null;
			// A matching transition overrides the state's default prompt. The return value comes
			// from NoPrompt on whichever source was used, so a prompt may come back while the
			// result is false.
			if (transition != null)
			{
				prompt = transition.Prompt.GetPrompt(filterProvider);
				return !transition.NoPrompt;
			}
			else
			{
				//default prompt
				prompt = this.Prompt.GetPrompt(filterProvider);
				return !this.NoPrompt;
			}
		}

		/// <summary>
		/// With no Paths, the state matches only when currentPath equals AcquisitionName. Otherwise
		/// currentPath must be listed and every other listed path must already be connected. For
		/// example, Paths {A,B,C} with current B: others {A,C} gives true, others {A} gives false.
		/// Extra connected paths do not matter.
		/// </summary>
		public bool CheckForFullState(string currentPath, string[] otherConnectedPaths)
		{
			//does this node matter to this state.
			if (Paths.Count == 0)
			{
				if (currentPath == AcquisitionName)
					return true;
				else
					return false;
			}
			else if (!(Paths.Contains(currentPath)))
				return false;

			//merge existing paths and added path and cross off paths in state... all a part of state?
			ArrayList unfinished = new ArrayList(otherConnectedPaths);

			foreach (string path in Paths.PathNames)
			{
				if (path != currentPath && !unfinished.Contains(path))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Gets the prompt and "next state" for a transition from the "previousState"
		/// (by "previous state" I mean in the progression of connect or disconnect, not topologically).
		/// </summary>
		public virtual StateTransition GetStateTransition(string previousState, IFilterProvider filterProvider)
		{
			// Candidates are the transitions from previousState. The result is null when the
			// filter picks none or the pick is not a StateTransition.
			object o = filterProvider.ApplyFilter(this.StateTransitions.GetTransitionFrom(previousState));
			if (o != null)
				return o as StateTransition;
			else
				return null;
		}
		#endregion
	}
}
