using System;
using System.Collections;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates keywords about the specific Driver package.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    [System.ComponentModel.Design.Serialization.DesignerSerializer(
        "Agilent.TMDeveloper.Design.KeywordsAttributeSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
        typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    public sealed class KeywordsAttribute : Attribute
    {
        /// <summary>
        /// The DesignerSerializer type is loaded by its assembly-qualified name at design time, so
        /// that string must match the design assembly exactly.
        /// </summary>
        private string[] m_vals;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordsAttribute"/> class.
        /// with variable number of keyword
        /// </summary>
        /// <param name="vals">The keywords</param>
        /// <seealso cref="Agilent.TMDeveloper.ComponentModel.KeywordsAttribute.Keywords"/>
        public KeywordsAttribute(params string[] vals)
        {
            // The entries are copied into a new list, which leaves the caller's array untouched.
            // The fixed-arity constructors forward here.
            var tmpList = new ArrayList(vals);
            tmpList.Remove(string.Empty);
            m_vals = (string[])tmpList.ToArray(typeof(string));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordsAttribute"/> class.
        /// </summary>
        /// <param name="val">keyword 1</param>
        public KeywordsAttribute(string val)
            : this(new string[] { val })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordsAttribute"/> class
        /// with two keywords
        /// </summary>
        /// <param name="val1">keyword 1</param>
        /// <param name="val2">keyword 2</param>
        public KeywordsAttribute(string val1, string val2)
            : this(new string[] { val1, val2 })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordsAttribute"/> class
        /// with three keywords
        /// </summary>
        /// <param name="val1">keyword 1</param>
        /// <param name="val2">keyword 2</param>
        /// <param name="val3">keyword 3</param>
        public KeywordsAttribute(string val1, string val2, string val3)
            : this(new string[] { val1, val2, val3 })
        {
        }

        /// <summary>
        /// Gets an array of strings that represent keywords about the
        /// specific Driver package.
        /// </summary>
        [TypeConverter(typeof(TmStringArrayTypeConverter))]
        public string[] Keywords
        {
            get { return m_vals; }
            // The setter stores the array as given, without removing empty entries.
            set { m_vals = value; }
        }

        /// <summary>
        /// Indicates whether the value of this instance is the attribute's default value.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            foreach (string value in m_vals)
            {
                // Only entries equal to string.Empty count as absent. An empty array is the
                // default.
                if (value != string.Empty)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
