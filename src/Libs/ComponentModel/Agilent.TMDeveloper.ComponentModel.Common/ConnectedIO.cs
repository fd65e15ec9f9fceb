using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// A connected <see cref="JediIO"/>.  Used by <see cref="JediDriver"/>.  End users will not interactive with this class, but will instead use 
    /// a <see cref="JediIO"/>, which provides a common IO interface for devices, ports, etc.
    /// </summary>
    /// <seealso cref="JediDriver.IO"/>
    public class ConnectedIO : JediIO
    {
        /// <summary>
        /// Null when the driver was built from a VISA address alone. The recorder gets it as is,
        /// and trace entries show an empty string instead.
        /// </summary>
        private string m_acquisitionName;
        private VisaIO m_IO;
        private IJediRecorder m_recorder;

        /// <summary>
        /// Initialize the class with an existing <see cref="VisaIO"/> and acquisition name.
        /// </summary>
        /// <param name="io">An instantiated VisaIO</param>
        /// <param name="acquisitionName">The acquisition name, used for controlling acquisitions</param>
        /// <param name="recorder">The recording engine used to record IO infromation</param>
        public void Initialize(VisaIO io, string acquisitionName, IJediRecorder recorder)
        {
            // Each Query, Write and Read sets m_IO.Timeout again from its own timeout argument, so
            // the value set here only holds until the first operation.
            m_IO = io;
            m_IO.Timeout = DefaultTimeout;
            // May be null, and all recording is then skipped.
            m_recorder = recorder;
            m_acquisitionName = acquisitionName;
        }

        /// <summary>
        /// A concrete implementation to query an instrument.
        /// </summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <param name="cmd">The query command, in SCPI style with {0} {1} {2} .. {n} arguments for formatting the command <see cref="string.Format(string,object[])"/></param>
        /// <param name="args">The format arguments, where {0} is the first argument, {1} is the second, {n} is the... ok, you get it</param>
        /// <param name="timeout">Timeout in MS</param>
        /// <returns>The value read from the instrument, parsed by a TypeDescriptor</returns>
        /// <exception cref="ArgumentNullException">cmd or args is null</exception>
        /// <exception cref="FormatException">The instrument could not convert the value from the underlying VISA code to the return type.</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        public override T Query<T>(string cmd, object[] args, int timeout)
        {
            // Checked outside the try so argument errors are never traced. When both are null the
            // exception names cmd.
            if (cmd == null || args == null)
            {
                throw new ArgumentNullException(cmd == null ? "cmd" : "args");
            }
            try
            {
                // Applied on every call, so a timeout override on the driver reaches the session
                // on the next operation.
                m_IO.Timeout = timeout;
                // Arguments become invariant strings before formatting, so 1.5 goes out as "1.5"
                // under any culture and true goes out as "ON".
                var strArgs = Array.ConvertAll(args, ToInvariantString);
                // A stray brace or a placeholder beyond the argument count throws FormatException,
                // which the catch below traces.
                var message = string.Format(CultureInfo.InvariantCulture, cmd, strArgs);
                TracedWrite(message);
                // The read must follow the write so it picks up the response to this command.
                var strResult = TracedRead();
                var ret = ConvertFromInvariantString<T>(strResult);
                // Recorded only after the response converted, so a failed query is never recorded.
                // The recorder gets the unformatted cmd and args.
                if (m_recorder != null)
                {
                    m_recorder.RecordQuery(m_acquisitionName, cmd, args, timeout, ret);
                }
                return ret;
            }
            catch (FormatException ex)
            {
                // Only format failures are traced here, because VISA failures were already traced
                // by TracedWrite or TracedRead. The bare throw keeps the original stack.
                Trace.WriteLineIf(TmTraceSwitch.IOMonitorSwitch.TraceError, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// A concrete implementation to write to an instrument.
        /// </summary>
        /// <param name="cmd">The command to write in SCPI style with {0} {1} {2} .. {n} arguments for formatting the command <see cref="string.Format(string,object[])"/></param>
        /// <param name="args">The format arguments, where {0} is the first argument, {1} is the second, {n} is the... ok, you get it</param>
        /// <param name="timeout">Timeout in MS</param>
        /// <exception cref="ArgumentNullException">cmd or args is null</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        public override void Write(string cmd, object[] args, int timeout)
        {
            if (cmd == null || args == null)
            {
                throw new ArgumentNullException(cmd == null ? "cmd" : "args");
            }
            try
            {
                m_IO.Timeout = timeout;
                var strArgs = Array.ConvertAll(args, ToInvariantString);
                var message = string.Format(CultureInfo.InvariantCulture, cmd, strArgs);
                TracedWrite(message);
                // Recorded only after the write succeeded.
                if (m_recorder != null)
                {
                    m_recorder.RecordWrite(m_acquisitionName, cmd, args, timeout);
                }
            }
            catch (FormatException ex)
            {
                Trace.WriteLineIf(TmTraceSwitch.IOMonitorSwitch.TraceError, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// A concrete implementation to read from an instrument.
        /// </summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <param name="timeout">Timeout in MS</param>
        /// <returns>The value read from the instrument, parsed by a TypeDescriptor</returns>
        /// <exception cref="FormatException">The instrument could not convert the value from the underlying VISA code to the return type.</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        public override T Read<T>(int timeout)
        {
            // Unlike Query, the raw response is recorded before conversion, so a value that then
            // fails to convert is still in the recording.
            m_IO.Timeout = timeout;
            string value = TracedRead();
            if (m_recorder != null)
            {
                m_recorder.RecordRead(m_acquisitionName, value);
            }
            return ConvertFromInvariantString<T>(value);
        }

        /// <summary>
        /// Converts a format argument to its invariant string; a bool goes out as SCPI's ON or OFF.
        /// </summary>
        private static string ToInvariantString(object arg)
        {
            // Arguments other than bool use their type's default converter, so an enum with a
            // ScpiEnumerationConverter goes out as its AsText.
            return (arg is bool ? new Utility.OnOffConverter() : TypeDescriptor.GetConverter(arg)).ConvertToInvariantString(arg);
        }

        private string TracedRead()
        {
            try
            {
                var ret = m_IO.Read();
                // Entries read name|address|Read: payload|Ok. A response "1.5" on acquisition
                // "scan" logs as "scan|" plus the address plus "|Read: 1.5|Ok".
                Trace.WriteLineIf(TmTraceSwitch.IOMonitorSwitch.TraceInfo,
                                  new TmTraceEntry(this,
                                                   TmTraceSwitch.IOMonitorSwitch,
                                                   TmTraceLevel.Info,
                                                   "{0}|{1}|{2}{3}|{4}",
                                                   m_acquisitionName ?? string.Empty,
                                                   m_IO.IOAddress,
                                                   "Read: ",
                                                   ret ?? string.Empty,
                                                   "Ok"));
                return ret;
            }
            catch (Exception ex)
            {
                // No response exists on failure, so the payload slot stays empty and the exception
                // message follows "Failed: ".
                Trace.WriteLineIf(TmTraceSwitch.IOMonitorSwitch.TraceError,
                                  new TmTraceEntry(this,
                                                   TmTraceSwitch.IOMonitorSwitch,
                                                   TmTraceLevel.Error,
                                                   "{0}|{1}|{2}{3}|{4}{5}",
                                                   m_acquisitionName ?? string.Empty,
                                                   m_IO.IOAddress,
                                                   "Read: ",
                                                   string.Empty,
                                                   "Failed: ",
                                                   ex.Message));
                // Rethrown unchanged so callers still see the VisaException or COMException from
                // the session.
                throw;
            }
        }

        private void TracedWrite(string formattedCommand)
        {
            try
            {
                m_IO.Write(formattedCommand);
                Trace.WriteLineIf(TmTraceSwitch.IOMonitorSwitch.TraceInfo,
                                  new TmTraceEntry(this,
                                                   TmTraceSwitch.IOMonitorSwitch,
                                                   TmTraceLevel.Info,
                                                   "{0}|{1}|{2}{3}|{4}",
                                                   m_acquisitionName ?? string.Empty,
                                                   m_IO.IOAddress,
                                                   "Write: ",
                                                   formattedCommand ?? string.Empty,
                                                   "Ok"));
            }
            catch (Exception ex)
            {
                // A failed write is logged together with the command it attempted.
                Trace.WriteLineIf(TmTraceSwitch.IOMonitorSwitch.TraceError,
                                  new TmTraceEntry(this,
                                                   TmTraceSwitch.IOMonitorSwitch,
                                                   TmTraceLevel.Error,
                                                   "{0}|{1}|{2}{3}|{4}{5}",
                                                   m_acquisitionName ?? string.Empty,
                                                   m_IO.IOAddress,
                                                   "Write: ",
                                                   formattedCommand ?? string.Empty,
                                                   "Failed: ",
                                                   ex.Message));
                throw;
            }
        }
    }
}
