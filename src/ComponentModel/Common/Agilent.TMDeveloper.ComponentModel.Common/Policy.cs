using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;

namespace Agilent.TMDeveloper.ComponentModel
{
    #region Policy Item Definition

    /// <summary>
    /// An abstract collection of policies.
    /// </summary>
    public abstract class PolicyCollection
    {
        /// <summary>
        /// A <see cref="System.Collections.Hashtable"/> containing all policy values. The 
        /// hash table is the storage location for all policy values.
        /// </summary>
        protected Hashtable InnerData;

        /// <summary>
        /// Initializes a new instance of <see cref="PolicyCollection"/>. 
        /// </summary>
        protected PolicyCollection()
        {
            // Lookups on a missing name return null rather than throwing, so a stored null and an
            // absent name read the same.
            InnerData = new Hashtable();
        }

        /// <summary>
        /// Retrieves the value of a policy by name.
        /// </summary>
        /// <param name="policyName">The name of the policy to retrieve.</param>
        /// <param name="type">The type to cast the policy to. This is optional; supplying null will return the object as a type <see cref="object"/>.</param>
        /// <returns>An <see cref="object"/> representing the value of the policy.</returns>
        public virtual object GetPolicy(string policyName, Type type)
        {
            // The Hashtable indexer throws ArgumentNullException for a null name.
            object policy = InnerData[policyName];
            if (policy == null)
            {
                return null;
            }
            // A value of the requested type is returned without conversion. Other values are
            // converted with the invariant culture and throw if they cannot be.
            if (type == null || type.IsInstanceOfType(policy))
            {
                return policy;
            }
            else
            {
                return Convert.ChangeType(policy, type, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Retrives the value of a policy by name.
        /// </summary>
        /// <param name="policyName">The name of the policy to retrieve.</param>
        /// <param name="defaultValue">The value to return if the policy is not found.</param>
        /// <returns>An <see cref="object"/> representing the value of the policy.</returns>
        public virtual object GetPolicy(string policyName, object defaultValue)
        {
            object policy = InnerData[policyName];
            if (policy == null)
            {
                return defaultValue;
            }
            // The runtime type of the default is the target type. A stored "2" read with a default
            // of 0 returns the int 2. A null default returns the stored object unconverted.
            if (defaultValue == null || defaultValue.GetType().IsInstanceOfType(policy))
            {
                return policy;
            }
            else
            {
                return Convert.ChangeType(policy, defaultValue.GetType(), CultureInfo.InvariantCulture);
            }
        }

        PolicyChangedHandler m_policyChanged;

        /// <summary>
        /// Occurs when a policy has been changed
        /// </summary>
        public event PolicyChangedHandler PolicyChanged
        {
            add
            {
                // This is a lock-free add. The combined delegate is built from a snapshot and
                // published with CompareExchange, and the loop retries if another thread replaced
                // the field first.
                PolicyChangedHandler policyChanged = m_policyChanged;
                PolicyChangedHandler policyChangedPrevious;
                do
                {
                    policyChangedPrevious = policyChanged;
                    PolicyChangedHandler policyChangedNew = (PolicyChangedHandler)Delegate.Combine(policyChangedPrevious, value);
                    policyChanged = Interlocked.CompareExchange(ref m_policyChanged, policyChangedNew, policyChangedPrevious);
                } while ( policyChanged != policyChangedPrevious );
            }
            remove
            {
                // This mirrors add. Removing an absent handler leaves the field unchanged and
                // exits on the first pass.
                PolicyChangedHandler policyChanged = m_policyChanged;
                PolicyChangedHandler policyChangedPrevious;
                do
                {
                    policyChangedPrevious = policyChanged;
                    PolicyChangedHandler policyChangedNew = (PolicyChangedHandler)Delegate.Remove(policyChangedPrevious, value);
                    policyChanged = Interlocked.CompareExchange(ref m_policyChanged, policyChangedNew, policyChangedPrevious);
                } while ( policyChanged != policyChangedPrevious );
            }
        }

        /// <summary>
        /// Invokes the PolicyChanged event
        /// </summary>
        /// <param name="policyName"></param>
        protected virtual void OnPolicyChanged(string policyName)
        {
            // This class never raises the event itself, so a subclass that changes InnerData must
            // call this for listeners to hear of it. Only the name is passed, not the old or new
            // value. Handlers run synchronously on the caller's thread.
            if (m_policyChanged != null)
            {
                m_policyChanged(this, new PolicyChangedEventArgs(policyName));
            }
        }

    }

    /// <summary>
    /// Arguments for the <see cref="PolicyCollection.PolicyChanged"/> event.
    /// </summary>
    public class PolicyChangedEventArgs
    {
        readonly string m_PolicyName = string.Empty;

        /// <summary>
        /// Initializes a new instance of <see cref="PolicyChangedEventArgs"/> with the given name of the policy.
        /// </summary>
        /// <param name="policyName">The name of the policy that has changed.</param>
        public PolicyChangedEventArgs(string policyName)
        {
            // The constructor overwrites the empty-string default, so PolicyName is null when the
            // caller passes null.
            m_PolicyName = policyName;
        }

        /// <summary>
        /// Gets the name of the policy that has changed.
        /// </summary>
        public string PolicyName
        {
            get
            {
                return m_PolicyName;
            }
        }
    }

    #endregion
}
