using System;
using System.Text;
using System.Runtime.Serialization;
using Agilent.TMFramework.InstrumentIO;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// VISA Resource Name Class.
    /// </summary>
    /// <remarks>This class helps to create, parse, validate VISA resource name.
    /// The resource name is immutable.
    /// </remarks>
    [DataContractAttribute()]
    public sealed class VisaAddress
    {
        /// <summary>
        /// Holds the name as given to the constructor or parser, or as generated by a Create
        /// method. ResourceName and ToString return it unchanged.
        /// </summary>
        private string m_resourceName = null;

        /// <summary>
        /// Read-only view over the owner's private GPIB fields. Its values mean something only when
        /// the owner's InterfaceType is Gpib.
        /// </summary>
        public class GpibVisaAddress
        {
            readonly VisaAddress m_owner;

            internal GpibVisaAddress(VisaAddress owner)
            {
                m_owner = owner;
            }

            public int PrimaryAddress
            {
                get { return m_owner.GpibPrimaryAddress; }
            }

            public bool SecondaryAddressPresent
            {
                get { return m_owner.GpibSecondaryAddressPresent; }
            }

            public int SecondaryAddress
            {
                get { return m_owner.GpibSecondaryAddress; }
            }
        }

        private GpibVisaAddress m_gbipVisaAddress = null;

        public GpibVisaAddress Gpib
        {
            get
            {
                // Created on first use and kept, without locking. The view holds nothing but the
                // owner reference, so a second instance created by a race returns the same values.
                if (m_gbipVisaAddress == null)
                {
                    m_gbipVisaAddress = new GpibVisaAddress(this);
                }

                return m_gbipVisaAddress;
            }
        }

        /// <summary>
        /// Read-only view over the owner's VXI fields, meaningful when the owner's InterfaceType is
        /// Vxi or GpibVxi.
        /// </summary>
        public class VxiVisaAddress
        {
            readonly VisaAddress m_owner;

            internal VxiVisaAddress(VisaAddress owner)
            {
                m_owner = owner;
            }

            public bool LogicalAddressPresent
            {
                get { return m_owner.VxiLogicalAddressPresent; }
            }

            public int LogicalAddress
            {
                get { return m_owner.VxiLogicalAddress; }
            }
        }

        private VxiVisaAddress m_vxiVisaAddress = null;

        public VxiVisaAddress Vxi
        {
            get
            {
                if (m_vxiVisaAddress == null)
                {
                    m_vxiVisaAddress = new VxiVisaAddress(this);
                }

                return m_vxiVisaAddress;
            }
        }

        /// <summary>
        /// Read-only view over the owner's TCP/IP fields. The Present flags tell which pieces the
        /// name carried.
        /// </summary>
        public class TcpipVisaAddress
        {
            readonly VisaAddress m_owner;

            internal TcpipVisaAddress(VisaAddress owner)
            {
                m_owner = owner;
            }

            public bool HostAddressPresent
            {
                get { return m_owner.TcpipHostAddressPresent; }
            }

            public string HostAddress
            {
                get { return m_owner.TcpipHostAddress; }
            }

            public bool DeviceNamePresent
            {
                get { return m_owner.TcpipDeviceNamePresent; }
            }

            public string DeviceName
            {
                get { return m_owner.TcpipDeviceName; }
            }

            public bool PortPresent
            {
                get { return m_owner.TcpipPortPresent; }
            }

            public int Port
            {
                get { return m_owner.TcpipPort; }
            }
        }

        private TcpipVisaAddress m_tcpipVisaAddress = null;

        public TcpipVisaAddress Tcpip
        {
            get
            {
                if (m_tcpipVisaAddress == null)
                {
                    m_tcpipVisaAddress = new TcpipVisaAddress(this);
                }

                return m_tcpipVisaAddress;
            }
        }

        /// <summary>
        /// Read-only view over the owner's USB fields, meaningful when the owner's InterfaceType is
        /// Usb.
        /// </summary>
        public class UsbVisaAddress
        {
            readonly VisaAddress m_owner;

            internal UsbVisaAddress(VisaAddress owner)
            {
                m_owner = owner;
            }

            public int ManufacturerID
            {
                get { return m_owner.UsbManufacturerID; }
            }

            public int ModelCode
            {
                get { return m_owner.UsbModelCode; }
            }

            public string SerialNumber
            {
                get { return m_owner.UsbSerialNumber; }
            }

            public bool InterfaceNumberPresent
            {
                get { return m_owner.UsbInterfaceNumberPresent; }
            }

            public int InterfaceNumber
            {
                get { return m_owner.UsbInterfaceNumber; }
            }
        }

        private UsbVisaAddress m_usbVisaAddress = null;

        public UsbVisaAddress Usb
        {
            get
            {
                if (m_usbVisaAddress == null)
                {
                    m_usbVisaAddress = new UsbVisaAddress(this);
                }

                return m_usbVisaAddress;
            }
        }

        /// <summary>
        /// Every setter is private, so code outside the class cannot alter this shared instance.
        /// </summary>
        public static readonly VisaAddress Empty = new VisaAddress();

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public VisaAddress()
        {
            // The Create methods start from this constructor and fill fields through the private
            // setters. GenerateResourceName then replaces this empty name.
            m_resourceName = string.Empty;
            InterfaceType = VisaAddressType.Unknown;
        }

        /// <summary>
        /// Creates an object from the whole resource name.
        /// </summary>
        /// <param name="resourceName">resource name</param>
        public VisaAddress(string resourceName)
        {
            m_resourceName = resourceName;
            // An empty string skips parsing and leaves every other field at its default, with
            // Segments null. null is not treated as empty and goes to the parser. Parsing fills
            // this same instance, so the values are in place before the constructor returns.
            if (resourceName != string.Empty)
            {
                VisaResourceNameParser parser = new VisaResourceNameParser(this, resourceName);
                if (!parser.Parse())
                {
                    string msg = string.Format(
                        Properties.Resources.Culture,
                        Properties.Resources.VisaResName_InvalidResourceName,
                        resourceName);
                    // A name that fails to parse always throws here, unlike TryParse, which
                    // returns null.
                    throw new VisaResourceNameFormatException(msg);
                }
            }
        }

        /// <summary>
        /// The VISA Resource Name of this object.
        /// </summary>
        [DataMemberAttribute()]
        public string ResourceName
        {
            get { return m_resourceName; }
            // Only ResourceName is a data member. DataContract deserialization runs no
            // constructor, so every other field comes from reparsing the name in this setter. A
            // name that no longer parses, for example an alias missing from the registry of the
            // reading machine, makes this setter throw during deserialization.
            private set
            {
                m_resourceName = value;
                if (m_resourceName != string.Empty)
                {
                    VisaResourceNameParser parser = new VisaResourceNameParser(this, m_resourceName);
                    if (!parser.Parse())
                    {
                        string msg = string.Format(
                            Properties.Resources.Culture,
                            Properties.Resources.VisaResName_InvalidResourceName,
                            m_resourceName);
                        throw new VisaResourceNameFormatException(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Create a GPIB resource.
        /// </summary>
        /// <param name="interfaceNumber">Interface number.  Specify null for 0.</param>
        /// <param name="primaryAddress">Primary GPIB address, must be an integer between [0, 31].</param>
        /// <param name="secondaryAddress">Optional Secondary GPIB Address, must be an integer between [0, 31],
        /// or null if no secondary address required.</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateGpibAddress(int? interfaceNumber,
            int primaryAddress, int? secondaryAddress)
        {
            // Arguments are checked before any field is set, in the order primary, secondary, then
            // interface number. The first bad one throws.
            VisaAddress addr = new VisaAddress();

            if ((primaryAddress < 0) || (primaryAddress > 31))
            {
                ThrowInvalidParameterException("primaryAddress", "GPIB", primaryAddress, "must be between 0 and 31");
            }
            addr.GpibPrimaryAddress = primaryAddress;

            if (secondaryAddress != null)
            {
                if ((secondaryAddress < 0) || (secondaryAddress > 31))
                {
                    ThrowInvalidParameterException("secondaryAddress", "GPIB", secondaryAddress.Value, "must be between 0 and 31");
                }
                addr.GpibSecondaryAddress = secondaryAddress.Value;
                addr.GpibSecondaryAddressPresent = true;
            }

            // A null interface number is left out of the name. (null, 7, null) gives
            // "GPIB::7::INSTR" and (0, 7, 2) gives "GPIB0::7::2::INSTR".
            if (interfaceNumber != null)
            {
                if (interfaceNumber < 0)
                {
                    ThrowInvalidParameterException("interfaceNumber", "GPIB", interfaceNumber.Value, "must be 0 or greater");
                }
                addr.InterfaceNumber = interfaceNumber.Value;
                addr.InterfaceNumberPresent = true;
            } 

            addr.ResourceType = VisaResourceType.Instr;
            addr.InterfaceType = VisaAddressType.Gpib;
            // Written straight to the field rather than through ResourceName, so the generated
            // name is not parsed again. As a result Segments, Alias and
            // UnaliasedExpandedResourceName stay null on objects built by the Create methods.
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Create a TCP/IP Socket resource.
        /// </summary>
        /// <param name="hostAddress">The hostname or IP address number of the remote machine</param>
        /// <param name="port">The port number that the remote LAN Server is listening.</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateTcpipSocketAddress(string hostAddress, int port)
        {
            // No argument is checked here, and host and port go into the name as given. ("host",
            // 5025) gives "TCPIP::host::5025::SOCKET".
            VisaAddress addr = new VisaAddress()
            {
                TcpipHostAddress = hostAddress,
                TcpipHostAddressPresent = true,
                TcpipPort = port,
                TcpipPortPresent = true,
                ResourceType = VisaResourceType.Socket,
                InterfaceType = VisaAddressType.TcpIp,
            };
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Create a TCP/IP INSTR resource.
        /// </summary>
        /// <param name="hostAddress">The hostname or IP address number of the remote machine</param>
        /// <param name="lanDeviceName">The LAN device name for the adaptor/instrument.</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateTcpipInstrumentAddress(string hostAddress, string lanDeviceName)
        {
            // Gives, for example, "TCPIP::host::inst0::INSTR". The device name comes after the
            // host in GenerateResourceName.
            VisaAddress addr = new VisaAddress()
            {
                TcpipHostAddress = hostAddress,
                TcpipHostAddressPresent = true,
                TcpipDeviceName = lanDeviceName,
                TcpipDeviceNamePresent = true,
                ResourceType = VisaResourceType.Instr,
                InterfaceType = VisaAddressType.TcpIp,
            };
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Create a TCP/IP Servant resource.
        /// </summary>
        /// <param name="lanDeviceName">The LAN device name for the adaptor/instrument.</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateTcpipServantAddress(string lanDeviceName)
        {
            // No host is written. "inst0" gives "TCPIP::inst0::SERVANT", which the parser reads
            // back as a device name.
            VisaAddress addr = new VisaAddress()
            {
                TcpipDeviceName = lanDeviceName,
                TcpipDeviceNamePresent = true,
                ResourceType = VisaResourceType.Servant,
                InterfaceType = VisaAddressType.TcpIp,
            };
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Create a USB resource.
        /// </summary>
        /// <param name="interfaceNumber">Interface number</param>
        /// <param name="manufacturerId">The manufacturer id</param>
        /// <param name="modelCode">the model code</param>
        /// <param name="serialNumber">serial number</param>
        /// <param name="usbInterfaceNumber">USB interface number (typically for a USB-GPIB adapter)</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateUsbAddress(int interfaceNumber, int manufacturerId,
            int modelCode, string serialNumber, int usbInterfaceNumber)
        {
            // (0, 1, 2, "SN", 3) gives "USB0::1::2::SN::3::INSTR". The serial number is written as
            // given.
            VisaAddress addr = new VisaAddress()
            {
                UsbManufacturerID = manufacturerId,
                UsbModelCode = modelCode,
                UsbSerialNumber = serialNumber,
                InterfaceNumber = interfaceNumber,
                InterfaceNumberPresent = true,
                UsbInterfaceNumber = usbInterfaceNumber,
                UsbInterfaceNumberPresent = true,
                ResourceType = VisaResourceType.Instr,
                InterfaceType = VisaAddressType.Usb,
            };
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Create a USB resource.
        /// </summary>
        /// <param name="interfaceNumber">Interface number</param>
        /// <param name="manufacturerId">The manufacturer id</param>
        /// <param name="modelCode">The model code</param>
        /// <param name="serialNumber">Serial number</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateUsbAddress(int interfaceNumber,
            int manufacturerId, int modelCode, string serialNumber)
        {
            // Same as the five-argument form but without a USB interface number:
            // "USB0::1::2::SN::INSTR".
            VisaAddress addr = new VisaAddress()
            {
                UsbManufacturerID = manufacturerId,
                UsbModelCode = modelCode,
                UsbSerialNumber = serialNumber,
                InterfaceNumber = interfaceNumber,
                InterfaceNumberPresent = true,
                UsbInterfaceNumberPresent = false,
                ResourceType = VisaResourceType.Instr,
                InterfaceType = VisaAddressType.Usb,
            };
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Create a USB resource.
        /// </summary>
        /// <param name="manufacturerId">The manufacturer id</param>
        /// <param name="modelCode">The model code</param>
        /// <param name="serialNumber">Serial number</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateUsbAddress(int manufacturerId, 
            int modelCode, string serialNumber)
        {
            // Neither interface number is written: "USB::1::2::SN::INSTR".
            VisaAddress addr = new VisaAddress()
            {
                UsbManufacturerID = manufacturerId,
                UsbModelCode = modelCode,
                UsbSerialNumber = serialNumber,
                InterfaceNumberPresent = false,
                UsbInterfaceNumberPresent = false,
                ResourceType = VisaResourceType.Instr,
                InterfaceType = VisaAddressType.Usb,
            };
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }
       
        /// <summary>
        /// Create a ASRL resource.
        /// </summary>
        /// <param name="interfaceNumber">Interface number</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateAslrAddress(int interfaceNumber)
        {
            // 1 gives "ASRL1::INSTR".
            VisaAddress addr = new VisaAddress()
            {
                InterfaceNumber = interfaceNumber,
                InterfaceNumberPresent = true,
                ResourceType = VisaResourceType.Instr,
                InterfaceType = VisaAddressType.Asrl,
            };
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Create a VXI resource.
        /// </summary>
        /// <param name="interfaceNumber">Interface number.  Specify null for 0.</param>
        /// <param name="logicalAddress">Logical address.</param>
        /// <returns>Returns a new VisaResourceName instance.</returns>
        public static VisaAddress CreateVxiAddress(int? interfaceNumber, int? logicalAddress)
        {
            // (0, 5) gives "VXI0::5::INSTR", and a null argument leaves that piece out of the
            // name. Values are not range checked.
            VisaAddress addr = new VisaAddress();

            if (interfaceNumber != null)
            {
                addr.InterfaceNumber = interfaceNumber.Value;
                addr.InterfaceNumberPresent = true;
            }

            if (logicalAddress != null)
            {
                addr.VxiLogicalAddress = logicalAddress.Value;
                addr.VxiLogicalAddressPresent = true;
            }

            addr.ResourceType = VisaResourceType.Instr;
            addr.InterfaceType = VisaAddressType.Vxi;
            addr.m_resourceName = addr.GenerateResourceName();

            return addr;
        }

        /// <summary>
        /// Always throws, so callers need no return after it. The message reads, for example, "For
        /// GPIB interfaces, primaryAddress must be between 0 and 31."
        /// </summary>
        private static void ThrowInvalidParameterException(string parameterName, string interfaceType, object value, string validRange)
        {
            throw new ArgumentOutOfRangeException(
                parameterName,
                value,
                string.Format(System.Globalization.CultureInfo.CurrentCulture, "For {0} interfaces, {1} {2}.", interfaceType, parameterName, validRange));
        }

        /// <summary>
        /// Gets if the primary and secondary address are specified.
        /// </summary>
        private int GpibPrimaryAddress { get; set; }
        private bool GpibSecondaryAddressPresent { get; set; }
        private int GpibSecondaryAddress { get; set; }

        /// <summary>
        /// Gets the logical address for a VXI or GPIB-VXI interface system.
        /// </summary>
        private bool VxiLogicalAddressPresent { get; set; }
        private int VxiLogicalAddress { get; set; }

        /// <summary>
        /// For TCP/IP interface.
        /// </summary>
        private bool TcpipHostAddressPresent { get; set; }
        private string TcpipHostAddress { get; set; }
        private bool TcpipDeviceNamePresent { get; set; }
        private string TcpipDeviceName { get; set; }
        private bool TcpipPortPresent { get; set; }
        private int TcpipPort { get; set; }

        /// <summary>
        /// For USB interface.
        /// </summary>
        private int UsbManufacturerID { get; set; }
        private int UsbModelCode { get; set; }
        private string UsbSerialNumber { get; set; }
        private bool UsbInterfaceNumberPresent { get; set; }
        private int UsbInterfaceNumber { get; set; }

        /// <summary>
        /// Gets the various address segments of this VISA address.
        /// </summary>
        public string[] Segments { get; private set; }

        /// <summary>
        /// Gets the resource type.
        /// </summary>
        public VisaResourceType ResourceType { get; private set; }

        /// <summary>
        /// Gets the interface type.
        /// </summary>
        public VisaAddressType InterfaceType { get; private set; }

        /// <summary>
        /// Gets whether the interface number is present in the
        /// resource name string.
        /// </summary>
        public bool InterfaceNumberPresent { get; private set; }

        /// <summary>
        /// Gets the interface number.
        /// </summary>
        public int InterfaceNumber { get; private set; }

        /// <summary>
        /// Gets or sets the expanded resource name containing no
        /// alias.
        /// </summary>
        public string UnaliasedExpandedResourceName { get; private set; }

        /// <summary>
        /// Gets or sets the alias for the resource name string.
        /// </summary>
        public string Alias { get; private set; }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">obj to compare to.</param>
        /// <returns>True if they are equal; otherwise, returns false.</returns>
        public override bool Equals(object obj)
        {
            // Compares parsed fields, not the name string. So "gpib0::7::instr" equals
            // "GPIB0::7::INSTR", and an alias equals the name it expands to.
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            VisaAddress target = (VisaAddress)obj;

            if (ResourceType != target.ResourceType)
            {
                return false;
            }

            if (InterfaceType != target.InterfaceType)
            {
                return false;
            }

            // InterfaceNumberPresent is not compared. "GPIB::7::INSTR" therefore equals
            // "GPIB0::7::INSTR" when both are parsed into new objects, because the absent number
            // stays 0.
            if (InterfaceNumber != target.InterfaceNumber)
            {
                return false;
            }

            switch (InterfaceType)
            {
                case VisaAddressType.Gpib:
                    if (GpibPrimaryAddress != target.GpibPrimaryAddress)
                    {
                        return false;
                    }
                    if (GpibSecondaryAddress != target.GpibSecondaryAddress)
                    {
                        return false;
                    }
                    if (GpibSecondaryAddressPresent != target.GpibSecondaryAddressPresent)
                    {
                        return false;
                    }
                    break;

                case VisaAddressType.Vxi:
                case VisaAddressType.GpibVxi:
                    // Only the logical address value is compared, not whether it was present.
                    if (VxiLogicalAddress != target.VxiLogicalAddress)
                    {
                        return false;
                    }
                    break;

                case VisaAddressType.TcpIp:
                    // Host and device name are compared as ordinal, case-sensitive strings. The
                    // presence flags are not compared.
                    if (TcpipHostAddress != target.TcpipHostAddress)
                    {
                        return false;
                    }
                    if (TcpipDeviceName != target.TcpipDeviceName)
                    {
                        return false;
                    }
                    if (TcpipPort != target.TcpipPort)
                    {
                        return false;
                    }
                    break;

                case VisaAddressType.Usb:
                    if (UsbManufacturerID != target.UsbManufacturerID)
                    {
                        return false;
                    }
                    if (UsbModelCode != target.UsbModelCode)
                    {
                        return false;
                    }
                    // The serial number comparison is case-sensitive, matching the parser, which
                    // keeps its case.
                    if (UsbSerialNumber != target.UsbSerialNumber)
                    {
                        return false;
                    }
                    if (UsbInterfaceNumber != target.UsbInterfaceNumber)
                    {
                        return false;
                    }
                    if (UsbInterfaceNumberPresent != target.UsbInterfaceNumberPresent)
                    {
                        return false;
                    }
                    break;

                // Unknown and ASRL objects are equal when resource type, interface type and
                // interface number match.
                case VisaAddressType.Unknown:
                    break;

                case VisaAddressType.Asrl:
                    break;

                // Any interface type not listed above makes Equals throw rather than return false.
                default:
                    throw new InvalidOperationException(string.Format(Properties.Resources.Culture, Properties.Resources.VisaResName_UnknownResType));
            }

            return true;
        }

        /// <summary>
        /// Determines whether the two specified VisaResourceName objects are equal.
        /// </summary>
        /// <param name="x">Left hand side VisaResourceName parameter.</param>
        /// <param name="y">Right hand side VisaResourceName parameter.</param>
        /// <returns>True if the two specified VisaResourceName objects are equal;
        /// otherwise, returns false.</returns>
        public static bool operator ==(VisaAddress x, VisaAddress y)
        {
            // Cast to object so the null tests use reference comparison instead of calling this
            // operator again.
            object obj1 = x;
            object obj2 = y;

            if (obj1 == null && obj2 == null)
            {
                return true;
            }

            if (obj1 == null || obj2 == null)
            {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Determines whether the two specified VisaResourceName objects are not equal.
        /// </summary>
        /// <param name="x">Left hand side VisaResourceName parameter.</param>
        /// <param name="y">Right hand side VisaResourceName parameter.</param>
        /// <returns>True if the two specified VisaResourceName objects are not equal;
        /// otherwise, returns false.</returns>
        public static bool operator !=(VisaAddress x, VisaAddress y)
        {
            object obj1 = x;
            object obj2 = y;

            if (obj1 == null && obj2 == null)
            {
                return false;
            }

            if (obj1 == null || obj2 == null)
            {
                return true;
            }

            return !x.Equals(y);
        }

        /// <summary>
        /// Returns the Hash code of the resource name string.
        /// </summary>
        /// <returns>Hashcode.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Uses only fields that Equals always compares, so equal objects hash alike. If
                // the enum hash codes are 1 and 2 and the interface number is 0, the result is (1
                // * 31 + 2) * 31 + 0 = 1023. unchecked lets large values wrap instead of throwing.
                return (ResourceType.GetHashCode() * 31 + InterfaceType.GetHashCode()) * 31 + InterfaceNumber;
            }
        }

        /// <summary>
        /// Validates a resource name.
        /// </summary>
        /// <param name="resourceName">Resource name to check.</param>
        /// <returns>True if the input string complies with the normalied
        /// format for a VISA resource name; false otherwise.</returns>
        public static bool IsValid(string resourceName)
        {
            // Checked first because the constructor accepts an empty string without parsing it.
            if (string.IsNullOrEmpty(resourceName))
            {
                return false;
            }

            try
            {
                new VisaAddress(resourceName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Attempt to parse a string into a VISA resource name object.
        /// </summary>
        /// <returns>Returns null if the string cannot be parsed or if it is not a valid VISA resource name, and returns a VisaResourceName otherwise.</returns>
        public static VisaAddress TryParse(string resourceName)
        {
            // Unlike the constructor, an empty string is parsed here. It fails and returns null,
            // since an empty prefix names no interface. Exceptions from the alias lookup are not
            // caught here.
            VisaAddress theResource = new VisaAddress();
            VisaResourceNameParser parser = new VisaResourceNameParser(theResource, resourceName);
            if (!parser.Parse())
            {
                return null;
            }

            return theResource;
        }

        /// <summary>
        /// Override the ToString method to return the full resource name string.
        /// </summary>
        /// <returns>The resource name.</returns>
        public override string ToString()
        {
            // Returns the name as given, including an alias, not a normalized form. Only objects
            // built by the Create methods hold a generated name.
            return m_resourceName;
        }

        #region Private Methods

        /// <summary>
        /// Generate normalized resource name from a given
        /// interface type and its specific resource name segment.
        /// </summary>
        /// <returns></returns>
        private string GenerateResourceName()
        {
            StringBuilder sb = new StringBuilder();

            // Builds the form the parser reads back: interface name and optional number, the
            // type-specific pieces in fixed order, then the resource type in upper case, so Instr
            // gives "INSTR".
            switch (InterfaceType)
            {
                case VisaAddressType.Gpib:
                    sb.Append("GPIB");
                    if (InterfaceNumberPresent)
                    {
                        sb.Append(InterfaceNumber);
                    }
                    sb.Append("::");
                    sb.Append(GpibPrimaryAddress);
                    if (GpibSecondaryAddressPresent)
                    {
                        sb.Append("::");
                        sb.Append(GpibSecondaryAddress);
                    }
                    sb.Append("::");
                    sb.Append(ResourceType.ToString().ToUpper());
                    break;

                case VisaAddressType.TcpIp:
                    sb.Append("TCPIP");
                    if (InterfaceNumberPresent)
                    {
                        sb.Append(InterfaceNumber);
                    }

                    if (TcpipHostAddressPresent)
                    {
                        sb.Append("::");
                        sb.Append(TcpipHostAddress);
                    }
                    if (TcpipPortPresent)
                    {
                        sb.Append("::");
                        sb.Append(TcpipPort);
                    }
                    if (TcpipDeviceNamePresent)
                    {
                        sb.Append("::");
                        sb.Append(TcpipDeviceName);
                    }
                    sb.Append("::");
                    sb.Append(ResourceType.ToString().ToUpper());
                    break;

                case VisaAddressType.Usb:
                    sb.Append("USB");
                    if (InterfaceNumberPresent)
                    {
                        sb.Append(InterfaceNumber);
                    }
                    sb.Append("::");
                    sb.Append(UsbManufacturerID);
                    sb.Append("::");
                    sb.Append(UsbModelCode);
                    sb.Append("::");
                    sb.Append(UsbSerialNumber);
                    if (UsbInterfaceNumberPresent)
                    {
                        sb.Append("::");
                        sb.Append(UsbInterfaceNumber);
                    }
                    sb.Append("::");
                    sb.Append(ResourceType.ToString().ToUpper());
                    break;

                case VisaAddressType.Vxi:
                    sb.Append("VXI");
                    if (InterfaceNumberPresent)
                    {
                        sb.Append(InterfaceNumber);
                    }
                    if (VxiLogicalAddressPresent)
                    {
                        sb.Append("::");
                        sb.Append(VxiLogicalAddress);
                    }
                    sb.Append("::");
                    sb.Append(ResourceType.ToString().ToUpper());
                    break;

                case VisaAddressType.Asrl:
                    sb.Append("ASRL");
                    if (InterfaceNumberPresent)
                    {
                        sb.Append(InterfaceNumber);
                    }
                    sb.Append("::");
                    sb.Append(ResourceType.ToString().ToUpper());
                    break;

                // Unknown yields an empty string.
                case VisaAddressType.Unknown:
                    break;

                default:
                    // Interface types that no Create method sets, GpibVxi among them, end here.
                    throw new Exception();
            }

            return sb.ToString();
        }
        #endregion

        #region Obsolete Methods

        /// <summary>
        /// Segment a VISA resource name string into a string array after removing the alias.
        /// </summary>
        /// <param name="resource">VISA resource name string.</param>
        /// <returns>Segmented string array.</returns>
        /// <remarks>This method is obsolete. 
        /// Please use the Segments property for the same result.
        /// </remarks>
        [Obsolete("Create an instance of VisaResourceName and use its Segments property")]
        public static string[] SegmentAddress(string resource)
        {
            return SegmentNonAliasAddress(resource);
        }

        /// <summary>
        /// Segment a VISA resource name string into a string array after removing the alias.
        /// </summary>
        /// <param name="resource">VISA resource name string.</param>
        /// <returns>Segmented string array.</returns>
        /// <remarks>This method is replaced by the Segments property.</remarks>
        internal static string[] SegmentNonAliasAddress(string resource)
        {
            // Splits on "::" and on ",": "GPIB0::7::INSTR" gives ["GPIB0", "7", "INSTR"]. A single
            // ':' stays inside a segment.
            System.Collections.ArrayList list = new System.Collections.ArrayList(10);
            StringBuilder sb = new StringBuilder();
            char c1 = '\0';
            foreach (char c2 in resource)
            {
                if (c2 == ':')
                {
                    if (c1 == ':')
                    {
                        // The first ':' was appended when seen. It is taken back off once the
                        // second one confirms a "::" delimiter.
                        sb.Remove(sb.Length - 1, 1);
                        list.Add(sb.ToString());
                        sb.Remove(0, sb.Length);
                        // Reset so a third colon starts a new pair instead of closing another
                        // delimiter; ":::" gives ["", ":"].
                        c1 = '\0';
                    }
                    else
                    {
                        sb.Append(c2);
                        c1 = c2;
                    }
                }
                else if (c2 == ',')
                {
                    list.Add(sb.ToString());
                    sb.Remove(0, sb.Length);
                    c1 = c2;
                }
                else
                {
                    sb.Append(c2);
                    c1 = c2;
                }
            }
            // A trailing delimiter adds no empty last segment, so "A::" gives ["A"]. A leading one
            // does give an empty first segment.
            if (sb.Length > 0)
            {
                list.Add(sb.ToString());
            }

            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Gets interface information from its resource name.
        /// </summary>
        /// <param name="resourceName">VISA resource name.</param>
        /// <param name="interfaceType">Returns interface type on success, default interface type on failure.</param>
        /// <param name="interfaceNumber">Returns interface number if existed.</param>
        /// <remarks>This method is obsolete.
        /// Please use the InterfaceType and InterfaceNumber 
        /// properties for the same result.</remarks>
        [Obsolete("Create an instance of VisaResourceName and use its InterfaceType and InterfaceNumber properties")]
        public static void GetInterfaceInfo(string resourceName,
            out VisaAddressType interfaceType, out int interfaceNumber)
        {
            const string gpibVxi = "GPIB-VXI";
            const string gpib = "GPIB";
            const string asrl = "ASRL";
            const string vxi = "VXI";
            const string tcpip = "TCPIP";
            const string usb = "USB";
            string full_name;
            string hal_info = string.Empty;
            // Only the text before the first "::" is examined, upper-cased, and aliases are not
            // expanded.
            int colon_pos = resourceName.IndexOf("::");

            if (colon_pos >= 0)
            {
                full_name = resourceName.Substring(0, colon_pos);
                full_name = full_name.ToUpper();
            }
            else
            {
                full_name = resourceName.ToUpper();
            }

            // GPIB-VXI must be tested before GPIB, since "GPIB" is also a prefix of it.
            if (full_name.StartsWith(gpibVxi))
            {
                interfaceType = VisaAddressType.GpibVxi;
                hal_info = full_name.Substring(gpibVxi.Length);
            }
            else if (full_name.StartsWith(gpib))
            {
                interfaceType = VisaAddressType.Gpib;
                hal_info = full_name.Substring(gpib.Length);
            }
            else if (full_name.StartsWith(asrl))
            {
                interfaceType = VisaAddressType.Asrl;
                hal_info = full_name.Substring(asrl.Length);
            }
            else if (full_name.StartsWith(vxi))
            {
                interfaceType = VisaAddressType.Vxi;
                hal_info = full_name.Substring(vxi.Length);
            }
            else if (full_name.StartsWith(tcpip))
            {
                interfaceType = VisaAddressType.TcpIp;
                hal_info = full_name.Substring(tcpip.Length);
            }
            else if (full_name.StartsWith(usb))
            {
                interfaceType = VisaAddressType.Usb;
                hal_info = full_name.Substring(usb.Length);
            }
            else
            {
                string msg = string.Format(
                    Properties.Resources.Culture,
                    Properties.Resources.VisaResName_InvalidResourceName,
                    resourceName);
                throw new ArgumentException(msg);
            }

            // Text after the interface name that is not an integer, including none at all, yields
            // 0. So "GPIB" and "GPIB0" report the same number.
            if (!hal_info.Int32TryParse(out interfaceNumber))
            {
                interfaceNumber = 0;
            }
        }

        /// <summary>
        /// Gets the VISA resource type from its resource name.
        /// </summary>
        /// <param name="resourceName">VISA resource name.</param>
        /// <returns>Returns VISA resource type.</returns>
        /// <remarks>This method is obsolete.
        /// Please use the ResourceType property for 
        /// the same result.
        /// </remarks>
        [Obsolete("Create an instance of VisaResourceName and use its ResourceType property")]
        public static VisaResourceType GetResourceType(string resourceName)
        {
            return GetResourceTypeOfNonAlias(resourceName);
        }

        /// <summary>
        /// Gets the VISA resource type from its non-aliased resource name.
        /// </summary>
        /// <param name="resourceName">VISA resource name.</param>
        /// <returns>Returns VISA resource type.</returns>
        /// <remarks>This method is replaced by the ResourceType 
        /// property.</remarks>
        internal static VisaResourceType GetResourceTypeOfNonAlias(string resourceName)
        {
            // Matching is case-insensitive. A name with none of these endings, such as "GPIB0::7",
            // is taken as INSTR, as the parser does for an address suffix.
            resourceName = resourceName.ToUpper();

            if (resourceName.EndsWith("::INSTR"))
            {
                return VisaResourceType.Instr;
            }
            else if (resourceName.EndsWith("::INTFC"))
            {
                return VisaResourceType.Intfc;
            }
            else if (resourceName.EndsWith("::MEMACC"))
            {
                return VisaResourceType.Memacc;
            }
            else if (resourceName.EndsWith("::BACKPLANE"))
            {
                return VisaResourceType.Backplane;
            }
            else if (resourceName.EndsWith("::SOCKET"))
            {
                return VisaResourceType.Socket;
            }
            else if (resourceName.EndsWith("::SERVANT"))
            {
                return VisaResourceType.Servant;
            }
            else
            {
                return VisaResourceType.Instr;
            }
        }
        #endregion

        /// <summary>
        /// Nested class to parse VISA resource name.
        /// </summary>
        internal class VisaResourceNameParser
        {
            /// <summary>
            /// Registry key under HKEY_LOCAL_MACHINE whose value names are aliases and whose data
            /// are the full resource names.
            /// </summary>
            private const string AliasRegistryKey =
                    @"Software\Agilent\IO Libraries\CurrentVersion\VISADevices";

            /// <summary>
            /// The object that receives the parsed values. Parse checks it for null before storing
            /// segments, while the interface parsers write to it directly.
            /// </summary>
            readonly VisaAddress m_parent;

            readonly string m_resourceName;

            /// <summary>
            /// Constructor to create a resource name parser.
            /// </summary>
            /// <param name="parent">The VisaResourceName object to be filled in with the parsed information.</param>
            /// <param name="resourceName">The resource name to be parsed.</param>
            internal VisaResourceNameParser(VisaAddress parent, string resourceName)
            {
                m_parent = parent;
                m_resourceName = resourceName;
            }

            /// <summary>
            /// Parse the resource name and fill in all information.
            /// </summary>
            /// <returns>True if the resource name is parsed successfully,
            /// false otherwise.</returns>
            internal bool Parse()
            {
                bool success = true;

                // The outcome is only returned. Segments and the name below are stored whether or
                // not the name parsed.
                success = ParseVisaResourceString(m_resourceName);

                if (m_parent != null)
                {
                    string[] segments = null;
                    // If an alias was expanded, the segments come from the full name it stands
                    // for, not from the alias itself.
                    string unaliasedExpandedResourceName = m_parent.UnaliasedExpandedResourceName;
                    if (!string.IsNullOrEmpty(unaliasedExpandedResourceName))
                    {
                        segments = VisaAddress.SegmentNonAliasAddress(unaliasedExpandedResourceName);
                    }
                    else
                    {
                        segments = VisaAddress.SegmentNonAliasAddress(m_resourceName);
                    }
                    // The parent keeps the name exactly as given, alias included, not the expanded
                    // or normalized form. ResourceName and ToString return this string.
                    m_parent.m_resourceName = m_resourceName;
                    m_parent.Segments = segments;
                }
                
                return success;
            }

            /// <summary>
            /// Get a resource name from expanding the alias.
            /// </summary>
            /// <param name="visaAddr">Resource name which could contain an alias.</param>
            private void ExpandAlias(ref string visaAddr)
            {
                Microsoft.Win32.RegistryKey resourceKey = null;

                try
                {
                    // OpenSubKey with a name only opens read-only. If the key does not exist it
                    // returns null, and no alias is applied.
                    resourceKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(AliasRegistryKey);

                    if (resourceKey != null)
                    {
                        object val = resourceKey.GetValue(visaAddr);
                        if (val != null)
                        {
                            string strVal = val.ToString();

                            // A value whose data is empty is ignored, and the input stays as it
                            // was.
                            if (!string.IsNullOrEmpty(strVal))
                            {
                                if (m_parent != null)
                                {
                                    // Alias and UnaliasedExpandedResourceName are set only here.
                                    // They stay null for names that are not aliases.
                                    m_parent.UnaliasedExpandedResourceName = strVal;
                                    m_parent.Alias = visaAddr;
                                }

                                visaAddr = strVal;
                            }
                        }
                    }
                }
                finally
                {
                    // The key is closed even when GetValue throws. The exception itself still
                    // reaches the caller.
                    if (resourceKey != null)
                    {
                        resourceKey.Close();
                    }
                }
            }

            /// <summary>
            /// Parse the VISA resource name.
            /// </summary>
            /// <param name="visaAddr">A VISA resource name.</param>
            /// <returns>True if the VISA resource name is parsed successfully; otherwise, return false.</returns>
            private bool ParseVisaResourceString(string visaAddr)
            {
                bool successfulParse = false;
                string suffix = string.Empty;
                string middle = string.Empty;
                string prefix = string.Empty;

                // Every parse reads the registry, not only names that look like aliases. The whole
                // input is used as the value name, and a name with no matching value passes
                // through unchanged. Expansion goes one level deep: the expanded string is not
                // looked up again.
                ExpandAlias(ref visaAddr);

                // ThreeParts fails only on an empty piece after a "::". A string with no "::" at
                // all passes with an empty middle and suffix.
                if (!ThreeParts(visaAddr, ref prefix, ref middle, ref suffix))
                {
                    return successfulParse;
                }

                // The interface prefix is matched case-insensitively by upper-casing it here. The
                // cases below are exact upper-case strings.
                prefix = prefix.ToUpper();
                string interfaceName = string.Empty;

                if (GetInterfaceAndNum(prefix, ref interfaceName))
                {
                    // A prefix that names no known interface leaves successfulParse false, as does
                    // a prefix whose trailing digits do not parse.
                    switch (interfaceName)
                    {
                        case "GPIB":
                            suffix = suffix.ToUpper();
                            successfulParse = ParseGpib(middle, suffix);
                            break;

                        case "VXI":
                            suffix = suffix.ToUpper();
                            successfulParse = ParseVxiOrGpibVxi(middle, suffix, true);
                            break;

                        case "GPIB-VXI":
                            suffix = suffix.ToUpper();
                            successfulParse = ParseVxiOrGpibVxi(middle, suffix, false);
                            break;

                        case "ASRL":
                            suffix = suffix.ToUpper();
                            successfulParse = ParseAsrl(middle, suffix);
                            break;

                        case "TCPIP":
                            suffix = suffix.ToUpper();
                            successfulParse = ParseTcpip(middle, suffix);
                            break;

                        // The USB suffix keeps its original case because it may hold part of the
                        // serial number. GetUsbManufacturerId compares INSTR ignoring case itself.
                        case "USB":
                            successfulParse = ParseUsb(middle, suffix);
                            break;
                    }
                }

                return successfulParse;
            }

            /// <summary>
            /// This function seperates the string into 3 possible parts.
            /// The suffix is the text which follows the last "::" delim.
            /// The middle is what is in between the one but last :: and the
            /// last delim.  Finally the prefix is on front of the first ::
            /// delim.
            /// </summary>
            /// <param name="visaAddr">The VISA resource name string to be parsed.</param>
            /// <param name="prefix">Parameter returning the prefix portion
            /// of the resource name.</param>
            /// <param name="middle">Parameter returning the middle portion
            /// of the resource name.</param>
            /// <param name="suffix">Parameter returning the suffix portion
            /// of the resource name.</param>
            /// <returns>True if the resource nme can be split into the 3 parts.
            /// False if the resource name is invalid.</returns>
            private bool ThreeParts(string visaAddr, ref string prefix, ref string middle, ref string suffix)
            {
                // Example: "TCPIP0::host::5025::SOCKET" gives prefix "TCPIP0", middle "host::5025"
                // and suffix "SOCKET". Only the first and the last delimiter split, so the middle
                // keeps any inner "::". "GPIB0::7" gives prefix "GPIB0", an empty middle and
                // suffix "7".
                int FirstDelim_pos = visaAddr.IndexOf("::");
                suffix = string.Empty;
                middle = string.Empty;
                prefix = string.Empty;
                string Secondpart = string.Empty;

                if (FirstDelim_pos >= 0)
                {
                    prefix = visaAddr.Substring(0, FirstDelim_pos);
                    Secondpart = visaAddr.Substring(FirstDelim_pos + 2);
                    // "GPIB0::" is rejected here because nothing follows the first delimiter.
                    if (Secondpart.Length == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    prefix = visaAddr;
                }

                int SecondDelim_pos = Secondpart.LastIndexOf("::");
                if (SecondDelim_pos >= 0)
                {
                    suffix = Secondpart.Substring(SecondDelim_pos + 2);
                    // A trailing "::" after a later segment, as in "GPIB0::7::", is rejected here.
                    if (suffix.Length == 0)
                    {
                        return false;
                    }

                    middle = Secondpart.Substring(0, SecondDelim_pos);
                }
                else
                {
                    suffix = Secondpart;
                }

                return true;
            }

            /// <summary>
            /// Gets the interface name and number of an input resource name.
            /// </summary>
            /// <param name="prefix">The prefix part of the resource name.</param>
            /// <param name="intfname">Parameter returning the interface name.</param>
            /// <returns>True if the interface name and number can be extracted;
            /// false if the resource name is invalid.</returns>
            private bool GetInterfaceAndNum(string prefix, ref string intfname)
            {
                bool successfulParse = true;

                char[] numberChars = new char[] { '0', '1', '2', '3', '4',
           		 			'5', '6', '7', '8', '9' };

                // Splits at the first digit: "GPIB0" gives "GPIB" and 0, and "GPIB-VXI2" gives
                // "GPIB-VXI" and 2. Everything from that digit on must parse, so "GPIB1A" fails.
                int NumDigits_pos = prefix.IndexOfAny(numberChars);
                string IntfNum;
                int interfaceNumber = -1;

                intfname = prefix;
                // Reset before parsing so a prefix without digits, such as "GPIB", reports no
                // interface number. InterfaceNumber itself is left as it was, which is 0 on a new
                // object.
                m_parent.InterfaceNumberPresent = false;
                // A digit at position 0 is not taken as an interface number. The whole prefix
                // stays the interface name and matches no known interface.
                if (NumDigits_pos > 0)
                {
                    IntfNum = prefix.Substring(NumDigits_pos);
                    intfname = prefix.Substring(0, NumDigits_pos);

                    if (IntfNum.Int32TryParse(out interfaceNumber))
                    {
                        m_parent.InterfaceNumberPresent = true;
                        m_parent.InterfaceNumber = interfaceNumber;
                    }
                    else
                    {
                        successfulParse = false;
                    }
                }

                return successfulParse;
            }

            /// <summary>
            /// Parse the GPIB part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="suffix">The suffix portion of the VISA resource name.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool ParseGpib(string middle, string suffix)
            {
                // -1 marks an address not found. A secondary address left at -1 means none was
                // given.
                int priAddr = -1, secAddr = -1;
                bool success = false;

                m_parent.InterfaceType = VisaAddressType.Gpib;

                switch (suffix) // suffix might already be all uppercase
                {
                    // INTFC and SERVANT take no address, so any middle makes the parse fail.
                    case "INTFC":
                        m_parent.ResourceType = VisaResourceType.Intfc;
                        if (middle.Length == 0)
                        {
                            success = true;
                        }
                        break;

                    case "SERVANT":
                        m_parent.ResourceType = VisaResourceType.Servant;
                        if (middle.Length == 0)
                        {
                            success = true;
                        }
                        break;

                    case "INSTR":
                        m_parent.ResourceType = VisaResourceType.Instr;
                        if (GetGpibAddr(middle, ref priAddr, ref secAddr))
                        {
                            // Address fields are written before the range check, so a failed parse
                            // can leave them set on the parent. In that case the constructor
                            // throws and TryParse returns null.
                            m_parent.GpibPrimaryAddress = priAddr;

                            if (secAddr >= 0)
                            {
                                m_parent.GpibSecondaryAddress = secAddr;
                                m_parent.GpibSecondaryAddressPresent = true;
                            }
                            
                            // Only the primary address is range-checked, to 0 through 31. The
                            // secondary address is stored as parsed.
                            if ((priAddr >= 0) && (priAddr <= 31)) success = true;
                        }
                        break;

                    // A suffix that is no resource-type keyword is taken as an address with INSTR
                    // implied. "GPIB0::7" reads the suffix as primary address 7. "GPIB0::7::2"
                    // reads the middle as primary 7 and the suffix as secondary 2.
                    default:
                        m_parent.ResourceType = VisaResourceType.Instr;
                        if (middle.Length == 0)
                        {
                            if (GetGpibAddr(suffix, ref priAddr, ref secAddr))
                            {
                                m_parent.GpibPrimaryAddress = priAddr;

                                if (secAddr >= 0)
                                {
                                    m_parent.GpibSecondaryAddress = secAddr;
                                    m_parent.GpibSecondaryAddressPresent = true;
                                }
                                
                                if ((priAddr >= 0) && (priAddr <= 31)) success = true;
                            }
                        }
                        else if (GetGpibAddr(middle, suffix, ref priAddr, ref secAddr))
                        {
                            m_parent.GpibPrimaryAddress = priAddr;

                            if (secAddr >= 0)
                            {
                                m_parent.GpibSecondaryAddress = secAddr;
                                m_parent.GpibSecondaryAddressPresent = true;
                            }
                            
                            if ((priAddr >= 0) && (priAddr <= 31)) success = true;
                        }
                        break;
                }
                return success;
            }

            /// <summary>
            /// Parse the VXI part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="suffix">The suffix portion of the VISA resource name.</param>
            /// <param name="isVxi">Whether the interface type is VXI;
            /// otherwise, it's GPIB-VXI.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool ParseVxiOrGpibVxi(string middle, string suffix, bool isVxi)
            {
                bool success = false;
                int logAddress = -1;

                // VXI and GPIB-VXI names share this parser. isVxi only selects the interface type
                // and whether SERVANT is allowed.
                m_parent.InterfaceType = isVxi ? VisaAddressType.Vxi : VisaAddressType.GpibVxi;

                switch (suffix)
                {
                    // MEMACC takes no logical address. BACKPLANE may take one or none.
                    case "MEMACC":
                        m_parent.ResourceType = VisaResourceType.Memacc;
                        if (middle.Length == 0)
                        {
                            success = true;
                        }
                        break;

                    case "BACKPLANE":
                        m_parent.ResourceType = VisaResourceType.Backplane;
                        if (middle.Length == 0)
                        {
                            success = true;
                        }
                        else if (GetVxiLogicalAddress(middle, ref logAddress))
                        {
                            m_parent.VxiLogicalAddress = logAddress;
                            m_parent.VxiLogicalAddressPresent = true;
                            success = true;
                        }
                        break;

                    case "INSTR":
                        m_parent.ResourceType = VisaResourceType.Instr;
                        if (GetVxiLogicalAddress(middle, ref logAddress))
                        {
                            m_parent.VxiLogicalAddress = logAddress;
                            m_parent.VxiLogicalAddressPresent = true;
                            success = true;
                        }
                        break;

                    // SERVANT is accepted only for VXI. For GPIB-VXI the parse fails and
                    // ResourceType is not set.
                    case "SERVANT":
                        if (isVxi)
                        {
                            m_parent.ResourceType = VisaResourceType.Servant;
                            if (middle.Length == 0)
                            {
                                success = true;
                            }
                        }
                        break;

                    // As for GPIB, a non-keyword suffix is read as the logical address with INSTR
                    // implied, so "VXI0::5" parses like "VXI0::5::INSTR".
                    default:
                        m_parent.ResourceType = VisaResourceType.Instr;
                        if (middle.Length == 0)
                        {
                            if (GetVxiLogicalAddress(suffix, ref logAddress))
                            {
                                m_parent.VxiLogicalAddress = logAddress;
                                m_parent.VxiLogicalAddressPresent = true;
                                success = true;
                            }
                        }
                        break;
                }

                return success;
            }

            /// <summary>
            /// Parse the ASLR part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="suffix">The suffix portion of the VISA resource name.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool ParseAsrl(string middle, string suffix)
            {
                bool success = false;

                m_parent.InterfaceType = VisaAddressType.Asrl;

                // An ASRL name carries nothing but the interface number. "ASRL1" and
                // "ASRL1::INSTR" pass, while "ASRL1::2::INSTR" fails on its middle.
                if (middle.Length == 0)
                {
                    m_parent.ResourceType = VisaResourceType.Instr;
                    switch (suffix)
                    {
                        // The empty case is reached by a name with no "::", whose suffix
                        // ThreeParts leaves empty.
                        case "":
                        case "INSTR":
                            success = true;
                            break;
                        default:
                            break;
                    }
                }

                return success;
            }

            /// <summary>
            /// Parse the TCPIP part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="suffix">The suffix portion of the VISA resource name.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool ParseTcpip(string middle, string suffix)
            {
                bool success = false;
                string hostAddr = string.Empty;
                int port = -1;
                string lanDevName = string.Empty;

                m_parent.InterfaceType = VisaAddressType.TcpIp;

                switch (suffix)
                {
                    case "SOCKET":
                        success = GetSocket(middle, ref hostAddr, ref port);
                        m_parent.ResourceType = VisaResourceType.Socket;
                        break;
                    case "SERVANT":
                        // SERVANT takes an optional device name as its whole middle, and
                        // ParseLanDevName accepts an empty one.
                        success = ParseLanDevName(middle, ref lanDevName);
                        m_parent.ResourceType = VisaResourceType.Servant;
                        break;
                    case "INSTR":
                        success = GetTpcibInstr(middle, ref hostAddr, ref lanDevName);
                        m_parent.ResourceType = VisaResourceType.Instr;
                        break;
                    // Unlike GPIB and VXI, TCPIP has no implied INSTR. "TCPIP0::host" fails
                    // because the upper-cased suffix "HOST" is no resource type.
                    default:
                        success = false;
                        break;
                }

                return success;
            }

            /// <summary>
            /// Parse the USB part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="suffix">The suffix portion of the VISA resource name.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool ParseUsb(string middle, string suffix)
            {
                bool success = false;
                int manufacturerId = 0;
                int modelCode = 0;
                string serNum = string.Empty;
                bool hasUsbIntfNum = false;
                int usbIntfNum = 0;

                m_parent.InterfaceType = VisaAddressType.Usb;

                // ThreeParts split at the last "::", but the USB fields are counted from the
                // front, so the pieces are joined again. For "USB0::1::2::SN::INSTR" the middle is
                // "1::2::SN" and the suffix "INSTR", rejoined to "1::2::SN::INSTR".
                string s = middle + "::" + suffix;
                success = GetUsbManufacturerId(s, ref manufacturerId,
                    ref modelCode, ref serNum, ref hasUsbIntfNum, ref usbIntfNum);
                // The fields are copied to the parent whether or not parsing succeeded. After a
                // failure they hold whatever was parsed before the failing piece.
                m_parent.ResourceType = VisaResourceType.Instr;
                m_parent.UsbManufacturerID = manufacturerId;
                m_parent.UsbModelCode = modelCode;
                m_parent.UsbSerialNumber = serNum;
                m_parent.UsbInterfaceNumber = usbIntfNum;
                m_parent.UsbInterfaceNumberPresent = hasUsbIntfNum;

                return success;
            }

            /// <summary>
            /// Parse the string to retrieve manufacturer ID, model code, serial number and
            /// USB interface number.
            /// </summary>
            /// <param name="s">string to be parsed, it contains manufacturer ID, model code,
            /// serial number and USB interface number in that order.</param>
            /// <param name="manufacturerId">hold the resulting manufacturer ID.</param>
            /// <param name="modelCode">hold the resulting model code.</param>
            /// <param name="serial">hold the resulting serial number.</param>
            /// <param name="hasUsbIntfNum">indicates whether usb interface number is present
            /// and valid in the string.</param>
            /// <param name="usbIntfNum">hold the resulting usb interface number if it is
            /// specified in the string</param>
            /// <returns>ret if is parsed successfully.</returns>
            private bool GetUsbManufacturerId(string s, ref int manufacturerId, ref int modelCode, 
                ref string serial, ref bool hasUsbIntfNum, ref int usbIntfNum)
            {
                if (s.Length > 0)
                {
                    int last_colon = s.IndexOf("::");
                    string first_part = string.Empty;

                    if (last_colon < 0)
                    {
                        return false;
                    }

                    string Idpart = s.Substring(0, last_colon);
                    // Fields are read in fixed order: manufacturer ID, model code, serial number,
                    // then an optional USB interface number.
                    if (!Idpart.Int32TryParse(out manufacturerId))
                    {
                        return false;
                    }

                    first_part = s.Substring(last_colon + 2);
                    last_colon = first_part.IndexOf("::");
                    if (last_colon < 0)
                    {
                        return false;
                    }

                    Idpart = first_part.Substring(0, last_colon);
                    if (!Idpart.Int32TryParse(out modelCode))
                    {
                        return false;
                    }
                    first_part = first_part.Substring(last_colon + 2);

                    if (first_part.Length <= 0)
                    {
                        return false;
                    }

                    // The serial must be followed by "::". So it cannot itself contain "::", and
                    // "1::2::SN" alone fails.
                    last_colon = first_part.IndexOf("::");
                    if (last_colon < 0)
                    {
                        return false;
                    }

                    serial = first_part;
                    serial = first_part.Substring(0, last_colon);
                    first_part = first_part.Substring(last_colon + 2);

                    // "INSTR" right after the serial, in any case, means no USB interface number.
                    if (string.Compare(first_part, "INSTR", true) == 0)
                    {
                        hasUsbIntfNum = false;
                    }
                    else
                    {
                        // Otherwise the next piece is the USB interface number, followed by INSTR
                        // or by nothing. "1::2::SN::0::INSTR" and "1::2::SN::0" both give
                        // interface number 0. Anything after the number other than INSTR fails.
                        last_colon = first_part.IndexOf("::");
                        string Idpart2 = first_part;
                        if (last_colon >= 0)
                        {
                            Idpart2 = first_part.Substring(0, last_colon);
                            string last_part = first_part.Substring(last_colon + 2);
                            if (string.Compare(last_part, "INSTR", true) != 0)
                            {
                                return false;
                            }
                        }
                        
                        if (!Idpart2.Int32TryParse(out usbIntfNum))
                        {
                            return false;
                        }
                        
                        hasUsbIntfNum = true;
                    }
                }

                return true;
            }

            /// <summary>
            /// Parse the GPIB address.
            /// </summary>
            /// <param name="s">A string containing the primary address and/or the secondary address.
            /// If there is a secondary address, the string containing the primary address and the
            /// secondary address separated by a the :: delimiter.</param>
            /// <param name="primaddr">Hold the resulting primary address.</param>
            /// <param name="secaddr">Hold the resulting secondary address.</param>
            /// <returns></returns>
            private bool GetGpibAddr(string s, ref int primaddr, ref int secaddr)
            {
                // Both outputs start at -1 so a caller can tell an absent secondary address from
                // address 0.
                primaddr = -1;
                secaddr = -1;
                if (s.Length <= 0)
                {
                    return false;
                }

                int colon_pos = s.IndexOf("::");
                string First = s;
                string Second = string.Empty;

                if (colon_pos >= 0)
                {
                    // "7::2" gives primary 7 and secondary 2, and only the first "::" splits. The
                    // secondary piece is parsed first, and either piece failing fails the whole
                    // address.
                    First = s.Substring(0, colon_pos);
                    Second = s.Substring(colon_pos + 2);

                    if (!Second.Int32TryParse(out secaddr))
                    {
                        return false;
                    }
                }

                if (!First.Int32TryParse(out primaddr))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Parse the GPIB address.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name (which should
            /// contain the primary address).</param>
            /// <param name="suffix">The suffix portion of the VISA resource name (which should
            /// contain the secondary address).</param>
            /// <param name="primaddr">Hold the resulting primary address.</param>
            /// <param name="secaddr">Hold the resulting secondary address.</param>
            /// <returns></returns>
            private bool GetGpibAddr(string middle, string suffix, ref int primaddr, ref int secaddr)
            {
                // Used when the suffix is not a keyword. The middle is the primary address and the
                // suffix the secondary one, and both must be integers.
                primaddr = -1;
                secaddr = -1;

                if (!middle.Int32TryParse(out primaddr))
                {
                    return false;
                }

                if (!suffix.Int32TryParse(out secaddr))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Parse the TCPIP SOCKET part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="hostAddr">The host IP address of the resource name.</param>
            /// <param name="port">Port number of the socket.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool GetSocket(string middle, ref string hostAddr, ref int port)
            {
                bool success = false;

                if (middle.Length > 0)
                {
                    int colon_colon = middle.IndexOf("::");
                    // The host must be non-empty and followed by "::port". Only the first "::"
                    // splits, so everything after it must be the port.
                    if (colon_colon > 0)
                    {
                        string ip = middle.Substring(0, colon_colon);
                        string portNum = middle.Substring(colon_colon + 2);
                        try
                        {
                            // int.Parse throws on a port that is not an integer, and the catch
                            // turns that into a failed parse. No port range is checked.
                            port = int.Parse(portNum);
                            m_parent.TcpipHostAddress = ip;
                            m_parent.TcpipHostAddressPresent = true;
                            m_parent.TcpipPort = port;
                            m_parent.TcpipPortPresent = true;
                            success = true;
                        }
                        catch
                        {
                        }

                        // hostAddr is set even when the port failed, but the parent's TCP/IP
                        // fields are only written on success.
                        hostAddr = ip;
                    }
                }

                return success;
            }

            /// <summary>
            /// Parse the TCPIP INSTR part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="hostAddr">Host address.</param>
            /// <param name="lanDevName">LAN device name if present.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool GetTpcibInstr(string middle, ref string hostAddr, ref string lanDevName)
            {
                bool success = false;
                hostAddr = string.Empty;
                lanDevName = string.Empty;

                // An empty middle, as in "TCPIP0::INSTR", fails.
                if (middle.Length > 0)
                {
                    string ip_part = middle;

                    int colon_colon = middle.IndexOf("::");
                    // Cleared first so an INSTR name without a device name does not report one.
                    m_parent.TcpipDeviceNamePresent = false;
                    // "host::inst0" splits into host "host" and device name "inst0". With no "::"
                    // the whole middle is the host. A middle that starts with "::" is kept whole
                    // as the host.
                    if (colon_colon > 0)
                    {
                        string lanName = middle.Substring(colon_colon + 2);
                        ip_part = middle.Substring(0, colon_colon);
                        success = ParseLanDevName(lanName, ref lanDevName);
                    }
                    else
                    {
                        success = true;
                    }

                    hostAddr = ip_part;
                    m_parent.TcpipHostAddress = ip_part;
                    m_parent.TcpipHostAddressPresent = true;
                }

                return success;
            }

            /// <summary>
            /// Parse the TCPIP LAN device part of a VISA resource name.
            /// </summary>
            /// <param name="middle">The middle portion of the VISA resource name.</param>
            /// <param name="lanDevName">Output LAN device name.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool ParseLanDevName(string middle, ref string lanDevName)
            {
                bool success = false;
                // An empty device name is not an error. It only leaves TcpipDeviceNamePresent
                // false.
                m_parent.TcpipDeviceNamePresent = false;

                if (middle.Length > 0)
                {
                    lanDevName = middle;
                    success = true;
                    m_parent.TcpipDeviceNamePresent = true;
                    m_parent.TcpipDeviceName = lanDevName;
                }
                else
                {
                    success = true;
                }

                return success;
            }

            /// <summary>
            /// Parse the VXI logical address part of a VISA resource name.
            /// </summary>
            /// <param name="s">The string to be parsed.</param>
            /// <param name="la">Resulting VXI logical address.</param>
            /// <returns>True if the it is able to parse successfully; otherwise, return false.</returns>
            private bool GetVxiLogicalAddress(string s, ref int la)
            {
                la = -1;
                bool success = false;

                if (s.Length > 0)
                {
                    try
                    {
                        // FormatException and OverflowException from int.Parse are caught and
                        // become a failed parse. No range is checked for the logical address.
                        la = int.Parse(s);
                        success = true;
                    }
                    catch
                    {
                    }
                }

                return success;
            }
        }
    }

}
