using System;
using System.Threading;
using Agilent.TMFramework.InstrumentIO;
using Ivi.Visa.Interop;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// A .NET version of VISAs IO; useful for low level IO to instruments.
    /// </summary>
    public class VisaIO : IDisposable
    {
        /// <summary>
        /// Set only at the very end of the opening constructor. A failed open or the parameterless
        /// constructor leaves it false, and such an instance never talks to an instrument.
        /// </summary>
        private readonly bool m_isInitializedToInstrument;
        private bool m_disposed;
        private IFormattedIO488 m_iFormattedIO;
        private IMessage m_iMessage;
        /// <summary>
        /// Used only while not initialized, where Timeout just stores and returns this value.
        /// </summary>
        private int m_timeout;

        /// <summary>
        /// Initializes the class but doesn't open a connection to an instrument.
        /// </summary>
        public VisaIO()
        {

        }

        /// <summary>
        /// Opens a connection to an instrument given a VISA Address
        /// </summary>
        /// <param name="address">A VISA electronic name</param>
        /// <exception cref="ArgumentNullException">address is null</exception>
        /// <exception cref="ArgumentException">address could not be understood as a VISA name</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        /// <exception cref="InstrumentControlException">A non-VISA error occured</exception>
        public VisaIO(string address) : this(address, false, 2000) {}

        /// <summary>
        /// Opens a connection to an instrument given a VISA Address and whether to request an exclusive lock on that connection.
        /// </summary>
        /// <param name="address">A VISA electronic name</param>
        /// <param name="locked">True to lock the address, false to open it unlocked.</param>
        /// <exception cref="ArgumentNullException">address is null</exception>
        /// <exception cref="ArgumentException">address could not be understood as a VISA name</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        /// <exception cref="InstrumentControlException">A non-VISA error occured</exception>
        public VisaIO(string address, bool locked) : this(address, locked, 2000) {}

        /// <summary>
        /// Opens a connection to an instrument given a VISA Address, whether to request a lock, and the timeout.
        /// </summary>
        /// <param name="address">A VISA electronic name</param>
        /// <param name="locked">True to lock the address, false to open it unlocked.</param>
        /// <param name="waitForLockTimeout">The timeout in milliseconds to wait for a lock to be established</param>
        /// <exception cref="ArgumentNullException">address is null</exception>
        /// <exception cref="ArgumentException">address could not be understood as a VISA name</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        /// <exception cref="InstrumentControlException">A non-VISA error occured</exception>
        public VisaIO(string address, bool locked, int waitForLockTimeout)
        {
            AutoFlush = true;

            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // TryParse gives null for text it cannot read as a VISA address.
            VisaAddress resourceName = VisaAddress.TryParse(address);
            if (resourceName == null)
            {
                throw new ArgumentException(string.Format(Properties.Resources.Culture, Properties.Resources.UnrecognizedVisaAddress, address),
                                            "address");
            }

            IResourceManager iResourceManager = null;
            try
            {
                iResourceManager = new ResourceManagerClass() as IResourceManager;
                AccessMode accessMode = locked ? AccessMode.EXCLUSIVE_LOCK : AccessMode.NO_LOCK;

                // A USB address is replaced by the one device VISA finds with the same serial
                // number, manufacturer and model.
                if (resourceName.InterfaceType == VisaAddressType.Usb)
                {
                    // figure out serial number and update this instance of VisaAddress
                    resourceName = DetectAndUpdateUsbAddress(iResourceManager, resourceName.Usb.SerialNumber, resourceName.Usb.ManufacturerID, resourceName.Usb.ModelCode);
                }

                // waitForLockTimeout only bounds how long the open waits for the exclusive lock.
                m_iMessage = iResourceManager.Open(resourceName.ResourceName, accessMode, waitForLockTimeout, "") as IMessage;

                // TermCharEnabled doesn't work with some instruments so we'll do our thing and remove the CRLF pair from the input
                if (resourceName.InterfaceType == VisaAddressType.Asrl || (resourceName.ResourceType == VisaResourceType.Socket))
                {
                    // Serial and socket reads stop at the termination character. Other interfaces
                    // don't, and Read trims trailing CR and LF from the result instead.
                    m_iMessage.TerminationCharacterEnabled = true;
                }
                else
                {
                    m_iMessage.TerminationCharacterEnabled = false;
                }

                // Set for every interface so Read can also trim it when it is enabled.
                m_iMessage.TerminationCharacter = Convert.ToByte('\n');

                m_iFormattedIO = new FormattedIO488Class();
                m_iFormattedIO.IO = m_iMessage;
                // Increase the buffer size to 1000 bytes so you don't get a VI_WARN_CONFIGURATION error when sending and
                // receiving immediately after a full buffer write and vis-a-versa with a full buffer read.
                m_iFormattedIO.SetBufferSize(BufferMask.IO_IN_BUF, 1000);
                m_iFormattedIO.SetBufferSize(BufferMask.IO_OUT_BUF, 1000);

                // This is the name VISA reports for the opened session, which can differ from the
                // address passed in, for example after the USB lookup.
                IOAddress = m_iMessage.ResourceName;

                m_isInitializedToInstrument = true;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Closing what was opened must not hide the original error, so any failure in
                // Dispose is swallowed.
                try
                {
                    Dispose();
                }
                catch (Exception)
                {
                }
                ConvertCOMExceptionAndThrowVisaException(ex);
                // Reached when the HRESULT has no VISA status, so the original COMException is
                // rethrown. A mapped code was already thrown as VisaException.
                throw;
            }
            finally
            {
                if (iResourceManager != null)
                {
                    // ReleaseComObject returns the remaining count, so this loops until the
                    // wrapper is fully released. It runs on success and on failure.
                    while (System.Runtime.InteropServices.Marshal.IsComObject(iResourceManager) && System.Runtime.InteropServices.Marshal.ReleaseComObject(iResourceManager) > 0)
                    {
                    }
                }
            }
        }

        private VisaAddress DetectAndUpdateUsbAddress(IResourceManager resourceManager, string serial, int manufacturer, int model)
        {
            // Doubled braces are literal. Serial "SN1", manufacturer 1 and model 2 give
            // USB?*SN1?*INSTR{VI_ATTR_MANF_ID == 1 && VI_ATTR_MODEL_CODE == 2}.
            string str = string.Format("USB?*{0}?*INSTR{{VI_ATTR_MANF_ID == {1} && VI_ATTR_MODEL_CODE == {2}}}", serial, manufacturer, model);
            string[] foundDevices = resourceManager.FindRsrc(str) as string[];
            // Exactly one device must match; none or several throw ArgumentException.
            if (foundDevices.Length != 1)
            {
                // we should only come here if an inconsistency is found
                throw new ArgumentException();
            }
            return new VisaAddress(foundDevices[0]);
        }

        /// <summary>
        /// The VISA Address of the instrument as returned by the call to VISA open. If a device address may represent multiple devices,
        /// this property is the specific device address of the instrument we connected to.
        /// </summary>
        public string IOAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Get or set the time (in milliseconds) to wait for a VISA read or write to complete
        /// </summary>
        public int Timeout
        {
            get
            {
                // Without an instrument session, Timeout only caches a value, and that value is
                // never applied to a session later.
                if (!m_isInitializedToInstrument)
                {
                    return m_timeout;
                }
                VerifyNotDisposed();
                try
                {
                    return m_iMessage.Timeout;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    ConvertCOMExceptionAndThrowVisaException(ex);
                    throw;
                }
            }
            set
            {
                if (!m_isInitializedToInstrument)
                {
                    m_timeout = value;
                    return;
                }
                VerifyNotDisposed();
                try
                {
                    m_iMessage.Timeout = value;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    ConvertCOMExceptionAndThrowVisaException(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// What is the auto flush state of this VisaIO object?
        /// </summary>
        /// <value>True to automatically flush the output buffer after every VISA write operation.
        /// </value>
        public bool AutoFlush
        {
            get;
            set;
        }

        /// <summary>
        /// Is this VisaIO locked?
        /// </summary>
        public bool Locked
        {
            get
            {
                VerifyNotDisposed();
                try
                {
                    // Any lock mode counts as locked, not only an exclusive one.
                    return m_iMessage.LockState != AccessMode.NO_LOCK;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    ConvertCOMExceptionAndThrowVisaException(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Shuts down this instance, closing the VISA connection.
        /// </summary>
        /// <seealso cref="IDisposable.Dispose"/>
        public void Dispose()
        {
            // A second call does nothing. It needs no open session, so the failing constructor can
            // call it.
            if (!m_disposed)
            {
                // Detach the message session first so the formatted IO no longer references it when released
                if (m_iFormattedIO != null)
                {
                    // Detached before release so releasing the formatted IO does not touch the
                    // message session, which is closed next.
                    m_iFormattedIO.IO = null;
                    while (System.Runtime.InteropServices.Marshal.IsComObject(m_iFormattedIO) && System.Runtime.InteropServices.Marshal.ReleaseComObject(m_iFormattedIO) > 0)
                    {
                    }
                    m_iFormattedIO = null;
                }

                if (m_iMessage != null)
                {
                    // The session is closed before its wrapper is released, since closing
                    // afterwards would need the released object.
                    m_iMessage.Close();

                    while (System.Runtime.InteropServices.Marshal.IsComObject(m_iMessage) && System.Runtime.InteropServices.Marshal.ReleaseComObject(m_iMessage) > 0)
                    {
                    }
                    m_iMessage = null;
                }
                m_disposed = true;
            }
        }

        /// <summary>
        /// Reads a line from the instrument, trimming trailing line terminators
        /// </summary>
        /// <returns>The trimmed results</returns>
        public string Read()
        {
            return Read(true);
        }

        /// <summary>
        /// Reads a response from the instrument.
        /// </summary>
        /// <param name="trimEnd">Indicates if trailing carriage returns, line feeds and termination characters are trimmed.</param>
        /// <returns>The string read.</returns>
        /// <exception cref="VisaException">A VISA error occured</exception>
        public string Read(bool trimEnd)
        {
            VerifyNotDisposed();
            try
            {
                string ret = m_iFormattedIO.ReadString();
                if (trimEnd)
                {
                    char[] whitespace;
                    if (m_iMessage.TerminationCharacterEnabled)
                    {
                        // The termination character is trimmed only while enabled; CR and LF are
                        // always trimmed.
                        whitespace = new[] {'\r', '\n', (char) m_iMessage.TerminationCharacter};
                    }
                    else
                    {
                        whitespace = new[] {'\r', '\n'};
                    }
                    // TrimEnd removes every trailing occurrence, so "1.5\r\n" becomes "1.5".
                    // Leading text is untouched.
                    ret = ret.TrimEnd(whitespace);
                }
                return ret;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ConvertCOMExceptionAndThrowVisaException(ex);
                throw;
            }
        }

        /// <summary>
        /// Writes a command to the instrument.
        /// </summary>
        /// <param name="value">The command to write</param>
        /// <exception cref="ArgumentNullException">the value is null</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        public void Write(string value)
        {
            VerifyNotDisposed();
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            try
            {
                // With false the command is only buffered. With AutoFlush off it stays in the
                // output buffer until a later flush.
                m_iFormattedIO.WriteString(value, false);
                if (AutoFlush)
                {
                    m_iFormattedIO.FlushWrite(true);
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ConvertCOMExceptionAndThrowVisaException(ex);
                throw;
            }
        }

        /// <summary>
        /// Attempts to lock the instrument, using the default of 2000ms timeout if another thread has a lock
        /// </summary>
        /// <exception cref="VisaConnectionInUseException">another lock already exists</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        /// <exception cref="InstrumentControlException">A non-VISA error occured</exception>
        public void Lock()
        {
            // 2000 ms.
            Lock(2000);
        }

        /// <summary>
        /// Attempts to lock the instrument for the specified number of milliseconds.
        /// </summary>
        /// <param name="timeout">How long to wait for the lock</param>
        /// <exception cref="VisaConnectionInUseException">another lock already exists</exception>
        /// <exception cref="VisaException">A VISA error occured</exception>
        /// <exception cref="InstrumentControlException">A non-VISA error occured</exception>
        public void Lock(int timeout)
        {
            VerifyNotDisposed();
            try
            {
                // Waits up to timeout ms for an exclusive lock.
                m_iMessage.LockRsrc(AccessMode.EXCLUSIVE_LOCK, timeout, null);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ConvertCOMExceptionAndThrowVisaException(ex);
                throw;
            }
        }

        /// <summary>
        /// Unlocks the resource using the underlying VISA lock manager. Use CAUTION if you use this method,
        /// as most software engineers call this function without realizing how many times they have locked
        /// an instrument. In most cases, <see cref="VisaIO.Dispose"/> should be all that you need.
        /// </summary>
        /// <exception cref="VisaException">A VISA error occured</exception>
        /// <exception cref="InstrumentControlException">A non-VISA error occured</exception>
        public void Unlock()
        {
            VerifyNotDisposed();
            try
            {
                m_iMessage.UnlockRsrc();
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ConvertCOMExceptionAndThrowVisaException(ex);
                throw;
            }
        }

        /// <summary>
        /// Is the underlying VISA implementation likely to support the type and interface of VisaAddress passed?
        /// </summary>
        /// <remarks>Not all VISA implementations support the entire resource name grammar. Use this method to determine 
        /// if things like socket connections are supported.</remarks>
        /// <param name="resourceName">VisaResourceName to check.</param>
        /// <returns>true if this VISA implementation probably supports the passed resource name,
        /// false otherwise</returns>
        public static bool SupportsVisaResourceName(VisaAddress resourceName)
        {
            if (resourceName == null)
            {
                throw new ArgumentNullException("resourceName");
            }

            VisaResourceType type = resourceName.ResourceType;
            // GPIB, serial and USB are supported only as INSTR resources, and TCPIP also as
            // SOCKET. The VXI interfaces never are.
            switch (resourceName.InterfaceType)
            {
                case VisaAddressType.Gpib:
                case VisaAddressType.Asrl:
                case VisaAddressType.Usb:
                        return type == VisaResourceType.Instr;
                case VisaAddressType.Vxi:
                case VisaAddressType.GpibVxi:
                case VisaAddressType.VxiBackplane:
                        return false;
                case VisaAddressType.TcpIp:
                        switch (type)
                        {
                            case VisaResourceType.Instr:
                            case VisaResourceType.Socket:
                                return true;
                            default:
                                return false;
                        }
                default:
                        return false;
            }

        }

        private void ConvertCOMExceptionAndThrowVisaException(System.Runtime.InteropServices.COMException ex)
        {
            // A return equal to the input means the code has no VISA mapping, and this method
            // returns without throwing.
            int okVisaHr = ConvertHResultToVisaStatusCode(ex.ErrorCode);
            // Only errors that map to a VISA status code are converted; the caller rethrows all others.
            if (okVisaHr != ex.ErrorCode)
            {
                // The COMException is kept as the inner exception.
                throw new VisaException((VisaStatus)okVisaHr, ex.Message, ex);
            }
        }

        private int ConvertHResultToVisaStatusCode(int hresult)
        {
            // Maps interface HRESULTs carrying a small status code onto the VISA error range
            const int visaStatusCode = 0x00000FFF;
            // Bits 16 to 28 must equal 4, the interface facility. For 0x80040011 this gives 4 and
            // status 0x011, and the result is 0xBFFF0011.
            int visaErrorFleg = (hresult & 0x1FFFFFFF) >> 16;
            uint visaStatus = (UInt32) (hresult & visaStatusCode);
            if (visaErrorFleg == 0x4 && visaStatus < 0xFF)
            {
                // unchecked is needed because 0xBFFF0000 exceeds int.MaxValue. The result is
                // negative, as VISA error codes are.
                return (int) visaStatus | unchecked((int) 0xBFFF0000);
            }
            return hresult;
        }

        private void VerifyNotDisposed()
        {
            // Checked first, so an unopened instance reports NotSupportedException even after
            // Dispose.
            if (!m_isInitializedToInstrument)
            {
                throw new NotSupportedException("Not created to talk to the instrument");
            }

            if (m_disposed)
            {
                Thread curThread = Thread.CurrentThread;
                // The type, instance hash, thread hash and thread name identify which object was
                // used after disposal and from which thread.
                throw new ObjectDisposedException(string.Format("{0},{1},{2},{3}", GetType(), GetHashCode(), curThread.GetHashCode(), curThread.Name));
            }
        }
    }
}
