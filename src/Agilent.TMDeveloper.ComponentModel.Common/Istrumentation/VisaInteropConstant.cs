using Ivi.Visa.Interop;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Provides an interop constant enumeration for the Visa.Ineterop conversion.
	/// </summary>
	class VisaInteropConstant
	{
		/// <summary>
		/// Gets VISA Interop interface constant VI_INTF_GPIB: Interface of type GPIB
		/// </summary>
		public const int VI_INTF_GPIB = 1;
		/// <summary>
		/// Gets VISA Interop interface constant VI_INTF_VXI: Interface of type VXI
		/// </summary>
		public const int VI_INTF_VXI = 2;
		/// <summary>
		/// Gets VISA Interop interface constant VI_INTF_GPIB_VXI: Interface of type GPIB-VXI
		/// </summary>
		public const int VI_INTF_GPIB_VXI = 3;
		/// <summary>
		/// Gets VISA Interop interface constant VI_INTF_ASRL: Interface of type ASRL (serial)
		/// </summary>
		public const int VI_INTF_ASRL = 4;
		/// <summary>
		/// Gets VISA Interop interface constant VI_INTF_TCPIP: Interface of type TCPIP
		/// </summary>
		public const int VI_INTF_TCPIP = 6;
		/// <summary>
		/// Gets VISA Interop interface constant VI_INTF_USB: Interface of type USB
		/// Only since Full compliant edition of VISA V4.0 specifiation!
		/// </summary>
		public const int VI_INTF_USB = 7;
	}
}
