namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Unknown is zero, so an error code left unset reads as Unknown.
    /// </summary>
    public enum RemoteProgrammerError
    {
        Unknown = 0,
        ProgrammerNotResponding,
        ServerTimeout,
        HostTimeout,
        HostNotAvailable,
        ProgrammerInUse,
        NoProgrammingServerAvailable,
        InitiateProgrammingSessionDenied,
        InitiateProgrammingSessionCancelled,
        RpcError,
        SessionNotEstablished,
        IncompatibleHostVersion,
        IncompatibleClientVersion,
        BadPassword,
        HostDisconnected,
        // Other-version names that 063 uses; no file gives their meaning or values.
        AccessIsForbidden = 1,
        DeviceUnsupported = 2,
        PackageNotAvailable = 3,
        ProgrammerBeingUsed = 4,
        // Named by the global views (231) of another version of the program; no file gives their numbers.
        BlockedIP = 15,
        SchedulerNotSynchronised = 16,
        ConnectionFailed = 17,
        RequestParsingError = 18,
        RequestInternationalisationError = 19,
    }
}
