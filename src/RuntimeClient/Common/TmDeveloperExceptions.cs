using System;
using System.Runtime.Serialization;

using Agilent.TMFramework.InstrumentIO;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>Exception indicating there is a problem with the Visa Resource Name format</summary>
    /// <remarks>Format should be of: "[(board, session...) include class, brd, session...] part of format need to be checked too"<br/>
    /// "LAN ENET1 FI<InstClass> INST0 DEVICE<ADDR>" where,<InstClass> = {INSTR, HTTP} and <ADDR> = {IPADDR,HOSTNAME}
    /// "VXI1 BACKPLANE<SlotAddr> PARAM1 MEMACC <LogicalAddr>"
    /// "GPIB_VXI0 INTFC<CLASS> PARAM2 BACKPLANE <SlotAddr>"
    /// where CLASS = {FI,GPIB} and <SlotAddr> and <LogicalAddr> is the logical address of the particular resource.
    /// "ASRL1 INSTR" "TCPIP ENET1 HiSLIP0011", "USB ADDR RedNmbr ORGNAME<VID> ORGNAME<MID> ORGNAME<SERIALID ADDR ADDR> INSTR"
    /// "ASRL COM1 ADDR ADDR ADDR PARAM1 ATTR<199> VALUE<255>NUM0 ATTR<200> VALUE<1> NUM0 ATTR<196> STRVALUE<N> ATTR<195> VALUE<8> NUM0 ATTR<201> VALUE<7> NUM0 ATTR<194> VALUE<17> NUM0 ATTR<193> VALUE<19> NUM0 ATTR<192> VALUE<17> NUM0 ATTR<169> VALUE<4096> NUM0 ATTR<191> VALUE<0> NUM0 ATTR<172> VALUE<1> NUM0 ATTR<255> ATTR<2> INSTR
    /// </remarks>

    [Serializable]
    public class VisaResourceNameFormatException : TmException
    {

        /// <summary>Constructs a new instance of VisaResourceNameFormatException which has no inner exception</summary>
        /// <param name="message">Exception message</param>
        public VisaResourceNameFormatException(String message) :
            base(message) { }
        /// <summary>Constructs a new instance of VisaResourceNameFormatException for the specified inner exception</summary>
        /// <param name="message">Exception message</param>
        /// <param name="inner">Exception inner exception</param>
        public VisaResourceNameFormatException(String message, Exception inner) :
            base(message, inner)
        { }
        /// <summary>
        /// Constructs a new instance of VisaResourceNameFormatException using serialized data
        /// </summary>
        /// <param name="info">The serialization data</param>
        /// <param name="context">The streaming context</param>
        protected VisaResourceNameFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
