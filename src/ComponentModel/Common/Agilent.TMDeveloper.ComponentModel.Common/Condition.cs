using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// A collection of conditions.
    /// </summary>
    public abstract class ConditionCollection
    {
        /// <summary>
        /// A <see cref="System.Collections.Hashtable"/> containing all condition values. The 
        /// hash table is the storage location for all condition values.
        /// </summary>
        protected Hashtable InnerData;

        /// <summary>
        /// Initializes a new instance of <see cref="ConditionCollection"/>.
        /// </summary>
        protected ConditionCollection()
        {
            // Lookups on a missing name return null rather than throwing, so a stored null and an
            // absent name read the same.
            InnerData = new Hashtable();
        }

        /// <summary>
        /// Retrieves the value of a condition by name.
        /// </summary>
        /// <param name="conditionName">The name of the condition to retrieve.</param>
        /// <param name="type">The type to cast the condition to. This is optional; supplying null will return the object as type object.</param>
        /// <returns>An <see cref="object"/> representing the value of the conditionName</returns>
        public virtual object GetCondition(string conditionName, Type type)
        {
            // The Hashtable indexer throws ArgumentNullException for a null name. A missing name
            // yields null here.
            object condition = InnerData[conditionName];
            if (condition == null)
            {
                return null;
            }
            // A value that already fits the requested type is returned as stored. Anything else
            // goes through Convert.ChangeType with the invariant culture, so a stored "1.5"
            // becomes 1.5 whatever the thread culture is. A value that is not IConvertible, or a
            // string that does not parse, throws instead.
            if (type == null || type.IsInstanceOfType(condition))
            {
                return condition;
            }
            else
            {
                return Convert.ChangeType(condition, type, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Retrives the value of a condition by name.
        /// </summary>
        /// <param name="conditionName">The name of the condition to retrieve.</param>
        /// <param name="defaultValue">The value to return if the condition is not found.</param>
        /// <returns>An <see cref="object"/> representing the value of the condition.</returns>
        public virtual object GetCondition(string conditionName, object defaultValue)
        {
            object condition = InnerData[conditionName];
            if (condition == null)
            {
                return defaultValue;
            }
            // The runtime type of the default is the target type. A stored "3" read with a default
            // of 0 comes back as the int 3. A null default turns conversion off and returns the
            // stored object as it is.
            if (defaultValue == null || defaultValue.GetType().IsInstanceOfType(condition))
            {
                return condition;
            }
            else
            {
                return Convert.ChangeType(condition, defaultValue.GetType(), CultureInfo.InvariantCulture);

            }
        }

        /// <summary>
        /// Sets the value of a condition by name.
        /// </summary>
        /// <param name="conditionName">THe name of the condition to set.</param>
        /// <param name="value">The new value of the condition.</param>
        public virtual void SetCondition(string conditionName, object value)
        {
            // The old value is read before the overwrite so the event can report both. The event
            // fires even when the new value equals the old one.
            object oldValue = InnerData[conditionName];
            InnerData[conditionName] = value;
            OnConditionChanged(conditionName, oldValue, value);
        }

        ConditionChangedHandler m_conditionChanged;

        /// <summary>
        /// Occurs when a condition has changed.
        /// </summary>
        public event ConditionChangedHandler ConditionChanged
        {
            add
            {
                // This is a lock-free add. Delegates are immutable, so the combined delegate is
                // built from a snapshot and published with CompareExchange. If another thread
                // swapped the field in the meantime, the loop retries from the value it found.
                ConditionChangedHandler conditionChanged = m_conditionChanged;
                ConditionChangedHandler conditionChangedPrevious;
                do
                {
                    conditionChangedPrevious = conditionChanged;
                    ConditionChangedHandler conditionChangedNew = (ConditionChangedHandler)Delegate.Combine(conditionChangedPrevious, value);
                    conditionChanged = Interlocked.CompareExchange(ref m_conditionChanged, conditionChangedNew, conditionChangedPrevious);
                } while ( conditionChanged != conditionChangedPrevious );
            }
            remove
            {
                // This mirrors add. Removing a handler that was never added leaves the field
                // unchanged and ends the loop on the first pass.
                ConditionChangedHandler conditionChanged = m_conditionChanged;
                ConditionChangedHandler conditionChangedPrevious;
                do
                {
                    conditionChangedPrevious = conditionChanged;
                    ConditionChangedHandler conditionChangedNew = (ConditionChangedHandler)Delegate.Remove(conditionChangedPrevious, value);
                    conditionChanged = Interlocked.CompareExchange(ref m_conditionChanged, conditionChangedNew, conditionChangedPrevious);
                } while ( conditionChanged != conditionChangedPrevious );
            }
        }

        
        /// <summary>
        /// Invokes the ConditionChanged event.
        /// </summary>
        /// <param name="conditionName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected virtual void OnConditionChanged(string conditionName, object oldValue, object newValue)
        {
            // Handlers run synchronously on the thread that called SetCondition. An exception
            // thrown by a handler reaches that caller after the value is already stored.
            if (m_conditionChanged != null)
            {
                m_conditionChanged(this, new ConditionChangedEventArgs(conditionName, oldValue, newValue));

            }
        }
    }
    /// <summary>
    /// Arguments for the <see cref="ConditionCollection.ConditionChanged"/> event.
    /// </summary>
    public class ConditionChangedEventArgs
    {
        readonly string m_ConditionName = string.Empty;

        readonly object m_OldValue;
        readonly object m_NewValue;

        /// <summary>
        /// Initializes a new instance of <see cref="ConditionChangedEventArgs"/> with the given name of the condition and the
        /// old and new condition values.
        /// </summary>
        /// <param name="conditionName">The name of the condition that has changed.</param>
        /// <param name="oldValue">The old condition value.</param>
        /// <param name="newValue">The new condition value.</param>
        public ConditionChangedEventArgs(string conditionName, object oldValue, object newValue)
        {
            // The constructor overwrites the empty-string default, so ConditionName is null when
            // the caller passes null.
            m_ConditionName = conditionName;
            m_OldValue = oldValue;
            m_NewValue = newValue;
        }

        /// <summary>
        /// Gets the name of the condition that has changed.
        /// </summary>
        public string ConditionName
        {
            get
            {
                return m_ConditionName;
            }
        }

        /// <summary>
        /// Gets the old value of the condition.
        /// </summary>
        public object OldValue
        {
            get
            {
                return m_OldValue;
            }
        }

        /// <summary>
        /// Gets the new value of the condition.
        /// </summary>
        public object NewValue
        {
            get
            {
                return m_NewValue;
            }
        }
    }
}
