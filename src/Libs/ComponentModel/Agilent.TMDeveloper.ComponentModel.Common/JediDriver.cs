using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Properties;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// The base class for all Just Enough Driver Interface (<b>JEDI</b>) drivers, which focuses on keeping driver development as fast and
	/// simple as possible by using standard data types, visa-compliant standards, and other tech.
	/// </summary>
	[TmComponentCategory("JediModule")]
	[Generator("Agilent.TMDeveloper.Design.DriverGenerator, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
	public class JediDriver : TmComponent
	{
		private IIOService m_ioService; // For platform IO

		private JediIO m_jediIO; // For Instrument IO

		/// <summary>
		/// Active timeout overrides in the order they were set. The last one is the timeout in
		/// effect.
		/// </summary>
		private readonly List<JediTimeout> m_timeoutOverrides = new List<JediTimeout>();

		/// <summary>
		/// This member used for serialization purposes only
		/// </summary>
		protected JediDriver()
		{
		}

		/// <summary>
		/// Use to initialize a driver
		/// </summary>
		/// <param name="visaResourceName">VISA Resource Name to which the driver is initialized.<para>This value may be loadded from a configuration file.</para></param> 
		protected JediDriver(string visaResourceName)
		{
			try
			{
				// VisaAddress is set before the session opens, so it holds the address even if
				// opening fails. Any failure, including an unparseable address, is wrapped in
				// IOInitializationException.
				m_jediIO = new ConnectedIO();
				VisaAddress = visaResourceName;
				((ConnectedIO) m_jediIO).Initialize(new VisaIO(visaResourceName), null, null);
			}
			catch (Exception ex)
			{
				throw new IOInitializationException(string.Format(Resources.Culture, Resources.IOInitializationFail), ex);
			}
			// DefaultTimeout is virtual and read here while the object is still being constructed,
			// so an override must not rely on fields set by a derived constructor.
			m_jediIO.DefaultTimeout = DefaultTimeout;
		}

        /// <summary>
        /// Gets the VISA address assigned to this driver
        /// </summary>
        [UserDefined]
        public string VisaAddress { get; internal set; }

		/// <summary>
		/// A low level communications class that you can use to query, write, or read instruments.
		/// </summary>
		public JediIO IO
		{
			get
			{
				return m_jediIO;
			}
		}

		/// <summary>
		/// Override to set the basic timeout to wait for a command or query. Specified in Miliseconds (ms)
		/// </summary>
		protected virtual int DefaultTimeout
		{
			// 5000 ms, that is 5 seconds.
			get { return 5000; }
		}

		private IIOService IOService
		{
			get
			{
				// The service is cached once found. While it is missing, every access asks again
				// and throws.
				if (m_ioService == null)
				{
					m_ioService = GetService<IIOService>();
				}
				if (m_ioService == null)
				{
					throw new InstrumentDriverException(string.Format(Resources.Culture, Resources.ServiceNotAvailable, "IIOService"));
				}
				return m_ioService;
			}
		}

		/// <summary>
		/// Use inside of a driver class to make IO connection happen. Typically you can set up a <see href="SubSystemContainer">sub-system container</see> 
		/// object to help organize and sort the various commands you create. All access to LAN, USB, GPIB, or Serial IO are through this low-level
		/// protocol. End users of your component likely won't use this protocol directly.
		/// </summary>
		/// <param name="acquisitionName">How you refer to the type of commands sent over this connection. A secondary part of the identity of a connection, which can be used
		/// to figure out the command flow of an oper.</param>
		/// <exception cref="IOInitializationException">Thrown if a call to ioService to get an IO object fails</exception>
		protected void InitializeIO(string acquisitionName)
		{
			try
			{
				// Replaces any IO opened by the address constructor. A missing IIOService also
				// ends up as IOInitializationException.
				m_jediIO = IOService.GetIO(this, acquisitionName);
			}
			catch(Exception ex)
			{
				throw new IOInitializationException(string.Format(Resources.Culture, Resources.IOInitializationFail), ex);
			}
			m_jediIO.DefaultTimeout = DefaultTimeout;
		}

		/// <summary>
		/// The CheckIO method is a convenience for throwing exceptions about IO not being setup to a specific instrument.
		/// </summary>
		protected void CheckIO()
		{
			if (m_jediIO == null)
			{
				throw new InvalidOperationException(string.Format(Resources.Culture, Resources.DriverInitializationSCPI));
			}
		}

		/// <summary>
		/// Call this method to specify a particular timeout, which is a process that might require more time than the
		/// default. To ensure that the timeout is cleared afterwards, use the following using syntax:
		/// <code>using(SetTimeout(10000))
		/// {
		///     driver.IO.Write("*RST");
		/// }</code>
		/// </summary>
		/// <param name="timeout">How long to wait for an operation. Specified in Miliseconds (ms)</param>
		/// <returns>The value returned here is an IDisposable object that can be used with a using statement. If you
		/// dispose of this object, the IO.DefaultTimeout returns to it's previous value</returns>
		/// <exception cref="InvalidOperationException">the io property is null</exception>
		public JediTimeout SetTimeout(int timeout)
		{
			if (m_jediIO == null)
			{
				throw new InvalidOperationException(string.Format(Resources.Culture, Resources.DriverInitializationBeforeTimeout));
			}
			// The override is pushed and applied at once, and stays in effect until disposed or
			// cleared.
			var ret = new JediTimeout(this, timeout);
			m_timeoutOverrides.Add(ret);
			m_jediIO.DefaultTimeout = timeout;
			return ret;
		}

		/// <summary>
		/// determines if a time out is to be overidden or use the given time
		/// </summary>
		/// <param name="timeout">The initial timeout value</param>
		/// <returns>The timeout value of the last timeout in the list, or the initial timeout if there is no timeout in the list</returns>
		protected int ResolveTimeout(int timeout)
		{
			// The newest override wins even over an explicit timeout argument. With overrides of
			// 10000 and then 300 active, any call resolves to 300.
			if(m_timeoutOverrides.Count > 0)
			{
				return m_timeoutOverrides.Last().Timeout;
			}
			return timeout;
		}

		private void ClearTimeout(JediTimeout timeout)
		{
			if (m_jediIO == null)
			{
				throw new InvalidOperationException(string.Format(Resources.Culture, Resources.DriverInitializationBeforeTimeout));
			}
			// Removes this particular override, so overrides may end out of order. Clearing the
			// 10000 one above leaves 300 in effect.
			m_timeoutOverrides.Remove(timeout);
			if (m_timeoutOverrides.Count > 0)
			{
				m_jediIO.DefaultTimeout = m_timeoutOverrides.Last().Timeout;
			}
			else
			{
				// With no overrides left the driver default is restored, not whatever
				// DefaultTimeout held before the first SetTimeout.
				m_jediIO.DefaultTimeout = DefaultTimeout;
			}
		}

		/// <summary>
		/// This class is used to provide a safe way to bracket a temporary instrument timeout. It should be used like this:
		/// <code>using(SetTimeout(300))
		/// {
		///		... code that executes with a 300 ms timeout
		/// }
		/// ... code that will have the original timeout</code>
		/// </summary>
		public class JediTimeout : IDisposable
		{
			private JediDriver m_owner;

			/// <summary>
			/// A constructor for a JediTimeout
			/// </summary>
			/// <param name="owner">The driver, which is set with the passed timeout and in the end, the owner's old timeout is restored</param>
			/// <param name="timeout">Timeout to change to in ms</param>
			public JediTimeout(JediDriver owner, int timeout)
			{
				m_owner = owner;
				Timeout = timeout;
			}

			/// <summary>
			/// The timeout for this driver, set in the constructor
			/// </summary>
			public int Timeout { get; private set; }

			void IDisposable.Dispose()
			{
				// Disposing twice does nothing. ClearTimeout after Dispose throws
				// ObjectDisposedException.
				if (m_owner != null)
				{
					// Must run before the owner is dropped, since ClearTimeout throws once m_owner
					// is null.
					ClearTimeout();
					m_owner = null;
				}
			}

			/// <summary>
			/// Clears the timeout on the driver; all subsequent commands issued without a specific timeout will use the
			/// owner's set command timeout
			/// </summary>
			/// <exception cref="ObjectDisposedException">the timeout has already been cleared</exception>
			public void ClearTimeout()
			{
				if (m_owner == null)
				{
					throw new ObjectDisposedException(string.Format(Resources.Culture, Resources.TimeoutAfterDisposed));
				}
				m_owner.ClearTimeout(this);
			}
		}
	}
}
