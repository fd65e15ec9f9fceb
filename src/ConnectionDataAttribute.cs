using System;
using System.ComponentModel;
using System.IO;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Defines metadata for device connection data.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
	public class ConnectionDataAttribute : Attribute
	{
		string m_system;

		string m_url;

		/// <summary>
		/// Default constructor. Initializes a new instance with no connection data.
		/// </summary>
		public ConnectionDataAttribute()
		{
			m_url = string.Empty;
			m_system = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance with a device connect URL.
		/// </summary>
		/// <param name="url">A device connect URL that can be used to connect to an instrument, or to place a driver in engineering mode.</param>
		public ConnectionDataAttribute(string url)
		{
			m_url = url;
			m_system = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance with a device connect URL and a HW component system name.
		/// </summary>
		/// <param name="url">A device connect URL that can be used to connect to an instrument, or to place a driver in engineering mode.</param>
		/// <param name="system">A HW component system name that uniquely identifies an instrument model. This name
		/// is used to locate the appropriate drivers for a discovered instrument, matching
		/// the system name that it reports in its 'SYSTem:NAME?' SCPI query.</param>
		public ConnectionDataAttribute(string url, string system)
		{
			m_url = url;
			m_system = system;
		}

		/// <summary>
		/// Device connect URL property.
		/// </summary>
		public string Url
		{
			get
			{
				return m_url;
			}
			set
			{
				m_url = value;
			}
		}

		/// <summary>
		/// System name property.
		/// </summary>
		public string System
		{
			get
			{
				return m_system;
			}
			set
			{
				m_system = value;
			}
		}

		/// <summary>
		/// Builds a new instance on every call, so a caller that sets Url or System changes only
		/// its own copy. The result satisfies IsDefaultAttribute.
		/// </summary>
		public static ConnectionDataAttribute Default
		{
			get
			{
				return new ConnectionDataAttribute(String.Empty, String.Empty);
			}
		}

		/// <summary>
		/// Gets the model file name.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FileName
		{
			get
			{
				// For resource-embedded files, the file name is the last two parts of the URI

				if (m_url == null)
				{
					// A null Url yields an empty file name rather than throwing.
					return String.Empty;
				}
				// Embedded resource names join namespace and file name with dots, so only the last
				// two dot-separated parts are kept. For example, "res:A.B.Model.xml" gives
				// "Model.xml".
				if (m_url.StartsWith("res:"))
				{
					String[] parts = Path.GetFileName(m_url).Split('.');

					// A name with no dot is returned whole.
					if (parts.Length == 1)
					{
						return parts[0];
					}
					else
					{
						return String.Join(".", new String[]
							{
								parts[parts.Length - 2],
								parts[parts.Length - 1]
							});
					}
				}

				// Otherwise, return the file
				return Path.GetFileName(m_url);
			}
		}

		public override bool IsDefaultAttribute()
		{
			// The comparison is against String.Empty, so a null Url or System makes the attribute
			// count as non-default.
			return m_url == String.Empty && m_system == String.Empty;
		}
	}
}
