using System;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The Starcom parameters that the programmer class reads and writes by name; each takes the
    /// code of its STARCOM_PARAMETER_IDS entry.
    /// </summary>
    internal enum STARCOM_PARAMETER : ushort
    {
        ACK_WAIT_TIMER = (ushort)STARCOM_PARAMETER_IDS.ACK_Wait_Timeout,
        CSMA_SNIFF_TIMEOUT = (ushort)STARCOM_PARAMETER_IDS.CSMA_Timeout_1P,
        MAX_RETRANSMISSIONS = (ushort)STARCOM_PARAMETER_IDS.Maximum_Retransmission_Attempts,
        PERMANENT_NETWORK_ADDRESS = (ushort)STARCOM_PARAMETER_IDS.STARCOM_Sharc_Address
    }

    partial class StarcomParameterCommand
    {
        public void SetStarcomParameter(USBProgrammer Programmer, STARCOM_PARAMETER Code, UInt32 Value)
        {
            SetStarcomParameter(Programmer, (UInt16)Code, Value);
        }

        public UInt32 GetStarcomParameter(USBProgrammer Programmer, STARCOM_PARAMETER Code)
        {
            return GetStarcomParameter(Programmer, (UInt16)Code);
        }
    }
}
