namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// NotConnected is the first member and so the default value, which means an uninitialized
    /// status reads as NotConnected.
    /// </summary>
    public enum InstrumentConnectionStatus
    {
        NotConnected,   // Instrument is not connected to the programmer wire. This is the DEFAULT value.
        Connected,      // State was detectable and communications are operating correctly.
        Error,          // Instrument could not be detected, but something may be in the wire
        // Named by the communications layer (Zenrovio.Inspire.Framework.Communications).
        Connecting = 3,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        IncompatibleInstrument = 4
    }
}
