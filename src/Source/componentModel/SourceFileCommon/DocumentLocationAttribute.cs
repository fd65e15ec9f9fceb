using System;
using System.Collections;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates a list of URL link locations and the entry points in the Help documentation
    /// for the specific Driver package.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    [System.ComponentModel.Design.Serialization.DesignerSerializer(
    "Agilent.TMDeveloper.Design.DocumentLocationAttributeSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
    typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    public sealed class DocumentLocationAttribute : Attribute
    {
        /// <summary>
        /// The DesignerSerializer type is loaded by its assembly-qualified name at design time, so
        /// that string must match the design assembly's name, version and key token.
        /// </summary>
        private string[] m_vals;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentLocationAttribute"/> class with a array of link location.
        /// </summary>
        /// <param name="urlLocations">link locations of documentation</param>
        public DocumentLocationAttribute(params string[] urlLocations)
        {
            // The entries are copied into a new list, which leaves the caller's array untouched.
            // The fixed-arity constructors all forward here.
            var tmpList = new ArrayList(urlLocations);
            tmpList.Remove(string.Empty);
            m_vals = (string[])tmpList.ToArray(typeof(string));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentLocationAttribute"/> class with one link location.
        /// </summary>
        /// <param name="val">location 1</param>
        public DocumentLocationAttribute(string val)
            : this(new string[] { val })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentLocationAttribute"/> class with two link location.
        /// </summary>
        /// <param name="val1">location 1</param>
        /// <param name="val2">location 2</param>
        public DocumentLocationAttribute(string val1, string val2)
            : this(new string[] { val1, val2 })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentLocationAttribute"/> 
        /// class with three link locations.
        /// </summary>
        /// <param name="val1">location 1</param>
        /// <param name="val2">location 2</param>
        /// <param name="val3">location 3</param>
        public DocumentLocationAttribute(string val1, string val2, string val3)
            : this(new string[] { val1, val2, val3 })
        {
        }

        /// <summary>
        /// Gets and sets an array of strings that specify link locations and 
        /// includes the URL entry point in the Help documentation
        /// for the specific Driver package.
        /// </summary>
        [TypeConverter(typeof(TmStringArrayTypeConverter))]
        public string[] DocumentLocation
        {
            get { return m_vals; }
            // The setter stores the array as given, without filtering, so it may contain empty or
            // null entries.
            set { m_vals = value; }
        }

        /// <summary>
        /// Indicates whether the value of this instance is the attribute's default value.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            // True when every entry is null or empty, including an empty array such as
            // [DocumentLocation()].
            foreach(string value in m_vals)
            {
                if(!string.IsNullOrEmpty(value))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
