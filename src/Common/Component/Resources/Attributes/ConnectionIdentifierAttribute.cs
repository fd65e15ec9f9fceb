/*
 * Marks a class, property or field with the path names that identify a connection. The names come
 * from one of three sources: an enumeration's member names, channel numbers counted from zero, or
 * explicit strings. Each constructor fills the name list once. The read-only properties expose
 * that list, plus the enumeration type or channel count when those forms were used, and the
 * attribute counts as default when the list is empty.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates that a given property or class identifies a connection.
    /// </summary>
    [DesignerSerializer("Agilent.TMDeveloper.Design.ConnectionIdentifierAttributeSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(CodeDomSerializer))]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class ConnectionIdentifierAttribute : Attribute
    {
        private readonly bool m_channeled;
        private readonly System.Type m_connectionIdentifierEnumType;
        private readonly int m_numChannels;
        private readonly string[] m_pathNames = new string[0];


        /// <summary>
        /// Rejects non-enumeration types, including null, with ArgumentException before reading
        /// names. EnumType stays null and NumberOfChannels stays zero when the other constructors
        /// are used.
        /// </summary>
        public ConnectionIdentifierAttribute(System.Type connectionIdentifierEnumType)
        {
	        if (!typeof (System.Enum).IsAssignableFrom(connectionIdentifierEnumType))
            {
                throw new System.ArgumentException("Type must be an enumeration type.");
            }
            m_connectionIdentifierEnumType = connectionIdentifierEnumType;
            m_pathNames = System.Enum.GetNames(connectionIdentifierEnumType);
        }

        /// <summary>
        /// Path names are the decimal channel numbers, so 3 gives "0", "1", "2". A zero or negative
        /// count gives an empty list, which makes IsDefaultAttribute true.
        /// </summary>
        public ConnectionIdentifierAttribute(int numberOfChannels)
        {
            m_numChannels = numberOfChannels;
            var al = new ArrayList();
            for (int t = 0; t < numberOfChannels; t++)
            {
                al.Add(string.Format("{0}", t));
            }
            m_pathNames = (string[]) al.ToArray(typeof (string));
            m_channeled = true;
        }

        public ConnectionIdentifierAttribute(params string[] vals)
        {
            var al = new ArrayList(vals);
            // ArrayList.Remove drops only the first empty string, so {"A", "", "B", ""} yields
            // {"A", "B", ""}.
            al.Remove(string.Empty);
            m_pathNames = (string[]) al.ToArray(typeof (string));
        }

        public ConnectionIdentifierAttribute(string val)
            : this(new[] {val})
        {
        }

        public ConnectionIdentifierAttribute(string val1, string val2)
            : this(new[] {val1, val2})
        {
        }

        public ConnectionIdentifierAttribute(string val1, string val2, string val3)
            : this(new[] {val1, val2, val3})
        {
        }

        public System.Type EnumType
        {
            get { return m_connectionIdentifierEnumType; }
        }

        [TypeConverter(typeof (TmStringArrayTypeConverter))]
        public string[] PathNames
        {
            get { return m_pathNames; }
        }

        public int NumberOfChannels
        {
            get { return m_numChannels; }
        }

        [Browsable(false)]
        public bool Channeled
        {
            get { return m_channeled; }
        }

        public override bool IsDefaultAttribute()
        {
            return m_pathNames.Length == 0;
        }
    }
}
