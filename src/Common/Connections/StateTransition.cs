/*
 * A transition into its owning State from a state named by PreviousState, carrying prompt settings
 * and a filter expression that is used to choose among candidate transitions. The owning
 * StateTransitions collection calls SetOwner and makes Name unique each time an item is inserted
 * or replaced. The filter is turned into an evaluator on first request and cached after that.
 * Clone copies fields shallowly, but the copy gets its own Prompt.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// A transition into a State from a previous State.
    /// </summary>
    [TypeConverter(typeof(StateTransitionConverter))]
    [DesignerSerializer(typeof(StateTransitionConnectionSerializer), typeof(ConnectionSerializer))]
    public class StateTransition : ConnectionElement, IFilterableConnectionElement, ICloneable
    {
        public StateTransition()
        {
            // With no owner, State stays null until a StateTransitions collection calls SetOwner
            // when the item is added.
            m_owner = null;
            previousState = string.Empty;
        }

        public StateTransition( State owner )
        {
            m_owner = owner;
            previousState = string.Empty;
        }

        string filter = string.Empty;
        /// <summary>
        /// Cache filled by GetFilterExpression; it is not cleared when Filter changes.
        /// </summary>
        IExpressionEvaluator m_FilterExpression;

        string name = string.Empty;

        /// <summary>
        /// Unique identifier for each Transition
        /// </summary>
        [Browsable( false )]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        State m_owner;

        /// <summary>
        /// Read-only in the property grid, where StateTransitionStateConverter shows the owning
        /// State by its site name.
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(StateTransitionStateConverter))]
        public State State => m_owner;

        private string previousState = string.Empty;

        /// <summary>
        /// The name of the State the transition starts from.
        /// </summary>
        [Description("The from State of the transition.")]
        [DefaultValue("")]
        [TypeConverter("Agilent.TMDeveloper.Design.Connections.StateNameListConverter, Agilent.TMDeveloper.Design, " +
            "Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
        public string PreviousState
        {
            get { return previousState; }
            set { previousState = value; }
        }

        /// <summary>
        /// Defines if the state transition has no prompt.
        /// </summary>
        [Description("Defines whether the state transition can have no prompt.")]
        [ConnectionInheritance( true )]
        [DefaultValue(false)]
        public bool NoPrompt { get; set; } = false;

        Prompt m_Prompt = new Prompt();

        /// <summary>
        /// The Prompt information if state transition is connection specific
        /// </summary>
        [Description("The prompt information of the State Transition.")]
        [ConnectionInheritance(true)]
        public Prompt Prompt
        {
            get { return m_Prompt; }
            set { m_Prompt = value; }
        }

        /// <summary>
        /// The explicit interface member forwards to the typed Clone, so both return the same kind
        /// of copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Filter expression.
        /// </summary>
        [Description( "An expression that is evaluated to determine which connection state transition to use. " )]
        [Agilent.TMDeveloper.ComponentModel.Utility.FilterExpressionHelp( " Expression syntax: Any C-sharp expression." +
            "  TO use assets follow the syntax asset.IsModel, asset.HasOptions or asset.<any property or method>" +
            ". Asset is the name of the asset added to the current connection file." )]
        [ConnectionInheritance( true )]
        [DefaultValue( "" )]
        [Editor( typeof( FilterExpressionEditor ), typeof( UITypeEditor ) )]
        public virtual string Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        /// <summary>
        /// Gets the expression evaluator.
        /// </summary>
        /// <param name="filterProvider">The filter provider to use in processing the filter expression.</param>
        /// <returns></returns>
        public virtual IExpressionEvaluator GetFilterExpression( IFilterProvider filterProvider )
        {
            // Built only on the first call. Later edits to Filter, or a different filterProvider,
            // still get the evaluator made the first time.
            if( m_FilterExpression == null )
            {
                m_FilterExpression = filterProvider.MakeExpression( Filter );
            }

            return m_FilterExpression;
        }

        /// <summary>
        /// Internal so that only the assembly's collection code can reassign the owner;
        /// StateTransitions calls this on insert and replace.
        /// </summary>
        internal void SetOwner( State owner )
        {
            m_owner = owner;
        }

        public StateTransition Clone()
        {
            // MemberwiseClone copies references, so the copy shares the owner and any cached
            // filter evaluator with the original.
            StateTransition connFlow = this.MemberwiseClone() as StateTransition;
            // The Prompt is cloned so that edits to the copy's prompt do not change the original.
            connFlow.Prompt = Prompt.Clone();
            return connFlow;
        }
    }
}
