namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for the completion of a wireless reset of an aid side.
    /// </summary>
    /// <param name="InstrumentAddress">The address of the instrument.</param>
    /// <param name="Success">Whether the reset succeeded.</param>
    public delegate void WirelessResetAidSideCompleteEventHandler(string InstrumentAddress, bool Success);
}
