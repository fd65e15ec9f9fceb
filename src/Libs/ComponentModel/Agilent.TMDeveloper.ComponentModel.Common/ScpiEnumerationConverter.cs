using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// This class describes an enumeration element for the conversion to and from instrument and programming environment.
    /// </summary>
    /// <typeparam name="T">The enumeration type</typeparam>
    public class ScpiEnumerationElement<T>
    {
        /// <summary>
        /// The name of the enumeration element
        /// </summary>
        public T Name { get; set; }

        /// <summary>
        /// An alternative name of the enumeration element
        /// </summary>
        public string AsText { get; set; }

        /// <summary>
        /// This string can be used to convert from another conversion format (one of the
        /// alternative values) to another (the enumeration element)
        /// </summary>
        public string CanConvertFrom { get; set; }
    }

    /// <summary>
    /// A type-safe list of elements with types <see cref="ScpiEnumerationElement{T}"/>
    /// </summary>
    /// <typeparam name="T">An enumeration <see cref="ScpiEnumerationElement{T}"/></typeparam>
    public class ScpiEnumerationElementList<T> : List<ScpiEnumerationElement<T>>
    {
        /// <summary>
        /// A convenience method to create enumeration elements quickly
        /// </summary>
        /// <param name="item">The enumeration element to convert</param>
        /// <param name="input">The alternative presentation of the enumeration element</param>
        /// <param name="output">The alternative element the enumeration element can be converted from</param>
        public void Add(T item, string input, string output)
        {
            // input becomes AsText, which is used both when writing and reading. output becomes
            // CanConvertFrom, which is only accepted when reading.
            ScpiEnumerationElement<T> element = new ScpiEnumerationElement<T>();
            element.Name = item;
            element.AsText = input;
            element.CanConvertFrom = output;
            base.Add(element);
        }
    }

    /// <summary>
    /// Use this class to convert between the textual names of enumerations and their enumerated values.
    /// </summary>
    /// <typeparam name="T">Enumeration type</typeparam>
    public class ScpiEnumerationConverter<T> : TypeConverter
    {
        /// <summary>
        /// This list is used to determined if there are any alias used in the conversion of an enumerations name to
        /// it's value and vis-a-versa.
        /// </summary>
        public virtual ScpiEnumerationElementList<T> Conversions
        {
            get
            {
                // Null means plain enum member names are used. A subclass overrides this to supply
                // aliases.
                return null;
            }
        }

        /// <summary>
        /// Determines if a type can be converted from another type
        /// </summary>
        /// <param name="context">I think this is for feedback of the conversion process, I don't know.</param>
        /// <param name="sourceType">The source type, typically string coming into the converter</param>
        /// <returns>returns true if the conversion is possible, false if it is not possible</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
			return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts an incoming value to a desired return type.
        /// </summary>
        /// <param name="context">I think this is for feedback of the conversion process, I don't know.</param>
        /// <param name="culture">The culture to set the return value to if there are date stamp formatting issues</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>The value to return, or what is converted.</returns>
        /// <exception cref="NotSupportedException">the method could not convert the source type to the destination type</exception>
        /// <seealso cref="TypeConverter.ConvertFrom(System.ComponentModel.ITypeDescriptorContext,System.Globalization.CultureInfo,object)"/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Trim strips the line terminator and padding around the response. The comparisons
                // below ignore case anyway.
                string newString = ((string)value).Trim().ToLower();
                if (Conversions == null)
                {
                    // T must be an enum whose underlying type is int, or this cast fails before
                    // the try.
                    int[] values = (int[])Enum.GetValues(typeof(T));
                    try
                    {
                        // A name that matches no member makes First throw, which becomes the
                        // standard NotSupportedException from GetConvertFromException.
                        int enumValue = values.First(enumINT => (String.Compare(newString, Enum.GetName(typeof(T), enumINT), true, CultureInfo.InvariantCulture) == 0));
                        return Enum.ToObject(typeof(T), enumValue);
                    }
                    catch
                    {
                        throw GetConvertFromException(value);
                    }
                }
                else
                {
                    try
                    {
                        // Either alias matches, ignoring case. When several entries share a text,
                        // the first in the list wins.
                        ScpiEnumerationElement<T> enumValue = Conversions.First(
                            enumItem => (String.Compare(newString, enumItem.AsText, true, CultureInfo.InvariantCulture) == 0) || (String.Compare(newString, enumItem.CanConvertFrom, true, CultureInfo.InvariantCulture) == 0)
                        );
                        return enumValue.Name;
                    }
                    catch
                    {
                        throw GetConvertFromException(value);
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts an incoming value into a desired type
        /// </summary>
        /// <param name="context">I think this is for feedback of the conversion process, I don't know.</param>
        /// <param name="culture">The culture to set the return value to if there are date stamp formatting issues.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The type of the value to be converted to.</param>
        /// <returns>Returns the converted value as the destination type.</returns>
        /// <exception cref="NotSupportedException">the method could not convert the source type to the destination type</exception>
        /// <seealso cref="TypeConverter.ConvertFrom(System.ComponentModel.ITypeDescriptorContext,System.Globalization.CultureInfo,object)"/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (Conversions == null)
                {
                    // GetName returns null for a value that is not a defined member, and that is
                    // reported as NotSupportedException.
                    object enumValue = Enum.GetName(typeof(T), value);
                    if (enumValue != null)
                    {
                        return enumValue;
                    }
                    throw GetConvertToException(value, destinationType);
                }
                else
                {
                    // The first entry for the value wins, so with two entries for the same member
                    // the first one's AsText is what gets written.
                    ScpiEnumerationElement<T> enumValue = Conversions.FirstOrDefault(enumItem => enumItem.Name.Equals(value));
                    if (enumValue != null)
                    {
                        // Only AsText is ever written; CanConvertFrom is an input-only alias.
                        return enumValue.AsText;
                    }
                    throw GetConvertToException(value, destinationType);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
