namespace Agilent.TMFramework.ComponentModel.StateMachine
{
	using System;
	using System.Collections;
	using Exceptions;
	using Properties = Agilent.TMDeveloper.ComponentModel.Properties;

	/// <summary>
	/// Base class for test module component state machine state.
	/// </summary>
	public abstract class State
	{
		/// <summary>
		/// The associated enum values for this state, keyed by enum type.
		/// </summary>
		protected Hashtable EnumValues = new Hashtable();
		/// <summary>
		/// A flag that is set if the state machine of this test module component is in default.  If
		/// the state machine is in default, custom TransitionTo methods are skipped in the state's
		/// TransitionTo method (see UnAssembledState.TransitionTo for an example).  The default state
		/// machine provides a common steady state behavior, if the test module component adds to
		/// or removes state transitions from the default state machined, this flag is cleared.
		/// </summary>
		protected bool InDefault = true;

		#region Properties

		/// <summary>
		/// Provides access to the state's TransitionToStates mappings.
		/// </summary>
		public System.Collections.Hashtable TransitionTos
		{
			// Returns the live table rather than a copy. Changes made through it do not call
			// OnTransitionAdd, so InDefault is left as it is.
			get { return m_transitionToStates; }
		}

		/// <summary>
		/// Gets whether the state is a steady state.
		/// </summary>
		public abstract bool IsTransitionedState { get; }

		/// <summary>
		/// Gets whether the state is a transitional state.
		/// </summary>
		public abstract bool IsTransitioningState { get; }

		/// <summary>
		/// Gets the state's associated steady state.
		/// </summary>
		public abstract int TransitionedState { get; }
		#endregion

		#region Protected

		/// <summary>
		/// The state name.
		/// </summary>
		protected string m_name;
		/// <summary>
		/// The states that may be transitioned to from this state.  The state machine designer
		/// should update this mapping.
		/// </summary>
		protected Hashtable m_transitionToStates;
		/// <summary>
		/// The state value.
		/// </summary>
		protected int m_value;

		/// <summary>
		/// The protected constructor for the State class
		/// </summary>
		protected State()
		{
			// Subclass constructors overwrite m_value and m_name. The values 0 and "State" remain
			// only if a subclass does not set them.
			m_transitionToStates = new Hashtable();
			m_value = 0;
			m_name = "State";
		}
		#endregion

		#region Public

		/// <summary>
		/// Gets the state's value.
		/// </summary>
		public int Value
		{
			get { return m_value; }
		}

		/// <summary>
		/// Gets the state's name.
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Gets the state's transition to state values.
		/// </summary>
		public int[] TransitionToStates
		{
			get
			{
				// Copies the keys into a new array. The order follows the Hashtable, not the order
				// in which transitions were added.
				int[] result = new int[m_transitionToStates.Keys.Count];
				m_transitionToStates.Keys.CopyTo(result, 0);
				return result;
			}
		}

		/// <summary>
		/// Returns the associated enum value for this state
		/// </summary>
		/// <param name="enumType">The enum type</param>
		/// <returns>The enum value</returns>
		public object GetEnumValue(Type enumType)
		{
			// The Hashtable indexer returns null when no value was set for enumType.
			return EnumValues[enumType];
		}

		/// <summary>
		/// Sets the associated enum value for this state
		/// </summary>
		/// <param name="enumType">The enum type</param>
		/// <param name="enumValue">The enum value</param>
		public void SetEnumValue(Type enumType, object enumValue)
		{
			// Hashtable.Add throws ArgumentException if enumType already has a value, so each type
			// can be set only once.
			EnumValues.Add(enumType, enumValue);
		}

		/// <summary>
		/// Checks the transitions allowed for the test module component object.  This method should be used when the
		/// component cannot be fully cast at compile time.
		/// </summary>
		/// <param name="component">The test module component being transitioned</param>
		/// <param name="toStateValue">The desired state to transition to</param>
		/// <returns>Whether the test module component is valid to transition to the specified state</returns>
		public static bool CanTransitionTo(ITmComponent component, int toStateValue)
		{
			// TmExecutable is tested first, so its current state is read through
			// ITmExecutable.State. A state's Value must equal the enum's int value, because that
			// int indexes ImplementedStates. Any other component type gives false.
			if (component is TmExecutable)
			{
				State currState = (component as TmExecutable).ImplementedStates[(int)(component as ITmExecutable).State];
				return currState.m_transitionToStates.ContainsKey(toStateValue);
			}

			if (component is TmComponent)
			{
				State currState = (component as TmComponent).ImplementedStates[(int)component.State];
				return currState.m_transitionToStates.ContainsKey(toStateValue);
			}
			return false;
		}

		/// <summary>
		/// The method used to specify the state's transition to the specified state.  This
		/// method will provide the transitioning behavior for the core test module states.  Code 
		/// executed in the TransitionTo methods should not manually transition to other states.  Methods
		/// specified in the TransitionPaths may be used for setup or termination procedures, etc.
		/// This method handles auto-transition verification.
		/// </summary>
		/// <param name="toState">The state being transitioned to</param>
		/// <param name="context">The TmExecutable instance invoking its transition</param>
		/// <exception cref="InvalidStateTransitionException">Thrown if the current state is not able to transition to
		/// the specified state.</exception>
		public virtual void TransitionTo(State toState, object context)
		{
			// A missing key, or an entry that is not a TransitionPath, falls through to the
			// exception below.
			if (m_transitionToStates.ContainsKey(toState.Value))
			{
				TransitionPath tpath = m_transitionToStates[toState.Value] as TransitionPath;
				if (tpath != null)
				{
					// Methods are invoked on context in the path's order. MethodInfo.Invoke wraps
					// an exception thrown by a method in TargetInvocationException and stops the
					// remaining methods.
					foreach (System.Reflection.MethodInfo method in tpath)
					{
						// Passing null arguments means only parameterless methods can appear in a
						// path.
						object[] param = null;
						if (method != null)
							method.Invoke(context, param);
						else
							throw new NotImplementedException(string.Format(
								Properties.Resources.Culture,
								"The transition method {0} is not implemented", method));
					}
					return;
				}
			}
			string exceptionMsg;

			// The locator is added only for an ITmComponent context. A null or other context gets
			// the shorter message.
			if (context != null && context is ITmComponent)
			{
				exceptionMsg = string.Format(
					Properties.Resources.Culture,
					Properties.Resources.TransitionStateInvalidWithContext, toState.Name, Name, (context as ITmComponent).Locator);
			}
			else
			{
				exceptionMsg = string.Format(
					Properties.Resources.Culture,
					Properties.Resources.TransitionStateInvalid, toState.Name, Name);
			}

			// This is the single failure point for every state's fallback calls.
			throw new InvalidStateTransitionException(exceptionMsg);
		}
		#endregion

		#region Internal - For the State Machine Designer

		/// <summary>
		/// Called when the state has a transition path added
		/// </summary>
		/// <param name="toStatePath">The transition path added</param>
		protected virtual void OnTransitionAdd(TransitionPath toStatePath) {
			// When a transition is added to a default state, set the InDefault flag to false.
			InDefault = false;
		}

		/// <summary>
		/// Internal use by the state machine designer wizard.
		/// </summary>
		/// <param name="toStatePaths">The toState path specified</param>
		public void AddTransitionState(TransitionPath toStatePaths)
		{
			// A later path for the same target replaces the earlier one, so the last registration
			// wins. Either way, OnTransitionAdd then clears InDefault.
			if (m_transitionToStates.ContainsKey(toStatePaths.ToState))
			{
				m_transitionToStates.Remove(toStatePaths.ToState);
				m_transitionToStates.Add(toStatePaths.ToState, toStatePaths);
			}
			else
			{
				m_transitionToStates.Add(toStatePaths.ToState, toStatePaths);
			}

			// Notify when a transition is added
			OnTransitionAdd(toStatePaths);
		}

		/// <summary>
		/// Add an transition to the state - accepts the state value
		/// </summary>
		/// <param name="stateValue">The state to transition to</param>
		public void AddDirectTransition(int stateValue)
		{
			// This path has only its target set. Derived states treat such targets as requiring no
			// method calls.
			TransitionPath path = new TransitionPath();
			path.ToState = stateValue;
			AddTransitionState(path);
		}

		/// <summary>
		/// Add a cleanup followed by an error transition.
		/// </summary>
		public void AddCleanupToErrorTransition()
		{
			// Add Cleaningup transition
			AddDirectTransition(CleaningupState.Value);

			// Add Cleanup followed by Error transition
			TransitionPath path = new TransitionPath(ErrorState.Value,
							new System.Reflection.MethodInfo[] {
							typeof(ITmComponent).GetMethod("Cleanup",
								System.Reflection.BindingFlags.NonPublic |
								System.Reflection.BindingFlags.Instance |
								System.Reflection.BindingFlags.Public) });
			// Adds two entries: Cleaningup as a plain transition, and Error with Cleanup. Cleanup
			// is looked up on ITmComponent, including non-public instance members.
			AddTransitionState(path);
		}

		/// <summary>
		/// Add a cleanup followed by a disposing transition.
		/// </summary>
		public void AddCleanupToDisposeTransition()
		{
			// Add Cleaningup transition
			AddDirectTransition(CleaningupState.Value);

			// Add Cleanup followed by Disposing transition
			TransitionPath path = new TransitionPath(DisposingState.Value,
							new System.Reflection.MethodInfo[] {
							typeof(ITmComponent).GetMethod("Cleanup",
								System.Reflection.BindingFlags.NonPublic |
								System.Reflection.BindingFlags.Instance |
								System.Reflection.BindingFlags.Public) });
			// Same as the error variant, with Disposing as the target after Cleanup. It also adds
			// Cleaningup and clears InDefault.
			AddTransitionState(path);
		}

		/// <summary>
		/// Internal use by the state machine designer wizard.
		/// </summary>
		/// <param name="stateValue">The state that is no longer allowed to be transitioned to</param>
		public void RemoveTransition(int stateValue)
		{
			// Unknown values are ignored. Removing a transition does not call OnTransitionAdd, so
			// InDefault is left unchanged.
			if (m_transitionToStates.ContainsKey(stateValue))
			{
				m_transitionToStates.Remove(stateValue);
			}
		}
		#endregion
	}
}
