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
        // Other-version names that 063 uses; no file gives their meaning or values.
        CommunicationFailure = 3,
        FindIdNotSupported = 4,
        // A remote programmer's failure, which the communications agent reports as Remote.
        RemoteProgrammer = Remote,
        // Named by the global views (231) of another version of the program; no file gives their numbers.
        SocketFailureDetected = 6,
    }
}
