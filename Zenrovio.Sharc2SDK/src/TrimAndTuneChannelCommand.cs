/*
 * Builds and sends a trim-and-tune channel command to a USB programmer. Either constructor packs a
 * four-byte payload holding a SURF ID, a full trim-and-tune flag and a 16-bit channel value.
 * ChangeChannel then sends it with the programmer's login handle. The result code starts as
 * TT_UNKNOWN_FAIL and becomes TT_TUNE_PASS only once a send returns, so read it after
 * ChangeChannel.
 */
using System;

using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    class TrimAndTuneChannelCommand
    {
        private const string m_myClassName = "TrimAndTuneChannelCommand";
        private static String ClassName { get { return m_myClassName; } }

        private enum Constants
        {
            CommandID = 0xF002,

            SURFID_StartIndex = 0,
            SURFID_Size = 1,

            Full_TT_Flag_StartIndex = 1,
            Full_TT_Flag_Size = 1,

            Channel_StartIndex = 2,
            Channel_Size = 2,

            /// <summary>
            /// The payload is 4 bytes: byte 0 holds the SURF ID, byte 1 the flag, and bytes 2 and 3
            /// the channel.
            /// </summary>
            Channel_InputRequest_PayloadSize = Channel_StartIndex + Channel_Size,
        }

        private byte[] m_Payload;
        private ushort m_CommandID;
        private ushort m_PayloadSize;

        TRIMANDTUNERESULTCODES m_Trim_Tune_Result_Code = TRIMANDTUNERESULTCODES.TT_UNKNOWN_FAIL;

        public TrimAndTuneChannelCommand(SURF_ID sURFID, bool FullTrimAndTune, ChannelID Channel)
        {
            m_Payload = new byte[(int)Constants.Channel_InputRequest_PayloadSize];

            m_Payload[(int)Constants.SURFID_StartIndex] = (byte)sURFID;
            if (FullTrimAndTune)
            {
                // The flag is sent as 1 for a full trim-and-tune and 0 otherwise.
                m_Payload[(int)Constants.Full_TT_Flag_StartIndex] = 1;
            }
            else
            {
                m_Payload[(int)Constants.Full_TT_Flag_StartIndex] = 0;
            }

            // The channel is written as a 16-bit value into bytes 2 and 3 by the shared helper, so
            // its byte order follows that helper.
            HelperMethods.CopyUInt16ToByteBuffer(m_Payload, (int)Constants.Channel_StartIndex, Channel.ChannelIDValue);

            m_CommandID = (ushort)Constants.CommandID;
            m_PayloadSize = (ushort)Constants.Channel_InputRequest_PayloadSize;
        }

        public TrimAndTuneChannelCommand(SURF_ID sURFID, bool FullTrimAndTune, byte mVal, byte aVal)
        {
            m_Payload = new byte[(int)Constants.Channel_InputRequest_PayloadSize];

            m_Payload[(int)Constants.SURFID_StartIndex] = (byte)sURFID;
            if (FullTrimAndTune)
            {
                m_Payload[(int)Constants.Full_TT_Flag_StartIndex] = 1;
            }
            else
            {
                m_Payload[(int)Constants.Full_TT_Flag_StartIndex] = 0;
            }

            // The helper derives the channel from the two byte values instead of taking it
            // directly. The rest of the payload matches the other constructor.
            ChannelID channel = HelperMethods.GetChannelFromMAValues(mVal, aVal);

            HelperMethods.CopyUInt16ToByteBuffer(m_Payload, (int)Constants.Channel_StartIndex, channel.ChannelIDValue);

            m_CommandID = (ushort)Constants.CommandID;
            m_PayloadSize = (ushort)Constants.Channel_InputRequest_PayloadSize;
        }

        public void ChangeChannel(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "ChangeChannel", "ENTER");

            // The reply is not examined. If PerformCommand throws, the next assignment is skipped
            // and the result code keeps its earlier value.
            StarcomCommandRequestInfo.PerformCommand(Programmer, m_CommandID, Programmer.GetLoginHandle(), m_PayloadSize, m_Payload);
            
            Logger.Instance.Log(ClassName, "ChangeChannel", "Performed a change channel command");

            // If we made it through sending the change command, we tuned OK.
            m_Trim_Tune_Result_Code = TRIMANDTUNERESULTCODES.TT_TUNE_PASS;

            Logger.Instance.Log(ClassName, "ChangeChannel", "EXIT");
        }

        public TRIMANDTUNERESULTCODES GetTrimAndTuneResultCode
        {
            get
            {
                return m_Trim_Tune_Result_Code;
            }
        }
    }
}
