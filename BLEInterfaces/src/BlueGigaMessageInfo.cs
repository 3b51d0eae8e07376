namespace BLEInterfaces
{
    /// <summary>
    /// What is known about one response or event: its name for the log, the offset from the start
    /// of the message (header included) of its 16-bit result code, 0 when it has none, and whether
    /// it concerns one connection, whose handle byte then sits at ConnectionHandleOffset. A command
    /// carries the handle at the same offset as its response.
    /// </summary>
    public class BlueGigaMessageInfo
    {
        public BlueGigaMessageInfo(string name, int errorCodeOffset, bool requiresConnection, int connectionHandleOffset)
        {
            Name = name;
            ErrorCodeOffset = errorCodeOffset;
            RequiresConnection = requiresConnection;
            ConnectionHandleOffset = connectionHandleOffset;
        }

        public string Name { get; private set; }

        public int ErrorCodeOffset { get; private set; }

        public bool RequiresConnection { get; private set; }

        public int ConnectionHandleOffset { get; private set; }
    }
}
