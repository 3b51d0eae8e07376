namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Values of the firmware's noise reduction mode parameter (HalParameterNames.NRMode).
    /// 0 switches noise reduction off.
    /// </summary>
    public enum NRMode
    {
        NROFF = 0,
    }
}
