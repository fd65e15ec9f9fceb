/*
 * Immutable power-of-ten prefix identified by its exponent, restricted to the keys of a lazily
 * built static table. The table maps the exponents -24 to 24 (steps of three, plus -2, -1, 1 and
 * 2) to their symbols. Instances come from an exponent, an SiFullPrefix value or a symbol, and
 * each constructor rejects anything outside the table. Equality and hashing use the exponent
 * alone.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Agilent.TMDeveloper.ComponentModel
{
    [ComVisible(false)]
    public class SiPrefix
    {
        #region Member vars
        /// <summary>
        /// Cached unity prefix, created on first use of Default.
        /// </summary>
        private static SiPrefix m_default;
        /// <summary>
        /// Exponent-to-symbol map, filled by Initialize on first access through PrefixHashtable.
        /// </summary>
        private static Hashtable m_prefixHashtable;

        /// <summary>
        /// Decimal exponent; always a key of the table.
        /// </summary>
        private readonly int m_value;
        #endregion


        #region Constructors
        /// <summary>
        /// Creates instance of SiPrefix.
        /// </summary>
        public SiPrefix(int value)
        {
            if (PrefixHashtable.ContainsKey(value))
            {
                m_value = value;
            }
            else
            {
                throw new ArgumentException("Invalid Argument: The value " + value + " does not contain a valid prefix");
            }
        }


        public SiPrefix(SiFullPrefix value)
        {
            // The enum's numeric value must itself be an exponent, since it is looked up as a key.
            if (PrefixHashtable.ContainsKey((int)value))
            {
                m_value = (int)value;
            }
            else
            {
                throw new ArgumentException("Invalid Argument: The value " + value + " does not contain a valid prefix");
            }
        }


        public SiPrefix(string value)
        {
            // Exact, case-sensitive symbol match: "k" gives 3, "K" throws, and the empty string
            // gives the unity exponent 0. Symbols are unique, so the first match found is the only
            // one.
            if (PrefixHashtable.ContainsValue(value))
            {
                foreach (DictionaryEntry entry in PrefixHashtable)
                {
                    if ((string)entry.Value == value)
                    {
                        m_value = (int)entry.Key;
                        break;
                    }
                }
            }
            else
            {
                throw new ArgumentException("Invalid Argument: The Prefix " + value + "is not a valid/supported prefix");
            }
        }
        #endregion


        #region Static Properties
        /// <summary>
        /// Returns default (unity) SiPrefix.
        /// </summary>
        public static SiPrefix Default
        {
            get
            {
                if (m_default == null)
                {
                    m_default = new SiPrefix(0);
                }
                return m_default;
            }
        }


        private static Hashtable PrefixHashtable
        {
            get
            {
                if (m_prefixHashtable == null)
                {
                    // The field is assigned before Initialize runs, because Initialize adds to the
                    // field directly.
                    m_prefixHashtable = new Hashtable();
                    Initialize();
                }
                return m_prefixHashtable;
            }
        }
        #endregion


        #region Instance Properties
        /// <summary>
        /// The numerical value of this SiPrefix.
        /// </summary>
        public int Value
        {
            get { return m_value; }
        }


        /// <summary>
        /// The string representation of this SiPrefix.
        /// </summary>
        public string Prefix
        {
            // Unity maps to the empty string, so Default prints as nothing.
            get { return (string)PrefixHashtable[m_value]; }
        }


        /// <summary>
        /// The string representation of all SiPrefixes.
        /// </summary>
        public static string[] Prefixes
        {
            get
            {
                // Returns a fresh copy of all 21 symbols, including the empty unity one, in
                // Hashtable order rather than by exponent.
                string[] array = new string[PrefixHashtable.Count];
                PrefixHashtable.Values.CopyTo(array, 0);
                return array;
            }
        }
        #endregion


        #region Object Overrides
        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }


        public override bool Equals(object obj)
        {
            // Anything that is not an SiPrefix becomes null and compares unequal.
            return Equals(obj as SiPrefix);
        }
        #endregion


        #region Instance Methods
        public virtual bool Equals(SiPrefix obj)
        {
            // A null argument is never equal; otherwise only the exponents are compared.
            return !object.ReferenceEquals(obj, null) && obj.m_value == this.m_value;
        }
        #endregion


        #region Operator Overloads
        public static bool operator ==(SiPrefix lhs, SiPrefix rhs)
        {
            // object.Equals treats two nulls as equal and a single null as unequal before calling
            // the virtual Equals.
            return object.Equals(lhs, rhs);
        }


        public static bool operator !=(SiPrefix lhs, SiPrefix rhs)
        {
            return !(lhs == rhs);
        }
        #endregion


        #region Methods - Private Static
        private static void Initialize()
        {
            // Keys are decimal exponents, and values are the symbols that ParseUnits matches
            // against unit strings. Add throws if a key repeats.
            m_prefixHashtable.Add(-24, "y");
            m_prefixHashtable.Add(-21, "z");
            m_prefixHashtable.Add(-18, "a");
            m_prefixHashtable.Add(-15, "f");
            m_prefixHashtable.Add(-12, "p");
            m_prefixHashtable.Add(-9, "n");
            m_prefixHashtable.Add(-6, "u");
            m_prefixHashtable.Add(-3, "m");
            m_prefixHashtable.Add(-2, "c");
            m_prefixHashtable.Add(-1, "d");
            m_prefixHashtable.Add(0, string.Empty);
            m_prefixHashtable.Add(1, "da");
            m_prefixHashtable.Add(2, "h");
            m_prefixHashtable.Add(3, "k");
            m_prefixHashtable.Add(6, "M");
            m_prefixHashtable.Add(9, "G");
            m_prefixHashtable.Add(12, "T");
            m_prefixHashtable.Add(15, "P");
            m_prefixHashtable.Add(18, "E");
            m_prefixHashtable.Add(21, "Z");
            m_prefixHashtable.Add(24, "Y");
        }
        #endregion


        #region To String
        public override string ToString()
        {
            return Prefix;
        }
        #endregion
    }
}
