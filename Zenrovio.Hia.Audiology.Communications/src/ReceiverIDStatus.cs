namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// DataNotReady is zero, so a fresh status starts as not ready.
    /// </summary>
    public enum ReceiverIDStatus
    {
        //Status
        DataNotReady,//Data has not been read yet or instrument has changed.
        InvalidData,
        DeviceIsBusy,
        UnableToDetermineReceiver,
        Successful, // used for when the data is currently being monitored.
        // Names that 063 uses. MissingReceiver is a read that matched no receiver and Success a
        // matched one, as ReceiverIDResults reports them.
        MissingReceiver = UnableToDetermineReceiver,
        StillInitializing = 6,
        Success = Successful,
    }
}
