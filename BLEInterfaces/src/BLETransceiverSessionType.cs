namespace BLEInterfaces
{
    /// <summary>
    /// Zero means the session type has not been set.
    /// </summary>
    public enum BLETransceiverSessionType
    {
        Undefined = 0,
        Local = 1,    // (talk to it over BLE directly)
        Remote = 2    // (talk to it through phone)
    }
}
