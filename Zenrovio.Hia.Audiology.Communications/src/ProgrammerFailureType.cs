namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// The values are explicit, so changing their order does not change the stored numbers.
    /// </summary>
    public enum ProgrammerFailureType
    {
        Local = 0,
        Remote = 1,
        LocalNotInstalled = 2,
        // Names that 063 uses.
        CommunicationFailure = 3,
        FindIdNotSupported = 4,
        // A remote programmer's failure, which the communications agent reports as Remote.
        RemoteProgrammer = Remote,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        SocketFailureDetected = 6,
    }
}
