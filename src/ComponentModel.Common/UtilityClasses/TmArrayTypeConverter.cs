using System;
using System.Collections;

using System.ComponentModel;
using System.Globalization;
using System.Text;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Provides a type converter to convert X type arrays to and from string
    /// representations where X is the specified type derrived from object.
    /// </summary>
    public abstract class TmArrayTypeConverter : ArrayConverter
    {
        /// <summary>
        /// Converts the given array to a string of the form {a, b, c}, quoting elements
        /// that have surrounding spaces or contain commas.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo object that provides information about the culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType().IsArray)
            {
                // Element converter from the array's runtime element type.
                TypeConverter converter = TypeDescriptor.GetConverter(value.GetType().GetElementType());
                Array arr = value as Array;
                if (arr == null)
                    return base.ConvertTo(context, culture, value, destinationType);
                string[] sArr = (string[])Array.CreateInstance(typeof(string), arr.Length);
                for (int n = 0; n < arr.Length; n++)
                {
                    // Invariant text keeps the output culture-independent, matching
                    // ConvertFromInvariantString in ConvertFromStringHelper.
                    sArr[n] = converter.ConvertToInvariantString(arr.GetValue(n));
                    // Parse trims unquoted elements and splits on commas, so these elements are
                    // quoted and embedded single quotes doubled: "it's, ok" becomes "'it''s, ok'".
                    if ((sArr[n].StartsWith(" ") || sArr[n].EndsWith(" ")) || sArr[n].IndexOf(',') > -1)
                    {
                        sArr[n] = sArr[n].Replace("'", "''");
                        sArr[n] = "'" + sArr[n] + "'"; ;
                    }
                }

                // Example output: {1.5, ' a', 'x,y'}. Parse skips the space after each comma.
                return "{" + string.Join(", ", sArr) + "}"; 
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

		/// <summary>
		/// Internal method to perform the One dimensional array string value to the known type 
		/// conversion
		/// </summary>
		/// <param name="value">The string value to convert from</param>
		/// <param name="type">The type to convert to as an array type(i.e. string[]) this is 
		/// used to create the underlying converter for the typs</param>
		/// <returns>An array of the converted strings into objects or an empty array for an empty string</returns>
		protected static object ConvertFromStringHelper(string value, Type type)
		{
            // A null string gives an empty array of the element type.
            if (value == null)
                return Array.CreateInstance(type, 0);

			TypeConverter converter = TypeDescriptor.GetConverter(type);
			ArrayList vals = new ArrayList();
			foreach (string arrVal in Parse(value))
				vals.Add(converter.ConvertFromInvariantString((string) arrVal));
			// Produces a typed array, such as double[], not object[].
			return vals.ToArray(type);
		}

        /// <summary>
        /// Parses a string in MATLAB format into a string array of the component pieces
        /// </summary>
        /// <param name="value">The string to parse</param>
        /// <returns>A string array of the object's that were formatted into the string</returns>
        /// <example>The string '{stuff, stuff, " other stuff "}' would be parsed as a string
        /// array having the elements: 
        ///     stuff
        ///     stuff
        ///      other stuff 
        /// </example>
        protected static string[] Parse(object value)
        {
            string val = value as string;

            if (val == null)
            {
                // Only strings are accepted; any other type throws ArgumentException.
                throw new ArgumentException(string.Format(Resources.Culture, Resources.ExceptionTypeConversion, value.GetType()), "value");
            }

            // Whitespace is trimmed before the braces are checked, so " {1,2} " parses. The braces
            // are optional: "1,2" gives the same result.
            string trimmedStart = val.TrimStart(' ', '\t', '\r', '\n');
            val = trimmedStart.TrimEnd(' ', '\t', '\r', '\n');
            if (val.StartsWith("{"))
            {
                if (val.EndsWith("}"))
                {
                    val = val.Substring(1, val.Length - 2);
                }
                else
                {
                    // An opening brace without a closing one throws, e.g. "{1,2". The doubled
                    // brace prints as a single '}'.
                    throw new ArgumentException(string.Format(Resources.Culture, "Missing closing delimiter '}}' on string '{0}' while converting to type array.", value), "value");
                }
            }
            // Both "" and "{}" give an empty array.
            if (string.IsNullOrEmpty(val))
            {
                return (string[])Array.CreateInstance(typeof(string), 0);
            }
            ArrayList list = new ArrayList();
            int charIndex = 0;
            while (charIndex < val.Length)
            {
                StringBuilder builder = new StringBuilder();
                char currentChar = val[charIndex];
                // Skips whitespace before each element.
                while ((currentChar == ' ') || (currentChar == '\t') || (currentChar == '\r') || (currentChar == '\n'))
                {
                    charIndex++;
                    if (charIndex == val.Length)
                    {
                        break;
                    }
                    currentChar = val[charIndex];
                }
                if (charIndex == val.Length)
                {
                    break;
                }
                // Either quote kind opens a quoted element. Doubling it inside gives a literal
                // quote, and spaces are kept as written: 'a''b' yields a'b. An unclosed quote
                // takes the rest of the string.
                if ((currentChar == '\'') || (currentChar == '"'))
                {
                    char quoteChar = currentChar;
                    while (true)
                    {
                        charIndex++;
                        if (charIndex == val.Length)
                        {
                            break;
                        }
                        currentChar = val[charIndex];
                        if (currentChar == quoteChar)
                        {
                            if ((charIndex >= (val.Length - 1)) || (val[charIndex + 1] != quoteChar))
                            {
                                break;
                            }
                            charIndex++;
                        }
                        builder.Append(currentChar);
                    }
                    // Text after the closing quote up to the next comma is dropped.
                    while ((charIndex < val.Length) && (val[charIndex] != ','))
                    {
                        charIndex++;
                    }
                }
                else
                {
                    while (charIndex < val.Length)
                    {
                        if (val[charIndex] != ',')
                        {
                            builder.Append(val[charIndex]);
                            charIndex++;
                            continue;
                        }
                        break;
                    }
                    // Unquoted elements lose their trailing whitespace, so "a , b" yields "a" and
                    // "b".
                    while ((builder.Length > 0) && ((builder[builder.Length - 1] == ' ') || (builder[builder.Length - 1] == '\t') || (builder[builder.Length - 1] == '\r') || (builder[builder.Length - 1] == '\n')))
                    {
                        builder.Length--;
                    }
                }
                list.Add(builder.ToString());
                // Empty slots are kept: "1,,2" gives "1", "", "2", and a trailing comma as in "1,"
                // adds a final "".
                if ((charIndex < val.Length) && (val[charIndex] == ','))
                {
                    charIndex++;
                    if (charIndex == val.Length)
                    {
                        list.Add("");
                    }
                }
            }
            return (string[])list.ToArray(typeof(string));
        }
    }
}
