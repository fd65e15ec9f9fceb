using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// This class associates a set of options with a particular object; or, enumerates their latent presence in a particular object.
    /// </summary>
    [DataContract]
    public class Options : IEnumerable<string>
    {
        /// <summary>
        /// The serializer writes and reads this field directly. A deserialized instance therefore
        /// gets its list from the data and never passes through the constructor's trimming and
        /// de-duplication.
        /// </summary>
        [DataMember]
        List<string> m_options = new List<string>();

        /// <summary>
        /// Creates an empty list of options.
        /// </summary>
        public Options()
        {
        }

        /// <summary>
        /// Creates a list of options from the given list of strings. That it must not be null.
        /// </summary>
        /// <param name="options">The source of the options.</param>
        public Options(IEnumerable<string> options)
        {
            // Entries are trimmed and blank ones dropped. For example, [" a", "b ", "  ", "a"]
            // becomes ["a", "b"]. A null element throws NullReferenceException from Trim, and a
            // null sequence throws as well.
            m_options.AddRange(options
                                .Where(option => (!string.IsNullOrEmpty(option.Trim())))
                                .Select(option => option.Trim()));

            // Distinct is case-sensitive and keeps the first occurrence of each entry in its
            // original order.
            m_options = m_options.Distinct().ToList();
        }

        /// <summary>
        /// Gets the number of options.
        /// </summary>
        public int Length
        {
            get { return m_options.Count; }
        }

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return m_options.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_options.GetEnumerator();
        }

        /// <summary>
        /// Determines whether or not the set of options contains the given option.
        /// </summary>
        /// <param name="option">The option to test.</param>
        /// <returns>True if the set contains it; otherwise, false.</returns>
        public bool Contains(string option)
        {
            // The argument is trimmed before the lookup, so " a " matches "a". A null argument
            // throws.
            return m_options.Contains(option.Trim());
        }

        /// <summary>
        /// Determines whether or not the set contains all of the options in the given set.
        /// </summary>
        /// <param name="options">The subset to test.</param>
        /// <returns>True of the set contains all the options in the given set; otherwise, false.</returns>
        public bool ContainsAll(Options options)
        {
            foreach (string option in options.m_options)
            {
                if (!m_options.Contains(option.Trim()))
                {
                    return false; 
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether this set of options is equivalent to the given set.
        /// </summary>
        /// <param name="options">The set to compare to.</param>
        /// <returns>True if the sets are equivalent; otherwise, false.</returns>
        public bool Equals(Options options)
        {
            // When the lists are free of duplicates, as the constructor ensures, equal counts plus
            // one-way containment mean the two sets match. Order is ignored.
            if (Length != options.Length)
            {
                return false;
            }

            foreach (string option in options.m_options)
            {
                if (!m_options.Contains(option.Trim()))
                {
                    return false; 
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the given object is equivalent to this options object.
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public override bool Equals(object options)
        {
            if (options == null)
            {
                return false;
            }

            // Only the exact Options type takes this path. A subclass, or any other
            // IEnumerable<string> such as a string[], is first rebuilt as an Options, so it is
            // trimmed and de-duplicated before the comparison.
            if (options.GetType().Equals(typeof(Options)))
            {
                return Equals((Options)options);
            }

            if (typeof(System.Collections.Generic.IEnumerable<string>).IsAssignableFrom(options.GetType()))
            {
                return Equals(new Options((System.Collections.Generic.IEnumerable<string>)options));
            }

            return false;
        }

        /// <summary>
        /// Implements the logical equals for IOptions.
        /// </summary>
        /// <param name="lhs">The left hand side.</param>
        /// <param name="rhs">The right hand side.</param>
        /// <returns>True, if they are logically equal; otherwise, false.</returns>
        public static bool operator ==(Options lhs, Options rhs)
        {
            // object.Equals returns true for two nulls and false for one null. Otherwise it calls
            // the virtual Equals(object).
            return object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Implements the logical does not equals for IOptions.
        /// </summary>
        /// <param name="lhs">The left hand side.</param>
        /// <param name="rhs">The right hand side.</param>
        /// <returns>True, if they are logically not equal; otherwise, false.</returns>
        public static bool operator !=(Options lhs, Options rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Gets the hash code for this set.
        /// </summary>
        /// <returns>The hash code for this set.</returns>
        public override int GetHashCode()
        {
            // XOR does not depend on order, which matches Equals ignoring order. An empty set
            // hashes to 0.
            int result = 0;

            foreach (string option in m_options)
            {
                result = result ^ option.GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// Determines whether the set contains any of the options in the given set.
        /// </summary>
        /// <param name="options">The set of options to test against.</param>
        /// <returns>True if any of the given options are in this set; otherwise, false.</returns>
        public bool ContainsAny(Options options)
        {
            foreach (string option in options.m_options)
            {
                if (m_options.Contains(option.Trim()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the options in this container as an array.
        /// </summary>
        /// <returns>An array of options.</returns>
        public string[] ToArray()
        {
            return m_options.ToArray();
        }

        /// <summary>
        /// Gets a string representation of this object, which is a comma separated list.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            // The separator is a bare comma with no space, and Parse splits on commas. An option
            // that itself contains ',' or ';' would be split on the way back.
            return ToString(",");
        }

        /// <summary>
        /// Gets a string representation of this object separated by the given separator.
        /// </summary>
        /// <param name="separator">The separator to separate the options in this collection on.</param>
        /// <returns>A string representation of this object.</returns>
        public string ToString(string separator)
        {
            return string.Join(separator, m_options.ToArray());
        }
       
        /// <summary>
        /// Parses a string representation as an instance of a Options.
        /// </summary>
        /// <param name="value">The string containing options to parse.</param>
        /// <returns>An instance of a <see cref="Options"/>.</returns>
        public static Options Parse(string value)
        {
            // Commas and semicolons both separate. "a, b;;c" yields ["a", "b", "c"] because blanks
            // are dropped. A null value throws.
            return new Options(value.Trim().Split(new char[] { ',', ';' }));
        }
    }
}
