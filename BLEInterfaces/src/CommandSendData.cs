namespace BLEInterfaces
{
    /// <summary>
    /// Sends raw bytes to the dongle's debug command and takes the bytes it answers with.
    /// </summary>
    public class CommandSendData : CommandWithByteArrayResponse
    {
        #region NET

        public CommandSendData(byte[] data)
            : base(ClassEnum.Test, 0x05, null, data)
        {
        }

        public byte[] Response
        {
            get { return ByteArrayResponse; }
        }

        #endregion
    }
}
