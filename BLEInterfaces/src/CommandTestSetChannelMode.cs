/*
 * Sets the channel test mode by sending the enum's value as one byte under Test message id 6. The
 * reply carries no parsed fields.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandTestSetChannelMode : CommandWithEmptyResponse
    {
        #region NET

        public CommandTestSetChannelMode(ChannelTestMode channelTestMode)
            : base(ClassEnum.Test, 6, new Payload((byte)channelTestMode))
        {
        }

        /// <summary>
        /// Holds the mode's numeric value cast to byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte Data;

            public Payload(byte data)
            {
                Data = data;
            }
        }
        #endregion
    }
}
