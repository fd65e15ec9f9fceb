using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// This class represents the additional outcomes that are supported by delivered modules.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class SupplementalOutcomes : IEnumerable<KeyValuePair<string, Outcome>>
    {
        /// <summary>
        /// A private data member, so deserialization restores the dictionary without running any
        /// constructor. String keys use the default comparer, which is ordinal and case-sensitive.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        private Dictionary<string, Outcome> m_outcomes;

        /// <summary>
        /// The constructors are internal and the class has no public mutators, so the contents are
        /// fixed once it is built.
        /// </summary>
        internal SupplementalOutcomes()
        {
            m_outcomes = new Dictionary<string, Outcome>();
        }

        internal SupplementalOutcomes(IDictionary<string, Outcome> suplementalOutcomes)
        {
            // The dictionary is copied, so the caller's dictionary and this instance do not share
            // storage.
            m_outcomes = new Dictionary<string, Outcome>(suplementalOutcomes);
        }

        internal SupplementalOutcomes(IEnumerable<KeyValuePair<string, Outcome>> suplementalOutcomes)
        {
            // A repeated or null key throws during ToDictionary.
            m_outcomes = suplementalOutcomes.ToDictionary(i => i.Key, i => i.Value);
        }

        /// <summary>
        /// This method determines whether a particular judgment name is already registered.
        /// </summary>
        /// <param name="judgmentName">The judgment name.</param>
        /// <returns>Returns <c>true</c> if the specified judgment name is already registered.</returns>
        public bool ContainsKey(string judgmentName)
        {
            return m_outcomes.ContainsKey(judgmentName);
        }

        /// <summary>
        /// Gets the value associated with the specified judgment name.
        /// </summary>
        /// <param name="judgmentName">Judgment name</param>
        /// <returns>Judgmment result.</returns>
        public Outcome this[string judgmentName]
        {
            // A missing name throws KeyNotFoundException; use TryGetValue when the name may be
            // absent.
            get { return m_outcomes[judgmentName]; }
        }

        /// <summary>
        /// Gets all judgment names.
        /// </summary>
        /// <value>Returns all the judgment name keys.</value>
        public IEnumerable<string> JudgmentNames
        {
            get { return m_outcomes.Keys; }
        }

        /// <summary>
        /// Gets the specified judgment value, or <see langword="null"/> if it is not registered.
        /// </summary>
        /// <param name="judgmentName">Judgment name</param>
        /// <param name="value">Found judgment.</param>
        /// <returns><see langword="true"/> if found, otherwise <see langword="false"/>.</returns>
        public bool TryGetValue(string judgmentName, out Outcome value)
        {
            return m_outcomes.TryGetValue(judgmentName, out value);
        }

        IEnumerator<KeyValuePair<string, Outcome>> IEnumerable<KeyValuePair<string, Outcome>>.GetEnumerator()
        {
            // Enumeration order follows the dictionary and is not guaranteed to match insertion
            // order.
            return m_outcomes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_outcomes.GetEnumerator();
        }
    }
}
