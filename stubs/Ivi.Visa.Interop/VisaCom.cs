// Stand-in for Ivi.Visa.Interop, the IVI Foundation VISA-COM interop (a device layer that is not available here).
// It holds the called members only and simulates message-based instruments that a caller registers by
// resource name: "*IDN?" answers the registered identity, "*OPT?" the registered options, a query with a
// reply set answers that reply, and any other query echoes itself. Errors are COMExceptions carrying the
// VISA status code, as the real interop raises them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Ivi.Visa.Interop
{
    public enum AccessMode { NO_LOCK = 0, EXCLUSIVE_LOCK = 1, SHARED_LOCK = 2 }

    public enum BufferMask { IO_IN_BUF = 16, IO_OUT_BUF = 32 }

    public interface IVisaSession
    {
        string ResourceName { get; }
        int Timeout { get; set; }
        AccessMode LockState { get; }
        string LockRsrc(AccessMode type, int lockTimeout, string requestedKey);
        void UnlockRsrc();
        void Close();
    }

    public interface IMessage : IVisaSession
    {
        bool TerminationCharacterEnabled { get; set; }
        byte TerminationCharacter { get; set; }
    }

    public interface IResourceManager
    {
        IVisaSession Open(string resourceName, AccessMode mode, int openTimeout, string optionString);
        object FindRsrc(string expression);
    }

    public interface IFormattedIO488
    {
        IMessage IO { get; set; }
        void SetBufferSize(BufferMask mask, int size);
        string ReadString();
        void WriteString(string data, bool flushAndEND);
        void FlushWrite(bool sendEND);
    }

    /// <summary>A simulated message-based instrument.</summary>
    public class SimulatedInstrument
    {
        private readonly Dictionary<string, string> m_replies = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal SimulatedInstrument(string resourceName, string identity, string options)
        {
            ResourceName = resourceName;
            Identity = identity;
            Options = options;
            Written = new List<string>();
        }

        public string ResourceName { get; private set; }
        public string Identity { get; set; }
        public string Options { get; set; }
        /// <summary>Every command written to the instrument, in order.</summary>
        public List<string> Written { get; private set; }
        internal IMessage Locker { get; set; }

        /// <summary>Sets the reply the instrument gives to a query.</summary>
        public void SetReply(string query, string reply)
        {
            m_replies[query.Trim()] = reply;
        }

        internal string Respond(string command)
        {
            command = command.Trim();
            Written.Add(command);
            string reply;
            if (m_replies.TryGetValue(command, out reply)) return reply;
            if (string.Equals(command, "*IDN?", StringComparison.OrdinalIgnoreCase)) return Identity;
            if (string.Equals(command, "*OPT?", StringComparison.OrdinalIgnoreCase)) return Options;
            return command.EndsWith("?") ? command : null;
        }
    }

    /// <summary>The instruments that the simulated VISA answers for.</summary>
    public static class SimulatedInstruments
    {
        private static readonly Dictionary<string, SimulatedInstrument> s_instruments = new Dictionary<string, SimulatedInstrument>(StringComparer.OrdinalIgnoreCase);

        public static SimulatedInstrument Register(string resourceName, string identity, string options)
        {
            lock (s_instruments)
            {
                return s_instruments[resourceName] = new SimulatedInstrument(resourceName, identity, options);
            }
        }

        public static void Unregister(string resourceName)
        {
            lock (s_instruments) s_instruments.Remove(resourceName);
        }

        internal static SimulatedInstrument Find(string resourceName)
        {
            lock (s_instruments)
            {
                SimulatedInstrument instrument;
                return s_instruments.TryGetValue(resourceName, out instrument) ? instrument : null;
            }
        }

        internal static string[] Names()
        {
            lock (s_instruments) return s_instruments.Keys.ToArray();
        }

        internal static COMException Error(int visaStatus, string message)
        {
            // VISA-COM reports a VISA error as an interface HRESULT carrying the low status byte.
            return new COMException(message, unchecked((int)0x80040000) | (visaStatus & 0xFF));
        }
    }

    public class ResourceManagerClass : IResourceManager
    {
        public IVisaSession Open(string resourceName, AccessMode mode, int openTimeout, string optionString)
        {
            SimulatedInstrument instrument = SimulatedInstruments.Find(resourceName);
            if (instrument == null)
            {
                throw SimulatedInstruments.Error(0x11, "Insufficient location information or the requested device or resource is not present in the system: " + resourceName);
            }
            MessageSession session = new MessageSession(instrument);
            if (mode == AccessMode.EXCLUSIVE_LOCK)
            {
                session.LockRsrc(mode, openTimeout, null);
            }
            return session;
        }

        /// <summary>Lists the registered resource names that match a VISA search expression ("?" one character, "*" any run of the preceding one).</summary>
        public object FindRsrc(string expression)
        {
            // Real VISA filters resources by the attribute expression after the brace. This stub
            // drops it, so no resource is filtered by attributes. Brackets and backslashes are
            // also matched literally here, while real VISA treats them as lists and escapes.
            int attributes = expression.IndexOf('{');
            string pattern = attributes < 0 ? expression : expression.Substring(0, attributes);
            StringBuilder regex = new StringBuilder("^");
            foreach (char c in pattern)
            {
                regex.Append(c == '?' ? "." : c == '*' ? "*" : Regex.Escape(c.ToString()));
            }
            regex.Append('$');
            Regex matcher = new Regex(regex.ToString(), RegexOptions.IgnoreCase);
            return SimulatedInstruments.Names().Where(n => matcher.IsMatch(n)).ToArray();
        }
    }

    internal class MessageSession : IMessage
    {
        private readonly SimulatedInstrument m_instrument;
        private readonly Queue<string> m_output = new Queue<string>();
        private bool m_closed;

        public MessageSession(SimulatedInstrument instrument)
        {
            m_instrument = instrument;
            Timeout = 2000;
        }

        public string ResourceName { get { return m_instrument.ResourceName; } }
        public int Timeout { get; set; }
        public AccessMode LockState { get; private set; }
        public bool TerminationCharacterEnabled { get; set; }
        public byte TerminationCharacter { get; set; }

        /// <summary>
        /// Real VISA waits up to lockTimeout for a lock, lets sessions share a shared lock, and
        /// generates an access key when none is requested. This stub treats every lock as
        /// exclusive, fails at once if another session holds it, and just returns requestedKey.
        /// </summary>
        public string LockRsrc(AccessMode type, int lockTimeout, string requestedKey)
        {
            CheckOpen();
            lock (m_instrument)
            {
                if (m_instrument.Locker != null && m_instrument.Locker != this)
                {
                    throw SimulatedInstruments.Error(0x0F, "The resource is locked by another session: " + ResourceName);
                }
                m_instrument.Locker = this;
            }
            LockState = type;
            return requestedKey;
        }

        public void UnlockRsrc()
        {
            CheckOpen();
            lock (m_instrument)
            {
                if (m_instrument.Locker != this)
                {
                    throw SimulatedInstruments.Error(0x9C, "The session does not hold a lock: " + ResourceName);
                }
                m_instrument.Locker = null;
            }
            LockState = AccessMode.NO_LOCK;
        }

        public void Close()
        {
            lock (m_instrument)
            {
                if (m_instrument.Locker == this) m_instrument.Locker = null;
            }
            m_closed = true;
        }

        internal void Send(string message)
        {
            CheckOpen();
            lock (m_instrument)
            {
                if (m_instrument.Locker != null && m_instrument.Locker != this)
                {
                    throw SimulatedInstruments.Error(0x0F, "The resource is locked by another session: " + ResourceName);
                }
            }
            foreach (string command in message.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string reply = m_instrument.Respond(command);
                if (reply != null) m_output.Enqueue(reply);
            }
        }

        internal string Receive()
        {
            CheckOpen();
            // Real VISA waits up to the session Timeout for data before reporting the timeout
            // error. This stub never reads Timeout and fails at once when nothing is queued.
            if (m_output.Count == 0)
            {
                throw SimulatedInstruments.Error(0x15, "Timeout expired before the operation completed: " + ResourceName);
            }
            return m_output.Dequeue() + "\n";
        }

        private void CheckOpen()
        {
            if (m_closed) throw SimulatedInstruments.Error(0x0E, "The session is closed.");
        }
    }

    public class FormattedIO488Class : IFormattedIO488
    {
        private readonly StringBuilder m_writeBuffer = new StringBuilder();

        public IMessage IO { get; set; }

        /// <summary>
        /// The body is empty in this stub, so buffer sizes have no effect. The real VISA-COM call
        /// sets the size of the formatted I/O buffers.
        /// </summary>
        public void SetBufferSize(BufferMask mask, int size)
        {
        }

        public string ReadString()
        {
            return Session.Receive();
        }

        public void WriteString(string data, bool flushAndEND)
        {
            m_writeBuffer.Append(data);
            if (flushAndEND) FlushWrite(true);
        }

        public void FlushWrite(bool sendEND)
        {
            string message = m_writeBuffer.ToString();
            m_writeBuffer.Length = 0;
            Session.Send(message);
        }

        private MessageSession Session
        {
            get
            {
                MessageSession session = IO as MessageSession;
                if (session == null) throw SimulatedInstruments.Error(0x0E, "No session is attached.");
                return session;
            }
        }
    }
}
