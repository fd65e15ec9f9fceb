using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// An interface to write commands to instruments. This interface is part of the JEDI framework for instrument
    /// control (Just Enough Driver Interface).
    /// </summary>
    public abstract class JediIO
    {
        /// <summary>
        /// Override to implement query commands
        /// </summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <param name="cmd">The command, formatted like <see cref="string.Format(string,object[])"/></param>
        /// <param name="args">Parameters for the command, defining the {0} {1} ... placeholders</param>
        /// <param name="timeout">timeout value in ms</param>
        /// <returns>The value read from the instrument and parsed as the template: use TypeDescriptor conversion.</returns>
        /// <example>To order the temperature sensor to measure and read the result:
        /// <code> double temp = driver.IO.Query&lt;double&gt;("MEAS?");</code></example>
        /// <example>You can use predefined types from a driver or the IVI libraries.
        /// <code>ConnectionType gpibConn = io.Query&lt;ConnectionType&gt;("CONN:MODE?");
        /// EstablishState lanState = io.Query&lt;EstablishState&gt;;("IFAC? 'LAN', 'estab'");</code></example>
        /// <example>The instrument can have multiple formats to convert from text to enum and back: you can use 
        /// attributes like [ScpiEnumerationAttribute("ON", "1")] and  [ScpiEnumerationAttribute("OFF", "0")] for Boolean values that convert
        /// to T, F and to 0, 1. Any attribute passed to the One and Zero in this case converts BACK to
        /// TRUE and FALSE. See <see cref="ScpiEnumerationConverter{T}"/>.</example>
        /// <exception cref="FormatException">Indicates the value read is not a valid data type defined by VISA</exception>
        public abstract T Query<T>(string cmd, object[] args, int timeout) where T : IConvertible;

        /// <summary>
        /// Override to implement Write commands
        /// </summary>
        /// <param name="cmd">SCPI command string that can have {0} {1} {2} &amp; C arg placeholders for substitution</param>
        /// <param name="args">Arguments for the SCPI command string that gets substituted via the {0} {1} format</param>
        /// <param name="timeout">timeout value in ms</param>
        public abstract void Write(string cmd, object[] args, int timeout);

        /// <summary>
        /// Override to implement Read commands
        /// </summary>
        /// <typeparam name="T">The type of read value you want</typeparam>
        /// <param name="timeout">timeout value in ms</param>
        /// <returns>Value read, parsed according to the type passed.</returns>
        /// <example>To return a numeric measurement:
        /// <code>double v = driver.IO.Read&lt;double&gt;();</code></example>
        /// <example>To return an enum value:
        /// <code> MyEnum v = driver.IO.Read&lt;MyEnum&gt;();</code></example>
        /// <exception cref="FormatException">Indicates the value read is not a valid data type defined by VISA</exception>
        public abstract T Read<T>(int timeout) where T : IConvertible;

        /// <summary>
        /// The default amount of time to wait before returning an error in a read or write operation. Specifed in milliseconds (ms)
        /// </summary>
        public int DefaultTimeout { get; set; }

        /// <summary>
        /// A convenience method to wrap a Query(string, object[], int) method using the <see cref="DefaultTimeout"/> 
        /// </summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <param name="cmd">The command, formatted like <see cref="string.Format(string,object[])"/></param>
        /// <param name="args">Parameters for the command, defining the {0} {1} ... placeholders</param>
        /// <returns>The value read from the instrument and parsed as the template: use TypeDescriptor conversion.</returns>
        /// <example>To order the temperature sensor to measure and read the result:
        /// <code> double temp = driver.IO.Query&lt;double&gt;("MEAS?");</code></example>
        /// <example>You can use predefined types from a driver or the IVI libraries.
        /// <code>ConnectionType gpibConn = io.Query&lt;ConnectionType&gt;("CONN:MODE?");
        /// EstablishState lanState = io.Query&lt;EstablishState&gt;;("IFAC? 'LAN', 'estab'");</code></example>
        /// <example>The instrument can have multiple formats to convert from text to enum and back: you can use 
        /// attributes like [ScpiEnumerationAttribute("ON", "1")] and  [ScpiEnumerationAttribute("OFF", "0")] for Boolean values that convert
        /// to T, F and to 0, 1. Any attribute passed to the One and Zero in this case converts BACK to
        /// TRUE and FALSE. See <see cref="ScpiEnumerationConverter{T}"/>.</example>
        /// <exception cref="FormatException">Indicates the value read is not a valid data type defined by VISA</exception>
        public T Query<T>(string cmd, params object[] args) where T : IConvertible
        {
            // DefaultTimeout is read at call time, so an active SetTimeout override applies. No
            // arguments give an empty array, while a single null argument binds as a null array
            // and is rejected by ConnectedIO.
            return Query<T>(cmd, args, DefaultTimeout);
        }

        /// <summary>
        /// A convenience method to wrap a Write(string, object[], int) method using the <see cref="DefaultTimeout"/>
        /// </summary>
        /// <param name="cmd">SCPI command string that can have {0} {1} {2} &amp; C arg placeholders for substitution</param>
        /// <param name="args">Arguments for the SCPI command string that gets substituted via the {0} {1} format</param>
        public void Write( string cmd, params object[] args)
        {
            // Same timeout and params rules as the Query overload above.
            Write(cmd, args, DefaultTimeout);
        }

        /// <summary>
        /// A convenience method to wrap a Read(int) method using the <see cref="DefaultTimeout"/>
        /// </summary>
        /// <typeparam name="T">The type of read value you want</typeparam>
        /// <returns>Value read, parsed according to the type passed.</returns>
        /// <example>To return a numeric measurement:
        /// <code>double v = driver.IO.Read&lt;double&gt;();</code></example>
        /// <example>To return an enum value:
        /// <code> MyEnum v = driver.IO.Read&lt;MyEnum&gt;();</code></example>
        /// <exception cref="FormatException">Indicates the value read is not a valid data type defined by VISA</exception>
        public T Read<T>() where T : IConvertible
        {
            return Read<T>(DefaultTimeout);
        }

        /// <summary>
        /// Wraps the predefined ConvertFrom()
        /// If the type is not supported by the converter, a new <see cref="NotSupportedException"/> throws out with a friendly message
        /// </summary>
        /// <typeparam name="T">Template, can be string, etc.</typeparam>
        /// <param name="value">The value to convert; this should work for string, float, double, int., etc.</param>
        /// <exception cref="NotSupportedException">Converting the value to the specified type threw a NotSupportedException</exception>
        /// <returns>The converted value of type T</returns>
        protected static T ConvertFromInvariantString<T>(string value) where T : IConvertible
        {
            // bool uses OnOffConverter because the default bool converter only accepts True and
            // False, while instruments answer ON, OFF, 1 or 0. Other types take their converter
            // from TypeDescriptor, so an enum uses the converter named by its TypeConverter
            // attribute.
            var converter = typeof (T) == typeof (bool) ? new Utility.OnOffConverter() : TypeDescriptor.GetConverter(typeof (T));
            try
            {
                // The converter's result is cast to T. A converter returning another type throws
                // InvalidCastException, which the catch does not handle.
                return (T) converter.ConvertFromInvariantString(value);
            }
            catch (NotSupportedException ex)
            {
                // Only NotSupportedException is rewrapped, with the raw text and target type in
                // the message. Other conversion errors pass through unchanged.
                throw new NotSupportedException(
                        string.Format(Properties.Resources.Culture, Properties.Resources.UnrecognizedVisaAddress, value, typeof (T)), ex);
            }
        }

        /// <summary>
        /// Converts the passed string into a list of types; primary use is for enumerable aggregate commands;
        /// should handle []{} characters
        /// </summary>
        /// <typeparam name="T">A type supported by <see cref="TypeConverter"/></typeparam>
        /// <param name="value">The string to convert; should look like a raw list</param>
        /// <param name="separator">separator chars for the fields</param>
        /// <returns>A populated list of converted values</returns>
        /// <exception cref="NotSupportedException">Converting the value to the specified type threw a NotSupportedException</exception>
        protected static List<T> ConvertFromStringToList<T>(string value, params char[] separator) where T : IConvertible
        {
            // Splits on any of the separator chars, and on whitespace when none are given. For
            // example, "1,2,3" with ',' gives 1, 2 and 3. Empty fields, such as after a trailing
            // comma, reach the converter as empty strings. A null value throws
            // NullReferenceException.
            string[] values = value.Split(separator);
            var typeconverter = typeof (T) == typeof (bool) ? new Utility.OnOffConverter() : TypeDescriptor.GetConverter(typeof (T));
            try
            {
                // Every field is converted before the list is built, so one bad field fails the
                // whole call and no partial list is returned.
                return new List<T>(Array.ConvertAll(values, v => (T) typeconverter.ConvertFromInvariantString(v)));
            }
            catch (NotSupportedException ex)
            {
                throw new NotSupportedException(string.Format(Properties.Resources.Culture, Properties.Resources.ConversionNotSupported, value, typeof(T), typeconverter.GetType()), ex);
            }
        }
    }
}
