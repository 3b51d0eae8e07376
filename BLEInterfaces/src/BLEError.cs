namespace BLEInterfaces
{
    /// <summary>
    /// Result codes of the dongle's responses and events: 0x01xx are the dongle's own errors,
    /// 0x02xx are Bluetooth link errors. Unknown is ours: no result was received.
    /// </summary>
    public enum BLEError : ushort
    {
        Success = 0x0000,

        WrongState = 0x0181,
        OutOfMemory = 0x0182,
        Timeout = 0x0185,
        NotConnected = 0x0186,

        ConnectionTimeout = 0x0208,
        ConnectionLimitExceeded = 0x0209,
        RemoteUserTerminated = 0x0213,
        ConnectionTerminatedByLocalHost = 0x0216,
        LLResponseTimeout = 0x0222,
        ControllerBusy = 0x023A,
        ConnectionFailedToBeEstablished = 0x023E,

        Unknown = 0xFFFF
    }
}
