namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Engineering instrument ids that get fixed REM tone settings in the model adapter.
    /// </summary>
    public enum EngineeringInstrumentId
    {
        // The ids run in sequence in the order the callers name them.
        K312HP,
        K312BTE
    }
}
