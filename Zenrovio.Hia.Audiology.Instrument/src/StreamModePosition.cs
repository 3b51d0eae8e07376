namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the E2EPhoneStreamingMode taper (0, 1, 2, 3 labelled None, Master, Slave Mic
    /// On, Slave Mic Off): Disabled is None and Sender is the master aid that streams the call.
    /// </summary>
    public enum StreamModePosition
    {
        Disabled = 0,
        Sender = 1,
    }
}
