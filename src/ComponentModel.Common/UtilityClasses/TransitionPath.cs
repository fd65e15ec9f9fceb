using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMFramework.ComponentModel.StateMachine
{
    /// <summary>
    /// The TransitionPath class describes the transition path required to go from one state to another
    /// through the use of TransitionFunctions.   To go from one State to another State it may be necessary
    /// to execute one, two, or three functions to transition from one leaf node State to another.  The TransitionPath 
    /// class is sort of a route that describes how to get from wherever you are (presumably not the state you are trying
    /// to change to, and not the initial state) to the State that you would like to transition to.
    /// 
    /// The TransitionPath contains an ordered list of functions that can be executed, in order, to transition to the new state.
    /// 
    /// Functions specified in the TransitionPath are to be on the actual machine that it pertains to, such that if the
    /// path contains three functions to be executed, it can stay on the same level (like a leaf node which doesn't contain a sub
    /// state machine), or it
    /// could traverse downward three levels.
    /// </summary>
    public class TransitionPath : IEnumerable
    {
        /// <summary>
        /// Functions in execution order; enumeration returns MethodInfo objects.
        /// </summary>
        readonly ArrayList m_transitionFunctions = new ArrayList();

        /// <summary>
        /// TransitionPath Constructor 
        /// </summary>
        public TransitionPath()
        {
            // Starts with no functions; ToState is 100 until set.
            ToState = 100;
        }

        /// <summary>
        /// Transition path create from a string of function names, kept around for backward compatibility
        /// </summary>
        /// <param name="toState">The state to transition to</param>
        /// <param name="transitionFunctions">The name of each transition function, which will be converted into a use via reflection, much slower,
        /// but maintains backwards compatibility</param>
        /// <param name="type">the type of the class to find the functions on</param>
        public TransitionPath(int toState, IEnumerable<string> transitionFunctions, Type type)
        {
            ToState = toState;
            foreach (string name in transitionFunctions)
            {
                // Finds public and non-public instance methods by name only; static methods are
                // not found. A name with overloads makes GetMethod throw AmbiguousMatchException.
                MethodInfo transFunction =
                type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                // A bad name fails here at construction, not when the path is run.
                if (transFunction == null)
                    throw new StateMachineException(Resources.CriticalStateMachineError);
                m_transitionFunctions.Add(transFunction);
            }
        }

        /// <summary>
        /// Transition path end state and each function to execute to get to the new state.
        /// </summary>
        /// <param name="toState">The state to transition to</param>
        /// <param name="transitionPaths">The commands to execute to get to the new state from this one</param>
        public TransitionPath(int toState, MethodInfo[] transitionPaths)
        {
            ToState = toState;
            // Every entry is checked before any is added, so a null entry leaves the path empty.
            foreach (MethodInfo transFunction in transitionPaths)
            {
                if (transFunction == null)
                    throw new StateMachineException(Resources.CriticalStateMachineError);
            }

            // Array order becomes execution order.
            m_transitionFunctions.AddRange(transitionPaths);
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_transitionFunctions.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// To state that the transition path function will set this state machine to
        /// </summary>
        /// <value>the leaf node to transition to</value>
        public int ToState { get; set; }

        /// <summary>
        /// A list of method info objects from the state machine (through reflection),
        /// i.e. these paths are on the state machine they Transition Path Attributes are on.
        /// </summary>
        public MethodInfo[] TransitionPaths
        {
            get
            {
                // Returns a copy, so changing the array does not change the path.
                MethodInfo[] methodInfo = new MethodInfo[m_transitionFunctions.Count];
                m_transitionFunctions.CopyTo(methodInfo);
                return methodInfo;
            }
            set
            {
                // Appends to the existing functions rather than replacing them; setting twice
                // keeps both sets.
                m_transitionFunctions.AddRange(value);
            }
        }
    }
}
