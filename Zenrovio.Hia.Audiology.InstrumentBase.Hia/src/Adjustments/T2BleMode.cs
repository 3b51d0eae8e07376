namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Values of the DRT1 T2BleMode parameter that the DTMF volume control writes and compares.
    /// </summary>
    public enum T2BleMode
    {
        // The parameter values run in sequence in the order the callers name them.
        RemoteExceptVolLocal,
        Remote
    }
}
