using System;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// A wireless channel of the USB wireless programmer, as the 16-bit ID the programmer reports.
    /// </summary>
    public class ChannelID
    {
        private readonly UInt16 m_ChannelID;

        public ChannelID(UInt16 ChannelID)
        {
            m_ChannelID = ChannelID;
        }
    }
}
