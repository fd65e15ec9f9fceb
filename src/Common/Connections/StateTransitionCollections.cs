using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// A collection of path names as a single property.
    /// </summary>
    [Editor( typeof( PathNameCollectionEditor ), typeof( UITypeEditor ) )]
    public class PathNameCollection : System.Collections.ObjectModel.Collection<string>, ICloneable
    {
        /// <summary>
        /// Each call returns a new array, so changing it leaves the collection unchanged.
        /// </summary>
        [Browsable(false)]
        public string[] PathNames => this.ToArray();

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Override to represent the <see cref="T:System.String" /> the constituent objects.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.String" />.
        /// </returns>
        public override string ToString()
        {
            // Example: {"A","B"} gives "A,B", and an empty collection gives an empty string.
            return Count > 0 ? string.Join(",", this.ToArray()) : string.Empty;
        }

        /// <summary>
        /// Determines whether two instances of this class implementation are equivalent.
        /// </summary>
        /// <param name="pNC">The path name collection to compare to this one.</param>
        /// <returns></returns>
        public bool Equals( PathNameCollection pNC )
        {
            // The comparison ignores order: counts must match and every name here must occur in
            // pNC. Example: {A,B} equals {B,A}.
            if( Count != pNC.Count )
            {
                return false;
            }

            foreach( string s in this )
            {
                if( !pNC.Contains( s ) )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether two instances of this class implementation are equivalent.
        /// </summary>
        /// <param name="obj">The path Name Collection to compare to this one.</param>
        /// <returns></returns>
        public override bool Equals( object obj )
        {
            // Returns false for null or for any other type.
            return ( obj is PathNameCollection ) && Equals( obj as PathNameCollection );
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode" /> is suitable for use in hashing
        /// algorithms and data structures such as a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // XOR keeps the hash independent of order, matching Equals. An empty collection hashes
            // to 0, and a name that appears twice cancels itself.
            int result = 0;
            foreach( string cp in this )
            {
                result ^= cp.GetHashCode();
            }
            return result;
        }

        /// <summary>
        /// Clone the path naem collection
        /// </summary>
        /// <returns></returns>
        public PathNameCollection Clone()
        {
            PathNameCollection clone = new PathNameCollection();
            foreach( string cp in this )
            {
                clone.Add( cp );
            }

            return clone;
        }
    }

    /// <summary>
    /// editor for PathNameCollection.
    /// </summary>
    class PathNameCollectionEditor : UITypeEditor
    {
        private readonly UITypeEditor m_underlyingEditor;

        public PathNameCollectionEditor()
        {
            // All editing is delegated to the editor registered for string[].
            m_underlyingEditor = (UITypeEditor)TypeDescriptor.GetEditor(typeof(string[]), typeof(UITypeEditor));
        }

        /// <summary>
        /// Gets the edit style.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return m_underlyingEditor.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PathNameCollection actualValue = (PathNameCollection)value;

            string[] values = actualValue.PathNames;
            string[] newValues = (string[])m_underlyingEditor.EditValue(context, provider, values);

            // Contents change only when the editor returns a different array. The same
            // PathNameCollection instance is cleared and refilled, so its owner keeps its
            // reference.
            if ((newValues != null) && (newValues != values))
            {
                actualValue.Clear();
                foreach (string s in newValues)
                {
                    actualValue.Add(s);
                }
            }

            return actualValue;
        }
    }

    /// <summary>
    /// A collection of State Transitions
    /// </summary>
    [Editor(typeof(StateTransitionsEditor), typeof(UITypeEditor))]
    public class StateTransitions : System.Collections.ObjectModel.Collection<StateTransition>
    {
        readonly State m_owner;

        public StateTransitions(State owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Returns the first transition whose Name equals name (ordinal, case-sensitive), or null.
        /// </summary>
        public StateTransition this[string name] => this.FirstOrDefault(sT => sT.Name == name);

        public StateTransition Add()
        {
            StateTransition stateTransition = new StateTransition( m_owner );
            Add( stateTransition );
            return stateTransition;
        }

        /// <summary>
        /// Every insert, including Add(), takes this collection's owner and gets a unique Name. An
        /// empty Name falls back to PreviousState.
        /// </summary>
        protected override void InsertItem(int index, StateTransition item)
        {
            item.SetOwner( m_owner );
            // The name is made unique before base.InsertItem, while the item is not yet in the
            // collection.
            item.Name = GetUniqueName(item.Name == string.Empty ? item.PreviousState : item.Name);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, StateTransition item)
        {
            base.SetItem(index, item);
            item.SetOwner( m_owner );
            item.Name = GetUniqueName(item.Name == string.Empty ? item.PreviousState : item.Name);
        }

        /// <summary>
        /// The base name is used as is if free; otherwise a counter from 1 is appended. Example:
        /// with "Idle" and "Idle1" taken, the result is "Idle2".
        /// </summary>
        private string GetUniqueName(string baseName)
        {
            var i = 1;
            var element = baseName;
            while ( Contains( element ) )
            {
                element = baseName + i;
                i++;
            }

            return element;
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>
        /// Gets the transition from.
        /// </summary>
        /// <param name="previousState">State of the previous.</param>
        /// <returns></returns>
        public virtual IList GetTransitionFrom( string previousState )
        {
            // Spaces are ignored on both sides, so "Power On" matches "PowerOn". Returns an empty
            // list when nothing matches.
            return this.Where(tF => tF.PreviousState.Replace(" ", "") == previousState.Replace(" ", "")).ToList();
        }

        /// <summary>
        /// Gets a value indicating whether [is transition exists] [the specified previous state].
        /// </summary>
        /// <param name="previousState">State of the previous.</param>
        /// <param name="filterProvider">The filter provider.</param>
        /// <returns>
        /// 	<c>true</c> if [is transition exists] [the specified previous state]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsTransitionExists( string previousState, IFilterProvider filterProvider )
        {
            // A transition exists only when the provider's ApplyFilter picks a non-null result
            // from the matching transitions.
            return filterProvider.ApplyFilter( GetTransitionFrom( previousState ) ) != null;
        }
    }

    public class StateTransitionsEditor : CollectionEditor
    {
        public StateTransitionsEditor(Type type)
            : base( type )
        {
        }

        protected override object CreateInstance( Type itemType )
        {
            if( itemType == typeof( StateTransition ) )
            {
                // A transition created in the designer takes the edited State as owner. The owner
                // is null when the instance is not a State.
                return new StateTransition(Context.Instance as State);
            }
            return base.CreateInstance( itemType );
        }
    }
}
